// Stand-in for FingerGestures' finger event classes: FingerEvent and the FingerDownEvent, FingerUpEvent,
// FingerMotionEvent and FingerHoverEvent that the detectors send. FingerHoverPhase is the project's own
// enum (src/GestureEnums.cs).
using UnityEngine;

public class FingerEvent
{
    internal FingerEvent(FingerGestures.Finger finger, GameObject selection)
    {
        Finger = finger;
        Position = finger.Position;
        Selection = selection;
    }

    /// <summary>
    /// The finger, as it is now.
    /// </summary>
    public FingerGestures.Finger Finger { get; private set; }

    /// <summary>
    /// Where the finger was when the event happened, in screen pixels.
    /// </summary>
    public Vector2 Position { get; private set; }

    /// <summary>
    /// The object under the finger that the event is about, or null.
    /// </summary>
    public GameObject Selection { get; private set; }
}

public class FingerDownEvent : FingerEvent
{
    internal FingerDownEvent(FingerGestures.Finger finger, GameObject selection) : base(finger, selection)
    {
    }
}

public class FingerUpEvent : FingerEvent
{
    internal FingerUpEvent(FingerGestures.Finger finger, GameObject selection) : base(finger, selection)
    {
    }
}

public class FingerMotionEvent : FingerEvent
{
    internal FingerMotionEvent(FingerGestures.Finger finger, GameObject selection) : base(finger, selection)
    {
    }
}

public class FingerHoverEvent : FingerEvent
{
    internal FingerHoverEvent(FingerGestures.Finger finger, GameObject selection, FingerHoverPhase phase) : base(finger, selection)
    {
        Phase = phase;
    }

    /// <summary>
    /// Enter when the finger comes onto the selection, Exit when it leaves it or is lifted.
    /// </summary>
    public FingerHoverPhase Phase { get; private set; }
}
