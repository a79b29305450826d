// Stand-in for FingerGestures' TwistRecognizer: while two fingers are down and the line between them has
// turned past MinRotation degrees, a TwistGesture at their midpoint each frame it turns, and once more
// when a finger is lifted. The engine gives one finger only, so it never fires in this stand-in.
using UnityEngine;

public class TwistRecognizer : GestureRecognizer
{
    const float MinRotation = 5f;

    TwistGesture gesture;

    bool tracking;

    float startAngle;

    float lastAngle;

    public TwistRecognizer()
    {
        EventMessageName = "OnTwist";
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
        Vector2 line = fingers[1].Position - fingers[0].Position;
        float angle = (float)(System.Math.Atan2(line.y, line.x) * 180.0 / System.Math.PI);
        Vector2 middle = (fingers[0].Position + fingers[1].Position) / 2f;
        if (!tracking)
        {
            tracking = true;
            startAngle = angle;
            startSelection = FingerGestures.PickObject(middle);
        }
        else if (gesture == null)
        {
            if (System.Math.Abs(Turn(startAngle, angle)) > MinRotation)
            {
                gesture = new TwistGesture { Position = middle, Selection = startSelection };
                Raise(gesture);
            }
        }
        else if (angle != lastAngle)
        {
            gesture.Position = middle;
            Raise(gesture);
        }
        lastAngle = angle;
    }

    // Signed turn from one angle to another, in -180..180 degrees.
    static float Turn(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f)
        {
            d -= 360f;
        }
        else if (d < -180f)
        {
            d += 360f;
        }
        return d;
    }
}
