// Stand-in for iTween 2.x: only value tweens (ValueTo) and stopping them. A tween is an iTween component
// added to the target object. Each frame it eases a float or Vector3 from "from" to "to" over "time"
// seconds and sends it to the "onupdate" method of the object (by name, as SendMessage does); at the end
// of each pass it sends the last value, then calls "oncomplete" with no argument. A tween with looptype
// none then removes itself; loop starts again and pingPong turns back. Easing follows "easetype".
// EaseType and LoopType keep iTween's order (the scripts cast their own enums to them by number).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInOutQuint,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeInCirc,
        easeOutCirc,
        easeInOutCirc,
        linear,
        spring,
        easeInBounce,
        easeOutBounce,
        easeInOutBounce,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeInElastic,
        easeOutElastic,
        easeInOutElastic,
        punch,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    /// <summary>
    /// True from ValueTo until the tween is stopped or, for looptype none, ends.
    /// </summary>
    public bool isRunning;

    string tweenName;
    float time;
    EaseType easeType;
    LoopType loopType;
    object from;
    object to;
    string onUpdate;
    string onComplete;
    float elapsed;
    bool reverse;
    bool disposed;

    /// <summary>
    /// Starts a value tween on target. Keys: "from", "to" (float or Vector3), "time" (seconds), "easetype",
    /// "looptype", "onupdate", "oncomplete" and, if wanted, "name"; the project always gives all but the name.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Hashtable a = new Hashtable();
        foreach (DictionaryEntry e in args)
        {
            a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        }
        object from = a["from"];
        object to = a["to"];
        if (!(from is float && to is float) && !(from is Vector3 && to is Vector3))
        {
            Debug.LogError("iTween Error: ValueTo() needs \"from\" and \"to\" values of the same type, float or Vector3.");
            return;
        }

        iTween tween = target.AddComponent<iTween>();
        tween.from = from;
        tween.to = to;
        tween.time = Convert.ToSingle(a["time"]);
        tween.easeType = (EaseType)a["easetype"];
        tween.loopType = (LoopType)a["looptype"];
        tween.onUpdate = a["onupdate"] as string;
        tween.onComplete = a["oncomplete"] as string;
        tween.tweenName = a["name"] as string;
        tween.isRunning = true;
    }

    /// <summary>
    /// Stops and removes every tween on target.
    /// </summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Dispose();
        }
    }

    /// <summary>
    /// Stops and removes the tweens on target that were started with that "name".
    /// </summary>
    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.tweenName == name)
            {
                tween.Dispose();
            }
        }
    }

    void Update()
    {
        if (!isRunning || disposed)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float percentage = time > 0f ? elapsed / time : 1f;
        if (percentage < 1f)
        {
            SendUpdate(reverse ? 1f - percentage : percentage);
            return;
        }

        // The end of a pass: the end value, then the loop or the end, then oncomplete.
        SendUpdate(reverse ? 0f : 1f);
        switch (loopType)
        {
            case LoopType.none:
                Dispose();
                break;
            case LoopType.loop:
                elapsed = time > 0f ? elapsed - time : 0f;
                break;
            case LoopType.pingPong:
                elapsed = time > 0f ? elapsed - time : 0f;
                reverse = !reverse;
                break;
        }
        if (!string.IsNullOrEmpty(onComplete))
        {
            gameObject.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    void SendUpdate(float t)
    {
        if (string.IsNullOrEmpty(onUpdate))
        {
            return;
        }
        float e = Ease(easeType, t);
        object value;
        if (from is float)
        {
            float f = (float)from;
            value = f + ((float)to - f) * e;
        }
        else
        {
            Vector3 f = (Vector3)from;
            value = f + ((Vector3)to - f) * e;
        }
        gameObject.SendMessage(onUpdate, value, SendMessageOptions.DontRequireReceiver);
    }

    void Dispose()
    {
        if (disposed)
        {
            return;
        }
        disposed = true;
        isRunning = false;
        Destroy(this);
    }

    // The eased share (0 at the start, 1 at the end; some ease types go past both) at time share t.
    static float Ease(EaseType type, float t)
    {
        const float pi = (float)Math.PI;
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2f);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return Pow(t - 1f, 3) + 1f;
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : Pow(2f * t - 2f, 3) / 2f + 1f;
            case EaseType.easeInQuart: return Pow(t, 4);
            case EaseType.easeOutQuart: return 1f - Pow(t - 1f, 4);
            case EaseType.easeInOutQuart: return t < 0.5f ? 8f * Pow(t, 4) : 1f - Pow(2f * t - 2f, 4) / 2f;
            case EaseType.easeInQuint: return Pow(t, 5);
            case EaseType.easeOutQuint: return Pow(t - 1f, 5) + 1f;
            case EaseType.easeInOutQuint: return t < 0.5f ? 16f * Pow(t, 5) : Pow(2f * t - 2f, 5) / 2f + 1f;
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * pi / 2f);
            case EaseType.easeOutSine: return (float)Math.Sin(t * pi / 2f);
            case EaseType.easeInOutSine: return (1f - (float)Math.Cos(t * pi)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return t < 0.5f ? (float)Math.Pow(2, 20f * t - 10f) / 2f : 1f - (float)Math.Pow(2, -20f * t + 10f) / 2f;
            case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(1f - t * t);
            case EaseType.easeOutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
            case EaseType.easeInOutCirc:
                return t < 0.5f
                    ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                    : ((float)Math.Sqrt(1f - Pow(2f * t - 2f, 2)) + 1f) / 2f;
            case EaseType.linear: return t;
            case EaseType.spring:
                // Overshoots, then settles on the end value.
                return t >= 1f ? 1f : 1f - (float)(Math.Exp(-6.0 * t) * Math.Cos(3.0 * pi * t));
            case EaseType.easeInBounce: return 1f - OutBounce(1f - t);
            case EaseType.easeOutBounce: return OutBounce(t);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
            case EaseType.easeInBack: return t * t * (2.70158f * t - 1.70158f);
            case EaseType.easeOutBack: return 1f + 2.70158f * Pow(t - 1f, 3) + 1.70158f * Pow(t - 1f, 2);
            case EaseType.easeInOutBack:
                {
                    const float c = 1.70158f * 1.525f;
                    return t < 0.5f
                        ? Pow(2f * t, 2) * ((c + 1f) * 2f * t - c) / 2f
                        : (Pow(2f * t - 2f, 2) * ((c + 1f) * (2f * t - 2f) + c) + 2f) / 2f;
                }
            case EaseType.easeInElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return -(float)(Math.Pow(2, 10f * t - 10f) * Math.Sin((10f * t - 10.75f) * 2f * pi / 3f));
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return (float)(Math.Pow(2, -10f * t) * Math.Sin((10f * t - 0.75f) * 2f * pi / 3f)) + 1f;
            case EaseType.easeInOutElastic:
                {
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    const float c = 2f * pi / 4.5f;
                    return t < 0.5f
                        ? -(float)(Math.Pow(2, 20f * t - 10f) * Math.Sin((20f * t - 11.125f) * c)) / 2f
                        : (float)(Math.Pow(2, -20f * t + 10f) * Math.Sin((20f * t - 11.125f) * c)) / 2f + 1f;
                }
            case EaseType.punch:
                // A blow towards the end value that swings back and dies out at the start value.
                return t <= 0f || t >= 1f ? 0f : (float)(Math.Exp(-5.0 * t) * Math.Sin(2.0 * pi * 3.0 * t) / 0.7);
        }
        return t;
    }

    static float Pow(float f, int p)
    {
        return (float)Math.Pow(f, p);
    }

    static float OutBounce(float t)
    {
        const float n = 7.5625f;
        const float d = 2.75f;
        if (t < 1f / d)
        {
            return n * t * t;
        }
        if (t < 2f / d)
        {
            t -= 1.5f / d;
            return n * t * t + 0.75f;
        }
        if (t < 2.5f / d)
        {
            t -= 2.25f / d;
            return n * t * t + 0.9375f;
        }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
