/*
 * FlurryAndroidManager.cs
 *
 * This script must be attached to a game object called
 * FlurryAndroidManager in the Unity Hierarchy.
 * The game object's name is used to call functions in this script.
 * Instead of naming the game object manually, use the following line
 * to set the game object's name to the name of the script attached.
 *
 * gameObject.name = this.GetType().ToString();
 */

using UnityEngine;

/// <summary>
/// Flurry android manager. This class 
/// should be attached to an empty game object
/// called FlurryAndroidManager in the highest
/// level of the Hierarchy - there should also only
/// be one of these objects.
/// </summary>
public class FlurryAndroidManager : MonoBehaviour 
{
    /// <summary>
    /// Logged only when quitting, so sessions that end by pausing never carry this event.
    /// </summary>
    public const string SESSION_END = "ENDGAME";
    /// <summary>
    /// Static, so all instances share it; it pairs each onStartSession with at most one
    /// onEndSession.
    /// </summary>
    public static bool SessionHasStarted { get; set; }

    /// <summary>
    /// Passed unchanged to onStartSession each time a session opens.
    /// </summary>
    public string apiKey;

    #region UNITY_MONOBEHAVIOR_METHODS
    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            gameObject.name = this.GetType().ToString();
            // A new instance therefore opens a fresh session on its first fixed step, even if an
            // earlier one was left open.
            SessionHasStarted = false;
        }
    }

    // On each frame: if we have not yet started a session, start one.
    void FixedUpdate()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (!SessionHasStarted)
            {
                // After a pause ends a session, the flag is false again, so the next fixed step
                // reopens one.
                FlurryAndroid.onStartSession(apiKey);
                SessionHasStarted = true;
            }
        }
    }

    // OnApplicationPause is the the same as onStop()/onStart() - the app has
    // left Flurry's instrumentation matrix, time to end the Flurry session and
    // see how long the session was.
    void OnApplicationPause()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (SessionHasStarted)
            {
                FlurryAndroid.onEndSession();
                SessionHasStarted = false;
            }
        }
    }

    // If we're being stopped, we need to tell Flurry to end our session.
    void OnApplicationQuit() 
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (SessionHasStarted)
            {
                // Logged before onEndSession so the event belongs to the session being closed.
                FlurryAndroid.logEvent (SESSION_END);
                FlurryAndroid.onEndSession();
                SessionHasStarted = false;
            }
        }
    }
    #endregion
}
