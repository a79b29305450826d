// Stand-in for the engine's player loop: the object registry, lifecycle messages (Awake, Start, FixedUpdate,
// Update, LateUpdate, OnDestroy...), coroutines, Invoke, deferred Destroy and the simulated clock.
// The public members of Engine are the host's side (the player), not the engine's script API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // One frame of the simulated clock, in seconds.
        public const float FrameStep = 0.02f;
        internal const int DontDestroyScene = -2;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static readonly List<Action> endOfFrame = new List<Action>();
        internal static bool creatingAsset;
        internal static int LoadingSceneIndex;
        internal static bool buildingScene;

        public static bool quitRequested;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return objects.Where(o => !o.destroyed && !o.isAsset).ToArray();
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return objects.Where(o => !o.destroyed && !o.isAsset && o.transform.parent == null).ToArray();
        }

        // The host's view of the live hierarchy: the root objects in creation order.
        public static GameObject[] RootObjects() { return Roots().ToArray(); }

        // Builds an asset (a prefab or a placeholder): it lives outside the scenes and gets no messages.
        public static GameObject NewAsset(string name, params Type[] componentTypes)
        {
            creatingAsset = true;
            try
            {
                GameObject go = new GameObject(name);
                foreach (Type t in componentTypes)
                {
                    go.AddComponent(t);
                }
                return go;
            }
            finally
            {
                creatingAsset = false;
            }
        }

        internal static void ReportException(Exception e)
        {
            Debug.LogException(e);
        }

        // ---- lifecycle ----

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed || buildingScene)
            {
                return;
            }
            c.awoken = true;
            if (c is MonoBehaviour)
            {
                Messages.Send(c, "Awake", null);
                if (!c.destroyed && ((Behaviour)c).enabled)
                {
                    Messages.Send(c, "OnEnable", null);
                }
                pendingStart.Add(c);
            }
        }

        internal static void Activated(GameObject go)
        {
            foreach (Component c in Subtree(go).Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToArray()))
            {
                if (!c.awoken)
                {
                    Awaken(c);
                }
                else if (c is MonoBehaviour && ((Behaviour)c).enabled)
                {
                    Messages.Send(c, "OnEnable", null);
                }
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in Subtree(go).SelectMany(o => o.components.ToArray()))
            {
                if (c is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)c, null);
                    if (c.awoken && ((Behaviour)c).enabled)
                    {
                        Messages.Send(c, "OnDisable", null);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (b is MonoBehaviour && b.awoken && b.gameObject.activeInHierarchy)
            {
                Messages.Send(b, value ? "OnEnable" : "OnDisable", null);
            }
        }

        static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            Walk(go.transform, list);
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray())
            {
                Walk(child, list);
            }
        }

        // Awakes every active object of a scene that was just built, as a scene load does.
        internal static void AwakeScene(int sceneIndex)
        {
            foreach (GameObject root in Roots().Where(r => r.sceneIndex == sceneIndex))
            {
                if (root.activeInHierarchy)
                {
                    Activated(root);
                }
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.destroyed = true;
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                go.transform.destroyed = true;
                objects.Remove(go);
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                DestroyComponent(component);
                component.owner.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Transform)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, null);
                invokes.RemoveAll(i => i.owner == mb);
                if (c.awoken)
                {
                    if (mb.enabled && c.gameObject.activeInHierarchy)
                    {
                        Messages.Send(c, "OnDisable", null);
                    }
                    Messages.Send(c, "OnDestroy", null);
                }
            }
            c.destroyed = true;
            pendingStart.Remove(c);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == owner && (methodName == null || co.methodName == methodName))
                {
                    Stop(co);
                }
            }
        }

        internal static void Stop(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        // Runs a coroutine until its next yield and records what it waits for.
        static void Resume(Coroutine co)
        {
            co.wait = null;
            co.resumeFrame = Time.frameCount + 1;
            co.endOfFrame = false;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    Stop(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Stop(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is CustomYieldInstruction || y is Coroutine || y is AsyncOperation)
                {
                    co.wait = y;
                }
                else if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                else if (y is WaitForSeconds)
                {
                    co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.endOfFrame = true;
                }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.endOfFrame || Time.frameCount < co.resumeFrame || Time.time < co.resumeTime)
            {
                return false;
            }
            if (co.wait is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)co.wait).keepWaiting;
            }
            if (co.wait is Coroutine)
            {
                return ((Coroutine)co.wait).done;
            }
            if (co.wait is AsyncOperation)
            {
                return ((AsyncOperation)co.wait).isDone;
            }
            return true;
        }

        // ---- invoke ----

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && i.method == method);
        }

        // Runs once at the end of the current frame (the Java side's replies).
        internal static void AtEndOfFrame(Action action)
        {
            endOfFrame.Add(action);
        }

        // ---- the frame ----

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.started && mb.enabled && !mb.destroyed && go.activeInHierarchy)
                    {
                        yield return mb;
                    }
                }
            }
        }

        // Runs one frame of the player loop, once the http(s) requests in flight have answered (at most 1 s of
        // real time, see WWW.AwaitPending).
        public static void Step()
        {
            WWW.AwaitPending(TimeSpan.FromSeconds(1));
            Time.Advance(FrameStep);
            Input.BeginFrame();

            foreach (Component c in pendingStart.ToArray())
            {
                MonoBehaviour mb = (MonoBehaviour)c;
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    pendingStart.Remove(c);
                    mb.started = true;
                    Messages.Send(mb, "Start", null);
                }
            }

            foreach (MonoBehaviour mb in Live())
            {
                // FixedUpdate runs exactly once per Step here, on the same 0.02 s step as Update,
                // unlike Unity, which calls it zero or more times per frame on its own fixed
                // timestep.
                Messages.Send(mb, "FixedUpdate", null);
            }
            foreach (MonoBehaviour mb in Live())
            {
                Messages.Send(mb, "Update", null);
            }

            foreach (var i in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(i);
                if (i.owner && i.owner.gameObject.activeInHierarchy)
                {
                    // A method name the owner does not have is skipped silently here, because
                    // Messages.Send only returns false, unlike Unity, which logs an error when an
                    // Invoke target cannot be called.
                    Messages.Send(i.owner, i.method, null);
                }
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && Ready(co))
                {
                    Resume(co);
                }
            }

            foreach (MonoBehaviour mb in Live())
            {
                Messages.Send(mb, "LateUpdate", null);
            }

            SceneManagement.SceneManager.Progress();
            Video.VideoPlayer.Progress();

            foreach (MonoBehaviour mb in Live())
            {
                Messages.Send(mb, "OnGUI", null);
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.endOfFrame)
                {
                    co.endOfFrame = false;
                    co.resumeFrame = 0;
                    if (Ready(co))
                    {
                        Resume(co);
                    }
                }
            }

            foreach (Action a in endOfFrame.ToArray())
            {
                endOfFrame.Remove(a);
                a();
            }

            foreach (var d in destroys.Where(d => d.time <= Time.time).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        // Runs frames for the given simulated seconds, or until the game quits.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames && !quitRequested; i++)
            {
                Step();
            }
        }

        // Host side: the assemblies that hold the game's scripts.
        public static readonly List<Assembly> scriptAssemblies = new List<Assembly>();

        // Calls the scripts' [RuntimeInitializeOnLoadMethod] methods (after the first scene has loaded).
        internal static void RuntimeInitialize()
        {
            foreach (Assembly asm in scriptAssemblies)
            {
                foreach (Type t in asm.GetTypes())
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null)
                        {
                            Messages.Invoke(null, m, null);
                        }
                    }
                }
            }
        }

        // Scenes hold their objects by index; a load destroys the old scene's roots.
        internal static void UnloadSceneObjects()
        {
            foreach (GameObject root in Roots().Where(r => r.sceneIndex != DontDestroyScene))
            {
                DestroyNow(root);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Pick(GetType(), methodName, value);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = Messages.Invoke(this, m, value) as IEnumerator;
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool endOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;

        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }

        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }

        public override bool keepWaiting { get { return predicate(); } }
    }
}
