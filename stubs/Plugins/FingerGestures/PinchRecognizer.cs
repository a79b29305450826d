// Stand-in for FingerGestures' PinchRecognizer: a two-finger gesture. The player gives one finger only, so
// it never recognizes a pinch.
public class PinchRecognizer : GestureRecognizer
{
    public PinchRecognizer()
    {
        EventMessageName = "OnPinch";
    }

    internal override void ProcessFingers(FingerGestures.Finger[] fingers)
    {
    }
}
