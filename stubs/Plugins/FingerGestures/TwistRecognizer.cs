// Stand-in for FingerGestures' TwistRecognizer: a two-finger gesture. The player gives one finger only, so
// it never recognizes a twist.
public class TwistRecognizer : GestureRecognizer
{
    internal override void ProcessFingers(FingerGestures.Finger[] fingers)
    {
    }
}
