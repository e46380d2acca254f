/*
 * Hands a product purchase to the current Android activity, which the static constructor fetches
 * once; on every other platform both the lookup and the purchase call do nothing.
 */
using UnityEngine;

public class IABAndroid
{
	private static AndroidJavaObject _plugin;

	static IABAndroid ()
	{
		if (Application.platform != RuntimePlatform.Android)
				return;

		// Find the plugin instance
		using (var pluginClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			_plugin = pluginClass.GetStatic<AndroidJavaObject> ("currentActivity");
		}
	}

	// Pass purchase product to android
	public static void purchaseProduct (string productId)
	{
		if (Application.platform != RuntimePlatform.Android)
				return;

		_plugin.Call ("PurchaseItem", productId);
	}
}
