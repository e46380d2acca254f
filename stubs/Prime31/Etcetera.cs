/*
 * Stand-in for the Prime31 Etcetera plugin for Android: the toast call, logged as one line, and
 * its manager object, which has no answers to raise here.
 */
using UnityEngine;

public static class EtceteraAndroid
{
    public static void showToast(string p_text, bool p_useShortDuration)
    {
        Debug.Log("EtceteraAndroid.showToast(" + p_text + ", " + p_useShortDuration + ")");
    }
}

public class EtceteraAndroidManager : MonoBehaviour { }
