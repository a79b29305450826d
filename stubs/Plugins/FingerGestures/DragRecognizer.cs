// Stand-in for FingerGestures' DragRecognizer: once a finger that is down moves past the tolerance it
// sends a DragGesture (started), then again each frame it moves (updated) and when it is lifted (ended).
// The gesture's selection is the object under the point where the finger went down.
using UnityEngine;

public class DragRecognizer : GestureRecognizer
{
    DragGesture gesture;

    internal override void Began()
    {
        gesture = null;
    }

    internal override void Held(FingerGestures.Finger f)
    {
        if (gesture == null)
        {
            if (DistanceFromStart(f) > MoveTolerance)
            {
                gesture = new DragGesture { Position = f.Position, Selection = startSelection };
                Raise(gesture);
            }
        }
        else if (f.Moved)
        {
            gesture.Position = f.Position;
            Raise(gesture);
        }
    }

    internal override void Ended(FingerGestures.Finger f)
    {
        if (gesture != null)
        {
            gesture.Position = f.Position;
            Raise(gesture);
            gesture = null;
        }
    }
}
