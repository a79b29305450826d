// Stand-in for FingerGestures' FingerHoverDetector: while a finger is down it follows the object under
// it and sends MessageName with a FingerHoverEvent: Exit (selection: the object left) and Enter
// (selection: the object reached) when that object changes, Exit when the finger is lifted.
using System.Collections.Generic;
using UnityEngine;

public class FingerHoverDetector : FingerEventDetector
{
    public string MessageName;

    readonly Dictionary<int, GameObject> hovered = new Dictionary<int, GameObject>();

    internal override void ProcessFinger(FingerGestures.Finger finger)
    {
        GameObject current = finger.IsDown ? FingerGestures.PickObject(finger.Position) : null;
        GameObject previous;
        hovered.TryGetValue(finger.Index, out previous);
        if (ReferenceEquals(current, previous))
        {
            return;
        }
        hovered[finger.Index] = current;
        if (previous != null)
        {
            FingerGestures.Send(gameObject, MessageName, new FingerHoverEvent(finger, previous, FingerHoverPhase.Exit), previous);
        }
        if (current != null)
        {
            FingerGestures.Send(gameObject, MessageName, new FingerHoverEvent(finger, current, FingerHoverPhase.Enter), current);
        }
    }
}
