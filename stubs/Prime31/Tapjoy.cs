/*
 * Stand-in for the Prime31 Tapjoy plugin for Android: TapjoyAndroid's calls and the
 * TapjoyAndroidManager that raises the plugin's answers. It keeps a points balance (0 at first,
 * which the host may set or raise with earned points) and an ad that is ready unless the host
 * says it fails. Every call is logged as one line; answers are raised by the manager's Update on
 * a later frame, as the device's messages would be, never inside the call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TapjoyAndroid
{
    public static int points;        // host: the balance
    public static bool adFails;      // host: the next display ads fail to load

    public static void init(string p_appId, string p_secretKey, bool p_debug)
    {
        Debug.Log("TapjoyAndroid.init(" + p_appId + ", " + p_secretKey + ", " + p_debug + ")");
    }

    public static void getTapPoints()
    {
        Debug.Log("TapjoyAndroid.getTapPoints()");
        TapjoyAndroidManager.Answer("getUpdatePoints", points);
    }

    public static void spendTapPoints(int p_points)
    {
        Debug.Log("TapjoyAndroid.spendTapPoints(" + p_points + ")");
        points -= p_points;
        TapjoyAndroidManager.Answer("getSpendPointsResponse", points);
    }

    public static void getDisplayAd()
    {
        Debug.Log("TapjoyAndroid.getDisplayAd()");
        TapjoyAndroidManager.Answer(adFails ? "getDisplayAdResponseFailed" : "getDisplayAdResponse", "no ad");
    }

    public static void showDisplayAd(int p_left, int p_top)
    {
        Debug.Log("TapjoyAndroid.showDisplayAd(" + p_left + ", " + p_top + ")");
    }

    public static void destroyBanner()
    {
        Debug.Log("TapjoyAndroid.destroyBanner()");
    }

    /// Host: the user earned points in an offer.
    public static void EarnPoints(int p_points)
    {
        points += p_points;
        TapjoyAndroidManager.Answer("earnedTapPoints", p_points);
    }
}

public class TapjoyAndroidManager : MonoBehaviour
{
    public static event Action<int> getUpdatePointsEvent;
    public static event Action<string> getUpdatePointsFailedEvent;
    public static event Action<string> getSpendPointsResponseEvent;
    public static event Action<string> getSpendPointsResponseFailedEvent;
    public static event Action<string> earnedTapPointsEvent;
    public static event Action getDisplayAdResponseEvent;
    public static event Action<string> getDisplayAdResponseFailedEvent;

    struct Message { public int frame; public string name; public object arg; }
    static readonly Queue<Message> s_messages = new Queue<Message>();

    internal static void Answer(string p_name, object p_arg)
    {
        s_messages.Enqueue(new Message { frame = Time.frameCount, name = p_name, arg = p_arg });
    }

    void Update()
    {
        while (s_messages.Count > 0 && s_messages.Peek().frame < Time.frameCount)
        {
            Message m = s_messages.Dequeue();
            switch (m.name)
            {
                case "getUpdatePoints": if (getUpdatePointsEvent != null) getUpdatePointsEvent((int)m.arg); break;
                case "getSpendPointsResponse": if (getSpendPointsResponseEvent != null) getSpendPointsResponseEvent(m.arg + ""); break;
                case "earnedTapPoints": if (earnedTapPointsEvent != null) earnedTapPointsEvent(m.arg + ""); break;
                case "getDisplayAdResponse": if (getDisplayAdResponseEvent != null) getDisplayAdResponseEvent(); break;
                case "getDisplayAdResponseFailed": if (getDisplayAdResponseFailedEvent != null) getDisplayAdResponseFailedEvent(m.arg + ""); break;
            }
        }
    }
}
