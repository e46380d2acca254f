/*
 * Bridges the game to ad calls on the Android activity and to display ads from the TapjoyAndroid
 * plugin. The constructor gets the current activity through UnityPlayer, passes it two keys from
 * NetworkManager, and subscribes to TapjoyAndroidManager's display-ad events. DisplayAds,
 * UndisplayAds and ChangeAdsPos go through Communicator, which looks up the activity on first use
 * if it is missing. The display-ad flow runs in three steps: DisplayTapjoyAds requests an ad and
 * stores the margins, the response handler shows the ad at those margins and marks it loaded, and
 * UndisplayTapjoyAds and ChangeTapjoyAdsPos act only while it is loaded.
 */
using UnityEngine;

/// <summary>
/// Ad manager deals with displaying ADs of various types.
/// </summary>
public class AdManager 
{
	/// <summary>
	/// Alignment values for ChangeAdsPos, combined with bitwise OR; CENTER is 16 | 1 = 17, and
	/// BOTTOM | CENTER_HORIZONTAL gives 81.
	/// </summary>
	public const int TOP = 48; ///< Align top
	public const int BOTTOM = 80; ///< Align bottom
	public const int CENTER_VERTICAL = 16; ///< Center vertically
	public const int CENTER_HORIZONTAL = 1; ///< Center horizontally
	public const int CENTER = CENTER_VERTICAL | CENTER_HORIZONTAL; ///< Center vertically & horizontally
	
	private int m_tjLeftMargin;
	private int m_tjTopMargin;
	
	private bool m_tjAdsLoaded;
	private bool m_isAdsInit;
	private AndroidJavaClass m_javaCls;
	private AndroidJavaObject m_javaObj;
	
	public AdManager()
	{
		if(Application.isEditor)
			return;
		
		if(!m_isAdsInit)
		{
			m_javaCls	= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			m_javaObj	= m_javaCls.GetStatic<AndroidJavaObject>("currentActivity");
			m_isAdsInit = true;			
		}
		m_tjAdsLoaded		= false;
		
		m_tjLeftMargin		= 0;
		m_tjTopMargin		= 0;

        // This is reached only outside the editor, after m_javaObj has been set above.
        m_javaObj.Call("initStuff", NetworkManager.s_crittercismKey, NetworkManager.s_flurryKey);
        // Handlers are added only on Android; DetachListeners removes the same two, and it must be
        // called before dropping this object or the static events keep it alive.
        AttachListeners();
    }

    /// <summary>
    /// Runs when the plugin reports a display ad is ready; it shows the ad at the margins stored by
    /// the last DisplayTapjoyAds call.
    /// </summary>
    void GetDisplayAdResponseEvent()
    {
        m_tjAdsLoaded = true;
        TapjoyAndroid.showDisplayAd(m_tjLeftMargin, m_tjTopMargin);
    }

    /// <summary>
    /// Clears the loaded flag so UndisplayTapjoyAds and ChangeTapjoyAdsPos do nothing, then shows
    /// the error text in a toast.
    /// </summary>
    void GetDisplayAdResponseFailedEvent(string p_error)
    {
        m_tjAdsLoaded = false;
        EtceteraAndroid.showToast("Ad failed to load. Debug: " + p_error, true);
    }

    void AttachListeners()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            TapjoyAndroidManager.getDisplayAdResponseEvent += GetDisplayAdResponseEvent;
            TapjoyAndroidManager.getDisplayAdResponseFailedEvent += GetDisplayAdResponseFailedEvent;
        }
    }
    public void DetachListeners()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            TapjoyAndroidManager.getDisplayAdResponseEvent -= GetDisplayAdResponseEvent;
            TapjoyAndroidManager.getDisplayAdResponseFailedEvent -= GetDisplayAdResponseFailedEvent;
        }
    }

    /// <summary>
    /// Returns false when no activity object could be obtained, and the three banner methods then
    /// skip their call.
    /// </summary>
    private bool Communicator()
    {
        if(!m_isAdsInit)
        {
            m_javaCls	= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            m_javaObj	= m_javaCls.GetStatic<AndroidJavaObject>("currentActivity");
            m_isAdsInit = true;
        }
        return (m_javaObj != null);
    }
	
	public void DisplayAds()
    {
        if(Communicator())
        {
            m_javaObj.Call("displayAds");
        }
	}
	
	public void UndisplayAds()
    {
        if(Communicator())
        {
            m_javaObj.Call("undisplayAds");
        }
	}
	
	/// <summary>
	/// The value is passed unchanged to the Java side, so it is expected to be one of the alignment
	/// constants above or a combination of them.
	/// </summary>
	public void ChangeAdsPos(int p_pos)
    {
        if(Communicator())
        {
            m_javaObj.Call("changeAdsPos", p_pos);
        }
	}

    /// <summary>
    /// The margins are stored for GetDisplayAdResponseEvent, which reads them when the response
    /// arrives.
    /// </summary>
    public void DisplayTapjoyAds(int p_leftMargin, int p_topMargin)
    {
        TapjoyAndroid.getDisplayAd();

        m_tjLeftMargin		= p_leftMargin;
        m_tjTopMargin		= p_topMargin;
    }

    public void UndisplayTapjoyAds()
    {
        // Without a loaded ad there is nothing to destroy.
        if(!m_tjAdsLoaded)
            return;
        
        m_tjAdsLoaded 	= false;
        TapjoyAndroid.destroyBanner();
    }

    /// <summary>
    /// The new margins are not stored, so a later response event uses the margins from
    /// DisplayTapjoyAds.
    /// </summary>
    public void ChangeTapjoyAdsPos(int p_leftMargin, int p_topMargin)
    {
        if(!m_tjAdsLoaded)
            return;
        
        TapjoyAndroid.showDisplayAd(p_leftMargin, p_topMargin);
    }
}
