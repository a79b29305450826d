// Stand-in for FingerGestures' FingerMotionDetector: sends MoveMessageName with a FingerMotionEvent each
// frame a finger that is down has moved; the selection is the object now under the finger.
// StationaryMessageName is kept but no stationary event is sent: no project script handles one.
using UnityEngine;

public class FingerMotionDetector : FingerEventDetector
{
    public string MoveMessageName;

    public string StationaryMessageName;

    internal override void ProcessFinger(FingerGestures.Finger finger)
    {
        if (finger.Moved)
        {
            GameObject selection = FingerGestures.PickObject(finger.Position);
            FingerGestures.Send(gameObject, MoveMessageName, new FingerMotionEvent(finger, selection), selection);
        }
    }
}
