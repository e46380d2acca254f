/*
 * Provides a singleton, created on first request, that forwards push-notification calls to a Java
 * helper. GetInstance stores the current activity on its first call. Each method builds a new
 * helper around that activity, calls one method on it and disposes it. requestPush sends the
 * device id, the game id and a language code read from the Java default Locale.
 */
using UnityEngine;

public class Notification 
{
	private static Notification m_instance;
	
	private static AndroidJavaClass m_javaCls;
	private static AndroidJavaObject m_javaMainObj;
	
	public static Notification GetInstance()
	{
		if(m_instance == null)
		{
			m_instance = new Notification();
			m_javaCls 	= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			m_javaMainObj 				= m_javaCls.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
		return m_instance;
	}
	
	private Notification(){}
	
	public void setDebugLevel(int p_level)
	{
		AndroidJavaObject	javaMenueLibObj 			= new AndroidJavaObject("com.teldetra.tools.notifications.PushNotification", m_javaMainObj);
		javaMenueLibObj.Call("setDebugLevel", p_level);
		javaMenueLibObj.Dispose();
	}
	
	public void requestPush(string p_gameId)
	{
        Debug.Log("requestPush Called");
        string 	lang 						= "";
        
        
        
        // requestPush returns here in the editor; setDebugLevel has no such check.
        if(Application.isEditor)
        	return;
        
        using(AndroidJavaClass jc = new AndroidJavaClass("java.util.Locale"))
		{
			using(AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getDefault"))
			{
				lang = jo.Call<string>("getLanguage");
				// Only Chinese gets the country appended, for example "zh" with country "TW" gives
				// "zh_TW", while other languages send just the language code.
				if(lang.CompareTo("zh") == 0)
				{
					lang += "_" + jo.Call<string>("getCountry");
				}
			}
		}
		
		AndroidJavaObject	javaMenueLibObj 			= new AndroidJavaObject("com.teldetra.tools.notifications.PushNotification", m_javaMainObj);
		javaMenueLibObj.Call("requestPush", SystemInfo.deviceUniqueIdentifier, p_gameId, lang);
		javaMenueLibObj.Dispose();
	}
}
