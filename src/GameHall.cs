/*
 * Forwards each game-hub request to the current Android activity through its
 * requestGameHallMethod, passing a method name and a string array of arguments. Awake caches that
 * activity, so GetInstance must run before any static or instance call.
 */
using UnityEngine;

public class GameHall : MonoBehaviour
{
    public const int DEBUGLVL_RELEASE = 0;
    public const int DEBUGLVL_RELEASEWITHLOG = 1;
    public const int DEBUG = 2;

    /// <summary>
    /// These are page indices for showHall(int), and the default is the cross-promote page.
    /// </summary>
    public const int GAMEHALL_PAGE_PROFILE = 0;
    public const int GAMEHALL_PAGE_XPROMOTE = 1;
    public const int GAMEHALL_PAGE_DEFAULT = GAMEHALL_PAGE_XPROMOTE;

    private static AndroidJavaClass m_mainJavaClass;
    private static AndroidJavaObject m_mainJavaObj;
    private static AndroidJavaObject m_javaObj;

    private static GameHall _instance;
    public static GameHall GetInstance()
    {
        if (_instance == null)
        {
            // AddComponent runs Awake immediately, which assigns _instance, so the return below
            // yields the new component.
            GameObject gameHallObj = new GameObject("Game Hall");
            gameHallObj.AddComponent<GameHall>();

            // An existing "_Game" root is reused so singletons share one parent, and
            // DontDestroyOnLoad on that root keeps them across scene loads.
            GameObject rootObj = GameObject.Find("_Game");

            if (rootObj == null)
            {
                rootObj = new GameObject("_Game");
            }

            gameHallObj.transform.parent = rootObj.transform;
            DontDestroyOnLoad(rootObj);
        }

        return _instance;
    }

    void Awake()
    {
        _instance = this;
        m_mainJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        m_mainJavaObj = m_mainJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
    }

    /*
     * 0 - For Release
     * 1 - For Release with Log
     * 2 - DEBUG
     */
    public static void setDebugLevel(int p_lvl)
    {
        m_mainJavaObj.Call("requestGameHallMethod", "setDebugLevel", new string[] { p_lvl.ToString() });
    }

    public static void setGameId(int p_gid)
    {
        m_mainJavaObj.Call("requestGameHallMethod", "setGameId", new string[] { p_gid.ToString() });
    }

    public void submitAchievement(string p_id, string[] p_tags)
    {
        // The id goes first and the tags follow in order, so id "a1" with tags {"x","y"} sends
        // {"a1","x","y"}.
        string[] items = new string[p_tags.Length + 1];

        items[0] = p_id;

        for(int i = 1; i < items.Length; i++)
        {
            items[i] = p_tags[i - 1];
        }

        m_mainJavaObj.Call("requestGameHallMethod", "submitAchievement", items);
    }

    public void submitScore(string p_score, string[] p_tags)
    {
        // Uses the same layout as submitAchievement, with the score string leading.
        string[] items = new string[p_tags.Length + 1];

        items[0] = p_score;

        for(int i = 1; i < items.Length; i++)
        {
            items[i] = p_tags[i - 1];
        }

        m_mainJavaObj.Call("requestGameHallMethod", "submitScore", items);
    }

    public void showHall()
    {
        // An empty argument array lets the hub choose its page.
        m_mainJavaObj.Call("requestGameHallMethod", "showHall", new string[0]);
    }

    public void showHall(int p_defaultPage)
    {
        m_mainJavaObj.Call("requestGameHallMethod", "showHall", new string[] { p_defaultPage.ToString() });
    }

    public void setUser(string p_username, string p_password)
    {
        m_mainJavaObj.Call("requestGameHallMethod", "setUser", new string[] { p_username, p_password });
    }
}
