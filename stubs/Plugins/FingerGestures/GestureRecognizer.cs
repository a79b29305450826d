// Stand-in for FingerGestures' GestureRecognizer, the base of the gesture recognizers. A recognizer takes
// part in input while it is enabled on an active object; when its gesture happens it sends
// EventMessageName with the gesture to its own object and to the gesture's selection. A one-finger
// recognizer follows the first finger that goes down, from its press to its release.
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour, FingerGestures.IFingerHandler
{
    /// <summary>
    /// How far (screen pixels) a finger may move and still count as held in place.
    /// </summary>
    internal const float MoveTolerance = 20f;

    public string EventMessageName;

    internal FingerGestures.Finger finger;

    internal Vector2 startPosition;

    internal float startTime;

    internal GameObject startSelection;

    void Awake()
    {
        FingerGestures.Register(this);
    }

    void OnDestroy()
    {
        FingerGestures.Unregister(this);
    }

    void FingerGestures.IFingerHandler.ProcessFingers(FingerGestures.Finger[] fingers)
    {
        ProcessFingers(fingers);
    }

    internal virtual void ProcessFingers(FingerGestures.Finger[] fingers)
    {
        // A release or a press missed while disabled drops the followed finger.
        if (finger != null && (finger.Pressed || (!finger.IsDown && !finger.Released)))
        {
            finger = null;
        }
        if (finger == null)
        {
            foreach (FingerGestures.Finger f in fingers)
            {
                if (f.Pressed)
                {
                    finger = f;
                    startPosition = f.Position;
                    startTime = Time.time;
                    startSelection = FingerGestures.PickObject(f.Position);
                    Began();
                    break;
                }
            }
            return;
        }
        if (finger.Released)
        {
            FingerGestures.Finger lifted = finger;
            finger = null;
            Ended(lifted);
        }
        else
        {
            Held(finger);
        }
    }

    /// <summary>
    /// The followed finger went down.
    /// </summary>
    internal virtual void Began()
    {
    }

    /// <summary>
    /// A later frame while the followed finger is down.
    /// </summary>
    internal virtual void Held(FingerGestures.Finger f)
    {
    }

    /// <summary>
    /// The followed finger was lifted.
    /// </summary>
    internal virtual void Ended(FingerGestures.Finger f)
    {
    }

    internal float DistanceFromStart(FingerGestures.Finger f)
    {
        return Vector2.Distance(f.Position, startPosition);
    }

    internal void Raise(Gesture gesture)
    {
        FingerGestures.Send(gameObject, EventMessageName, gesture, gesture.Selection);
    }
}
