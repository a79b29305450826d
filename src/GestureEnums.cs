/// <summary>
/// Phase, unit, hover, motion, recognition, reset and twist options for gesture handling; most
/// start at 0.
/// </summary>
public enum ContinuousGesturePhase
{
    None = 0,
    Started,
    Updated,
    Ended,
}

public enum DistanceUnit
{
    Pixels = 0,
    Inches,
    Centimeters,
}

public enum FingerHoverPhase
{
    None = 0,
    Enter,
    Exit,
}

public enum FingerMotionPhase
{
    None = 0,
    Started,
    Updated,
    Ended,
}

public enum GestureRecognitionState
{
    Ready = 0,
    Started = 1,
    InProgress = 2,
    Failed = 3,
    Ended = 4,
    /// <summary>
    /// Ended and Recognized share the value 4, so they compare equal and cannot be told apart.
    /// </summary>
    Recognized = 4,
    FailAndRetry = 5,
}

public enum GestureResetMode
{
    Default = 0,
    NextFrame,
    EndOfTouchSequence,
}

public enum TwistMethod
{
    Standard = 0,
    Pivot,
}
