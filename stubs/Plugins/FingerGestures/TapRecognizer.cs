// Stand-in for FingerGestures' TapRecognizer: one TapGesture when a finger goes down and up again without
// moving past the tolerance, within MaxDuration seconds. Single and double taps are the project's work.
using UnityEngine;

public class TapRecognizer : GestureRecognizer
{
    const float MaxDuration = 1f;

    bool moved;

    internal override void Began()
    {
        moved = false;
    }

    internal override void Held(FingerGestures.Finger f)
    {
        moved |= DistanceFromStart(f) > MoveTolerance;
    }

    internal override void Ended(FingerGestures.Finger f)
    {
        if (!moved && DistanceFromStart(f) <= MoveTolerance && Time.time - startTime <= MaxDuration)
        {
            Raise(new TapGesture { Position = f.Position, Selection = startSelection });
        }
    }
}
