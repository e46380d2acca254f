/*
 * Bridges the game to Android Java code for Facebook. A lazily created single instance passes the
 * app key to the current Unity activity's initFacebook method and records that this ran. Only
 * after that does PublishToWall pass a wall post to the activity's PublishToFacebook method. Both
 * calls reach the activity through UnityPlayer.currentActivity, with the Java handles released by
 * using blocks. A recursive XML walker can copy a package name out of key elements into a private
 * field.
 */
using System;
using System.Xml;
using UnityEngine;

public class Facebook
{

    public bool hasInitFacebook
    {
        private set;
        get;
    }

    private string m_packageName;
    private static Facebook m_instance;

    /// <summary>
    /// Creates the instance on the first call and returns that same object afterwards; the private
    /// constructor leaves this as the only way to get one.
    /// </summary>
    public static Facebook GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new Facebook();
        }

        return m_instance;
    }

    private Facebook()
    {
        hasInitFacebook = false;       
    }

    // Initialize facebook using the app key held by the NetworkManager
    public void Initialize()
    {
        NetworkManager.GetInstance();
        Initialize(NetworkManager.s_fbKey);
    }

    // User-defined appID to initialize App
    public void Initialize(string p_facebookAppKey)
    {
        // open the stuff
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // Give the plugin the app key so it can initialize itself
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call("initFacebook", p_facebookAppKey);
            }
        }

        // Set only after the Java call returns, so if that call throws, the flag stays false and
        // PublishToWall keeps refusing.
        hasInitFacebook = true;
    }

    /// <summary>
    /// Visits the node, then its descendants depth first. Each key element whose name attribute is
    /// PackageName overwrites m_packageName, so the last one in document order wins. A key element
    /// without a name attribute makes the lookup throw.
    /// </summary>
    private void Readkey(XmlNode p_node)
    {
        if (p_node.Name.Equals("key"))
        {
            string attributeName = p_node.Attributes["name"].Value;
            switch (attributeName)
            {
                case "PackageName":
                    m_packageName = p_node.Attributes["value"].Value;
                    break;
            }
        }

        if (p_node.HasChildNodes)
        {
            foreach (XmlNode node in p_node.ChildNodes)
            {
                Readkey(node);
            }
        }
    }

    // Title/Subtitle/Description can be ""
    public void PublishToWall(string p_linkToAppPage, string p_title, string p_subtitle, string p_description, string p_linkToImage)
    {
        if (!hasInitFacebook)
        {
            throw new System.Exception("Facebook Not Initialized. Call Facebook.GetInstance().Initialize(string) first.");
        }

        // open the stuff
        using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call("PublishToFacebook", p_linkToAppPage, p_title, p_subtitle, p_description, p_linkToImage);
            }
        }
    }
}
