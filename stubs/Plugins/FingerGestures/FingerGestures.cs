// Stand-in for FingerGestures' FingerGestures component (the plug-in's input manager) and its nested
// Finger class. The one finger (index 0) is the engine's mouse button 0; each frame this component reads
// it and hands the frame to every enabled detector and recognizer, which send their messages.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    /// <summary>
    /// One finger on the screen. Position is in screen pixels.
    /// </summary>
    public class Finger
    {
        public Finger(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }

        public Vector2 Position { get; private set; }

        internal Vector2 PreviousPosition { get; private set; }

        internal bool IsDown { get; private set; }

        internal bool WasDown { get; private set; }

        internal bool Pressed { get { return IsDown && !WasDown; } }

        internal bool Released { get { return !IsDown && WasDown; } }

        internal bool Moved { get { return IsDown && WasDown && Position != PreviousPosition; } }

        internal void Sample(bool down, Vector2 position)
        {
            WasDown = IsDown;
            PreviousPosition = Position;
            IsDown = down;
            Position = position;
        }
    }

    internal interface IFingerHandler
    {
        void ProcessFingers(Finger[] fingers);
    }

    public static FingerGestures Instance { get; private set; }

    static readonly List<MonoBehaviour> handlers = new List<MonoBehaviour>();

    readonly Finger[] fingers = { new Finger(0) };

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (ReferenceEquals(Instance, this))
        {
            Instance = null;
        }
    }

    void Update()
    {
        if (!ReferenceEquals(Instance, this))
        {
            return;
        }
        Vector3 mouse = Input.mousePosition;
        fingers[0].Sample(Input.GetMouseButton(0), new Vector2(mouse.x, mouse.y));

        // Fixed order within a frame: a press comes before the hover enter it starts, a release after
        // the last move and before the hover exit it ends; gestures come last.
        Process<FingerDownDetector>();
        Process<FingerMotionDetector>();
        Process<FingerUpDetector>();
        Process<FingerHoverDetector>();
        Process<GestureRecognizer>();
    }

    void Process<T>() where T : MonoBehaviour
    {
        handlers.RemoveAll(h => h == null);
        foreach (MonoBehaviour h in handlers.ToArray())
        {
            if (h is T && h != null && h.isActiveAndEnabled)
            {
                ((IFingerHandler)h).ProcessFingers(fingers);
            }
        }
    }

    internal static void Register(MonoBehaviour handler)
    {
        if (!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    internal static void Unregister(MonoBehaviour handler)
    {
        handlers.Remove(handler);
    }

    /// <summary>
    /// The object whose collider lies under a screen point, seen through the camera of "Root/Camera":
    /// the 2D collider nearest the camera (lowest world z; at equal z the one made last) at that point, else the nearest 3D collider
    /// along the camera ray; null when there is none.
    /// </summary>
    internal static GameObject PickObject(Vector2 screenPosition)
    {
        GameObject cameraObject = GameObject.Find("Root/Camera");
        Camera camera = cameraObject == null ? null : cameraObject.GetComponent<Camera>();
        if (camera == null)
        {
            return null;
        }

        Vector3 world = camera.ScreenToWorldPoint(screenPosition);
        Collider2D nearest2D = null;
        foreach (Collider2D c in Physics2D.OverlapPointAll(new Vector2(world.x, world.y)))
        {
            if (nearest2D == null || c.transform.position.z <= nearest2D.transform.position.z)
            {
                nearest2D = c;
            }
        }
        if (nearest2D != null)
        {
            return nearest2D.gameObject;
        }

        RaycastHit[] hits = Physics.RaycastAll(camera.ScreenPointToRay(screenPosition), float.PositiveInfinity);
        Collider nearest3D = null;
        float distance = float.PositiveInfinity;
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider != null && hit.distance < distance)
            {
                nearest3D = hit.collider;
                distance = hit.distance;
            }
        }
        return nearest3D == null ? null : nearest3D.gameObject;
    }

    /// <summary>
    /// Sends a message with its event to the sender's own object and to the selection, if that is
    /// another object; objects without a receiver ignore it.
    /// </summary>
    internal static void Send(GameObject self, string message, object e, GameObject selection)
    {
        if (string.IsNullOrEmpty(message))
        {
            return;
        }
        if (self != null)
        {
            self.SendMessage(message, e, SendMessageOptions.DontRequireReceiver);
        }
        if (selection != null && selection != self)
        {
            selection.SendMessage(message, e, SendMessageOptions.DontRequireReceiver);
        }
    }
}
