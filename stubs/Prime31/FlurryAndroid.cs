/*
 * Stand-in for the Prime31 Flurry analytics plugin for Android: each call is logged as one line.
 */
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string p_apiKey) { Debug.Log("FlurryAndroid.onStartSession(" + p_apiKey + ")"); }

    public static void onEndSession() { Debug.Log("FlurryAndroid.onEndSession()"); }

    public static void logEvent(string p_eventName) { Debug.Log("FlurryAndroid.logEvent(" + p_eventName + ")"); }
}
