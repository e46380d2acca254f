/*
 * Popup state that fills a support dialog with a title and message, then handles its buttons. The
 * constructor's type picks OK's action: 1 opens a store or download page, 2 opens the rating page,
 * and other values do nothing.
 */
using UnityEngine;

public class SupportPopupsState : StateMachine.State{
	
	public static bool isAppFirstLoad = false;
	
	private bool m_isDownloadPopup;
	private bool m_isRatePopup;
	
	private string m_title;
	private string m_message;
	
	public SupportPopupsState( string p_popTitle, string p_popMessage, int p_popupType ) 
	{
		m_title = p_popTitle;
		m_message = p_popMessage;
		m_isDownloadPopup = (p_popupType==UIManager.POP_DOWNLOAD);
		m_isRatePopup = (p_popupType==UIManager.POP_RATE);
	}

	public override void Init(StateMachine p_machine){
		base.Init(p_machine);
		// The flag is static, so all popup instances share it, and it is set again on every Init.
		isAppFirstLoad = true;
		Game.GetUIManager().enableGroup("popup_support", true);
		Game.GetUIManager().controls["popup_support/lbl_title"].Value = m_title;
		Game.GetUIManager().controls["popup_support/lbl_message"].Value = m_message;
	
	}

	public override void Run(int p_depth){
		// A click's param is read as an object array whose first item names the clicked control.
		UIEvent e = Game.GetUIManager().getEvent();
		if(e!= null){
			if(e.eventId == "click"){
				object[] arr = e.param as object[];	
				switch(arr[0] + ""){
					case "btn_cancel":
						// Cancel only hides the group, and the state stays current.
						Game.GetUIManager().enableGroup("popup_support", false);
						return;
					case "btn_ok":
						if(m_isDownloadPopup){
							if(isAppFirstLoad){
								// The editor has no Android activity, so it opens a fixed store
								// page instead of the package-based link.
								if(Application.isEditor){
						    		Application.OpenURL("http://play.google.com/store/apps/details?id=com.example.games.puzzle.matchstickpuzzles");
								} else {
									AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

							    	AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
							    	string pname = jo.Call<string>("getPackageName");
								jo.Dispose(); jc.Dispose();
						    		Application.OpenURL("http://publisher.example/pogi/ako2.php?pname="+pname);
								}
							} else {
						    	Application.OpenURL("http://play.google.com/store/apps/developer?id=Sample+Studio+play");
							}
						}

						if(m_isRatePopup){
							// The rating link needs the package name from the activity, so it
							// opens only on Android.
							if(Application.platform ==  RuntimePlatform.Android) {
						    	
								AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

						    	AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
						    	string pname = jo.Call<string>("getPackageName");
								jo.Dispose(); jc.Dispose();
								
					    		Application.OpenURL("http://play.google.com/store/apps/details?id="+pname);
							}
						}
					
						return;
					
				}
			}
		}
	}


}
