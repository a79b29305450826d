// Stand-in for FingerGestures' PinchRecognizer: a two-finger gesture. The player gives one finger only, so
// it never recognizes a pinch.
public class PinchRecognizer : GestureRecognizer
{
    internal override void ProcessFingers(FingerGestures.Finger[] fingers)
    {
    }
}
