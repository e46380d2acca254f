/*
 * Stand-in for the Unity engine's player loop and runtime services. Player is the host's frame
 * driver: it sends the MonoBehaviour messages to the components of active objects. Application,
 * Time, Screen, Debug, PlayerPrefs (in memory), SystemInfo and Network answer as the engine would
 * on this machine; what the host may set is marked host.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// FixedUpdate goes out exactly once per frame here, with the frame's own deltaTime; Unity
    /// calls it on a fixed timestep, zero or more times per rendered frame.
    /// </summary>
    public static class Player
    {
        /// One frame: Start for new components, FixedUpdate, Update, animations, LateUpdate, and
        /// OnGUI with a fresh record of what GUI drew.
        public static void Frame(float p_deltaTime)
        {
            Time.deltaTime = p_deltaTime;
            Time.time += p_deltaTime;
            Time.frameCount++;
            foreach (Component c in Live())
                if (!c.m_started && Alive(c))
                {
                    c.m_started = true;
                    c.SendMessage("Start");
                }
            Send("FixedUpdate");
            Send("Update");
            foreach (Component c in Live())
                if (c is Animation && Alive(c)) ((Animation)c).Advance(p_deltaTime);
            Send("LateUpdate");
            GUI.drawn.Clear();
            // OnGUI is sent once per frame here; Unity sends it once per GUI event, usually
            // several times a frame.
            Send("OnGUI");
        }

        public static void Pause(bool p_paused) { Send("OnApplicationPause", p_paused); }

        public static void Quit() { Send("OnApplicationQuit"); }

        /// Destroys every object, with no messages, and sets the engine back to its defaults.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_scene.ToArray())
            {
                foreach (Component c in go.m_components) c.m_destroyed = true;
                go.m_destroyed = true;
            }
            GameObject.s_scene.Clear();
            Time.time = Time.deltaTime = 0;
            Application.platform = RuntimePlatform.WindowsEditor;
            Application.isEditor = true;
            Application.loadedLevelName = "";
            Application.lastOpenedURL = null;
            Screen.width = 800;
            Screen.height = 600;
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Debug.history.Clear();
            GUI.drawn.Clear();
            AndroidJavaObject.Reset();
        }

        internal static void Send(string p_message, object p_arg = null)
        {
            foreach (Component c in Live())
                if (Alive(c)) c.SendMessage(p_message, p_arg);
        }

        static List<Component> Live()
        {
            List<Component> all = new List<Component>();
            foreach (GameObject go in GameObject.s_scene.ToArray()) all.AddRange(go.m_components);
            return all;
        }

        static bool Alive(Component c) { return !c.m_destroyed && c.gameObject.active; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;   // host
        public static bool isEditor = true;                                      // host
        public static string loadedLevelName = "";
        public static string lastOpenedURL;                                      // host reads
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// Destroys what is not kept, names the level and tells every component it was loaded.
        public static void LoadLevel(string p_name)
        {
            foreach (GameObject go in GameObject.s_scene.ToArray())
                if (go.transform.parent == null && !go.m_keep) Object.Destroy(go);
            loadedLevelName = p_name;
            // The level index is always 0 here; Unity passes the index of the level that was
            // loaded.
            Player.Send("OnLevelWasLoaded", 0);
        }

        public static void OpenURL(string p_url)
        {
            lastOpenedURL = p_url;
            Debug.Log("Application.OpenURL(" + p_url + ")");
        }
    }

    public static class Screen
    {
        public static int width = 800;    // host
        public static int height = 600;   // host
    }

    public static class Debug
    {
        public static readonly List<string> history = new List<string>();   // host reads

        public static void Log(object p_message)
        {
            history.Add(p_message + "");
            Console.WriteLine(p_message);
        }

        public static void LogError(object p_message)
        {
            history.Add(p_message + "");
            Console.Error.WriteLine(p_message);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_prefs = new Dictionary<string, object>();

        public static int GetInt(string p_key, int p_default = 0) { return s_prefs.ContainsKey(p_key) && s_prefs[p_key] is int ? (int)s_prefs[p_key] : p_default; }
        public static float GetFloat(string p_key, float p_default = 0) { return s_prefs.ContainsKey(p_key) && s_prefs[p_key] is float ? (float)s_prefs[p_key] : p_default; }
        public static string GetString(string p_key, string p_default = "") { return s_prefs.ContainsKey(p_key) && s_prefs[p_key] is string ? (string)s_prefs[p_key] : p_default; }
        public static void SetInt(string p_key, int p_value) { s_prefs[p_key] = p_value; }
        public static void SetFloat(string p_key, float p_value) { s_prefs[p_key] = p_value; }
        public static void SetString(string p_key, string p_value) { s_prefs[p_key] = p_value; }
        public static void DeleteAll() { s_prefs.Clear(); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A new value on each run of the program, unlike Unity, where it stays the same for a
        /// device.
        /// </summary>
        public static readonly string deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
    }

    public struct NetworkPlayer
    {
        /// <summary>
        /// Always the loopback address, unlike Unity, which gives the machine's own address.
        /// </summary>
        public string ipAddress { get { return "127.0.0.1"; } }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }
}
