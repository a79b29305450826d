// Stand-in for FingerGestures' FingerDownDetector: sends MessageName with a FingerDownEvent when a finger
// goes down.
using UnityEngine;

public class FingerDownDetector : FingerEventDetector
{
    public string MessageName;

    internal override void ProcessFinger(FingerGestures.Finger finger)
    {
        if (finger.Pressed)
        {
            GameObject selection = FingerGestures.PickObject(finger.Position);
            FingerGestures.Send(gameObject, MessageName, new FingerDownEvent(finger, selection), selection);
        }
    }
}
