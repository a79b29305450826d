// Stand-in for FingerGestures' FingerEventDetector, the base of the finger event detectors. A detector
// takes part in input while it is enabled on an active object.
using UnityEngine;

public abstract class FingerEventDetector : MonoBehaviour, FingerGestures.IFingerHandler
{
    void Awake()
    {
        FingerGestures.Register(this);
    }

    void OnDestroy()
    {
        FingerGestures.Unregister(this);
    }

    void FingerGestures.IFingerHandler.ProcessFingers(FingerGestures.Finger[] fingers)
    {
        foreach (FingerGestures.Finger finger in fingers)
        {
            ProcessFinger(finger);
        }
    }

    internal abstract void ProcessFinger(FingerGestures.Finger finger);
}
