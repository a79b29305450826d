// Stand-in for FingerGestures' gesture classes: Gesture and the TapGesture, DragGesture, LongPressGesture,
// SwipeGesture, PinchGesture and TwistGesture that the recognizers send.
using UnityEngine;

public class Gesture
{
    /// <summary>
    /// Where the gesture is now, in screen pixels.
    /// </summary>
    public Vector2 Position { get; internal set; }

    /// <summary>
    /// The object under the finger where the gesture began, or null.
    /// </summary>
    public GameObject Selection { get; internal set; }
}

public class TapGesture : Gesture
{
}

public class DragGesture : Gesture
{
}

public class LongPressGesture : Gesture
{
}

public class SwipeGesture : Gesture
{
}

public class PinchGesture : Gesture
{
}

public class TwistGesture : Gesture
{
}
