// Stand-in for FingerGestures' LongPressRecognizer: one LongPressGesture when a finger has stayed down,
// within the move tolerance, for Duration seconds.
using UnityEngine;

public class LongPressRecognizer : GestureRecognizer
{
    const float Duration = 1f;

    bool waiting;

    internal override void Began()
    {
        waiting = true;
    }

    internal override void Held(FingerGestures.Finger f)
    {
        if (!waiting)
        {
            return;
        }
        if (DistanceFromStart(f) > MoveTolerance)
        {
            waiting = false;
        }
        else if (Time.time - startTime >= Duration)
        {
            waiting = false;
            Raise(new LongPressGesture { Position = f.Position, Selection = startSelection });
        }
    }
}
