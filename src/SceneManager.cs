/*
 * Scene-level singleton created lazily under the shared persistent "_Game" root. Awake also
 * registers it as the game's active scene.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {
	
	private static SceneManager m_inst;
	
    public static SceneManager GetInstance()
    {
        if (m_inst == null)
        {
            GameObject sceneObj = new GameObject("Scene Manager");
            sceneObj.AddComponent<SceneManager>();

            GameObject rootObj = GameObject.Find("_Game");

            if (rootObj == null)
            {
                rootObj = new GameObject("_Game");
            }

            sceneObj.transform.parent = rootObj.transform;
            DontDestroyOnLoad(rootObj);
        }

        return m_inst;
    }

	/// <summary>
	/// These are empty virtual hooks for per-scene subclasses to override.
	/// </summary>
	public virtual void OnLevelWasLoaded(int level){}

	public virtual void Awake()
	{
		m_inst = this;
		Game.GetInstance().activeScene = this;
	}

	public virtual void Update(){}
}
