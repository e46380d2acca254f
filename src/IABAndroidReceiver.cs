/*
 * Polls the Android activity for the last purchased item and, when one is returned, posts an
 * IAB_PURCHASED game event with the item string split on '|'.
 */
using UnityEngine;

class IABAndroidReceiver
{
	static AndroidJavaObject _plugin;
	
	public IABAndroidReceiver()
	{
		_plugin = null;
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		using(AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			_plugin = pluginClass.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}
	
	public void run()
	{
		if(_plugin != null)
		{
			string item = _plugin.Call<string>("getLastPurchasedItem");
			if(item != null && item != "")
			{
				Game.GetInstance().AddEvent("IAB_PURCHASED", item.Split('|'));
			}
		}
	}
}
