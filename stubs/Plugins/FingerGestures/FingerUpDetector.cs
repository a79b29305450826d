// Stand-in for FingerGestures' FingerUpDetector: sends MessageName with a FingerUpEvent when a finger is
// lifted; the selection is the object under the point where it was lifted.
using UnityEngine;

public class FingerUpDetector : FingerEventDetector
{
    public string MessageName;

    internal override void ProcessFinger(FingerGestures.Finger finger)
    {
        if (finger.Released)
        {
            GameObject selection = FingerGestures.PickObject(finger.Position);
            FingerGestures.Send(gameObject, MessageName, new FingerUpEvent(finger, selection), selection);
        }
    }
}
