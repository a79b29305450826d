// Stand-in for FingerGestures' SwipeRecognizer: one SwipeGesture when a finger is lifted at least
// MinDistance pixels from where it went down, within MaxDuration seconds of going down.
using UnityEngine;

public class SwipeRecognizer : GestureRecognizer
{
    const float MinDistance = 100f;

    const float MaxDuration = 0.5f;

    internal override void Ended(FingerGestures.Finger f)
    {
        if (DistanceFromStart(f) >= MinDistance && Time.time - startTime <= MaxDuration)
        {
            Raise(new SwipeGesture { Position = f.Position, Selection = startSelection });
        }
    }
}
