// Stand-in for FlurryManager (the game's wrapper of the Flurry analytics service). There is no
// service: Install runs the callback it is given once the session is "started", and logEvent
// prints each event.
using System;
using UnityEngine;

public static class FlurryManager
{
    public static void Install(Action callback)
    {
        Debug.Log("FlurryManager: session started");
        if (null != callback)
        {
            callback();
        }
    }

    public static void logEvent(string eventName)
    {
        Debug.Log("FlurryManager: logEvent " + eventName);
    }
}
