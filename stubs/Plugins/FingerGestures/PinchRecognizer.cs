// Stand-in for FingerGestures' PinchRecognizer: while two fingers are down and the gap between them has
// changed past the tolerance, a PinchGesture at their midpoint each frame the gap changes, and once more
// when a finger is lifted. The engine gives one finger only, so it never fires in this stand-in.
using UnityEngine;

public class PinchRecognizer : GestureRecognizer
{
    PinchGesture gesture;

    bool tracking;

    float startGap;

    float lastGap;

    public PinchRecognizer()
    {
        EventMessageName = "OnPinch";
    }

    internal override void ProcessFingers(FingerGestures.Finger[] fingers)
    {
        if (fingers.Length < 2 || !fingers[0].IsDown || !fingers[1].IsDown)
        {
            if (gesture != null)
            {
                Raise(gesture);
                gesture = null;
            }
            tracking = false;
            return;
        }
        float gap = Vector2.Distance(fingers[0].Position, fingers[1].Position);
        Vector2 middle = (fingers[0].Position + fingers[1].Position) / 2f;
        if (!tracking)
        {
            tracking = true;
            startGap = gap;
            startSelection = FingerGestures.PickObject(middle);
        }
        else if (gesture == null)
        {
            if (System.Math.Abs(gap - startGap) > MoveTolerance)
            {
                gesture = new PinchGesture { Position = middle, Selection = startSelection };
                Raise(gesture);
            }
        }
        else if (gap != lastGap)
        {
            gesture.Position = middle;
            Raise(gesture);
        }
        lastGap = gap;
    }
}
