/*
 * Game is a singleton that lives across scene loads. The first GetInstance call creates a Game
 * Manager object under _Game, and Awake records it as the instance. While no active scene is set,
 * Update creates a scene manager whose class is named after the loaded level. It also wraps typed
 * player preferences and keeps a first-in first-out queue of game events that others add to and
 * pop.
 */
using System;
using System.Collections.Generic;
using MenueTools;
using UnityEngine;

public sealed class Game : MonoBehaviour {
    static Game m_inst;
    static public Game GetInstance() {
        if (m_inst == null) {
            GameObject go = new GameObject("Game Manager");
            // AddComponent runs Awake, which sets m_inst, so the value returned below is the new
            // component.
            go.AddComponent<Game>();

            
            
            GameObject p = GameObject.Find("_Game");
            if (p == null)
                p = new GameObject("_Game");
            go.transform.parent = p.transform;
        }
        return m_inst;
    }

    public static UIManager GetUIManager() {
        return UIManager.GetInstance();
    }

    public static DeviceManager GetDeviceManager() {
        return DeviceManager.GetInstance();
    }

    public static NetworkManager GetNetworkManager() {
        return NetworkManager.GetInstance();
    }

    public static ILocalizedResource GetLocalizationManager() {
        return LocalizationManager.GetInstance();
    }

	public static bool IS_RELEASED = false;

    #region Extends Mono

    private SceneManager m_activeScene;
    private Queue<GameEvent> m_events;
    private IABAndroidReceiver m_iabReceiver;
    public bool m_useWebComponent;

    private void Awake() {
        if (m_inst != null) {
            Debug.LogError("Game component can only be added once.");
        }

        m_inst = this;
        m_events = new Queue<GameEvent>();
        m_iabReceiver = new IABAndroidReceiver();

        DontDestroyOnLoad(this);
        NetworkManager.GetInstance();
    }

    private void Update() {
        m_iabReceiver.run();
        if (m_activeScene == null) {
            // Looks up a class named after the level, so a level MainMenu maps to a class
            // MainMenu. A name with no matching type falls back to SceneManager itself.
            Type type = Type.GetType(Application.loadedLevelName);
            if (type == null) {
                type = typeof(SceneManager);
            }
            // A type that is neither SceneManager nor derived from it creates nothing this frame.
            if (type != typeof(SceneManager) && !type.IsSubclassOf(typeof(SceneManager))) { return; }
            GameObject go = new GameObject("Scene Manager");
            go.AddComponent(type);

            GameObject p = GameObject.Find("_Game");
            if (p == null) {
                p = new GameObject("_Game");
            }
            go.transform.parent = p.transform;



        }
    }

    private void OnApplicationQuit() {
        NetworkManager.GetInstance().Logout();
    }
    #endregion

    public SceneManager activeScene {
        get {
            return m_activeScene;
        }
        set {
            m_activeScene = value;
        }
    }

    #region PlayerPrefInteractions
    public T GetPlayerPref<T>(string p_pref) {
        if (typeof(T) == typeof(int)) {
            // Int and float use the matching GamePrefs getter. Any other T is read as a string and
            // converted, so for T bool a stored True becomes true, and text that cannot convert
            // throws.
            return (T)Convert.ChangeType(GamePrefs.GetInt(p_pref), typeof(T));
        } else if (typeof(T) == typeof(float)) {
            return (T)Convert.ChangeType(GamePrefs.GetFloat(p_pref), typeof(T));
        } else {
            return (T)Convert.ChangeType(GamePrefs.GetString(p_pref), typeof(T));
        }
    }

    public void SetPlayerPref<T>(string p_pref, T p_prefValue) {
        if (typeof(T) == typeof(int)) {
            GamePrefs.SetInt(p_pref, (int)Convert.ChangeType(p_prefValue, typeof(T)));
        } else if (typeof(T) == typeof(float)) {
            GamePrefs.SetFloat(p_pref, (float)Convert.ChangeType(p_prefValue, typeof(T)));
        } else {
            GamePrefs.SetString(p_pref, p_prefValue.ToString());
        }
    }
    #endregion

    #region Events

    public GameEvent PopEvent() {
        // Returns null on an empty queue instead of throwing, so callers can poll until they get
        // null.
        if (m_events.Count == 0) return null;
        return m_events.Dequeue();
    }

    public void AddEvent(string p_eventId, params object[] p_param) {
        GameEvent gameEvent = new GameEvent();
        gameEvent.eventId = p_eventId;
        gameEvent.eventParam = p_param;
        m_events.Enqueue(gameEvent);
    }

    #endregion
}
