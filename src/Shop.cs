using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shop item.
/// </summary>
public class ShopItem
{
	/// Checkout source in-game.
	public const byte CHECKOUTSRC_INGAME 	= 1;
	
	/// Checkout source google play.
	public const byte CHECKOUTSRC_GOOGLE 	= 2;
	
	public int id;
	public string name;
	public string description;
	public float price;
	
	public bool isOwned;
	
	public byte checkoutSource;
}

/// <summary>
/// Shop contains everything useful for in-game purchases.
/// </summary>
public class Shop 
{
	public const string TAPJOY_POINTS			= "tapjoy_points";
	
	private bool IsGoogleCheckoutSupported { get; set; }
	private Dictionary<string, ShopItem> m_items;

    private int m_sessionTapjoyPoints;

    /// <summary>
    /// Gets the items in the shop. This must be loaded dynamically since some items are dependent on
    ///     other items, so in the constructor.
    /// </summary>
    /// <value>The items.</value>
    public Dictionary<string, ShopItem> items
	{
		get
		{
			return m_items;	
		}
	}
	

    /// <summary>
    /// Total number of tapjoy points user has earned, - total value user has spent.
    /// </summary>
    /// <value>The tapjoy points.</value>
    public int TapjoyPoints
	{
		get
		{
			return PlayerPrefs.GetInt(TAPJOY_POINTS, 0);	
		} 
		private set
		{
			PlayerPrefs.SetInt(TAPJOY_POINTS, value);	
		}
	}
	
	/// <summary>
	/// Create a shop based on a set of items.
	/// </summary>
	/// <param name="p_items">P_items.</param>
	public Shop (Dictionary<string, ShopItem> p_items)
	{
		m_items = new Dictionary<string, ShopItem>(p_items);

        AttachListeners();
        TapjoyAndroid.getTapPoints();
        m_sessionTapjoyPoints = 0;
    }

    void GetUpdatePointsEvent(int p_points)
    {
        m_sessionTapjoyPoints = p_points;
        TapjoyPoints += p_points;
        TapjoyAndroid.spendTapPoints(m_sessionTapjoyPoints);
    }

    void GetUpdatePointsFailedEvent(string p_error)
    {
    }

    void GetSpendPointsResponseEvent(string p_param)
    {
    }

    void GetSpendPointsResponseFailedEvent(string p_error)
    {
    }

    void EarnedTapPointsEvent(string p_param)
    {
        TapjoyAndroid.getTapPoints();
    }

    void AttachListeners()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            TapjoyAndroidManager.getUpdatePointsEvent += GetUpdatePointsEvent;
            TapjoyAndroidManager.getUpdatePointsFailedEvent += GetUpdatePointsFailedEvent;
            TapjoyAndroidManager.getSpendPointsResponseEvent += GetSpendPointsResponseEvent;
            TapjoyAndroidManager.getSpendPointsResponseFailedEvent += GetSpendPointsResponseFailedEvent;
            TapjoyAndroidManager.earnedTapPointsEvent += EarnedTapPointsEvent;
        }
    }
    public void DetachListeners()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            TapjoyAndroidManager.getUpdatePointsEvent -= GetUpdatePointsEvent;
            TapjoyAndroidManager.getUpdatePointsFailedEvent -= GetUpdatePointsFailedEvent;
            TapjoyAndroidManager.getSpendPointsResponseEvent -= GetSpendPointsResponseEvent;
            TapjoyAndroidManager.getSpendPointsResponseFailedEvent -= GetSpendPointsResponseFailedEvent;
            TapjoyAndroidManager.earnedTapPointsEvent -= EarnedTapPointsEvent;
        }
    }

    /// <summary>
    /// Checkouts the item.
    /// </summary>
    /// <param name="p_item">P_item.</param>
    public void Checkout(ShopItem p_item)
	{
		//buy an item from the shop
		switch(p_item.checkoutSource)
		{
			case ShopItem.CHECKOUTSRC_INGAME:
                break;
			case ShopItem.CHECKOUTSRC_GOOGLE:
                if (Application.platform == RuntimePlatform.Android)
                {
                    IABAndroid.purchaseProduct(p_item.name);
                }
				break;	
			default:
				break;
		}
	}
	
	/// <summary>
	/// Checkouts the item.
	/// </summary>
	/// <param name="p_itemName">P_itemName.</param>
	public void Checkout(string p_itemName)
	{
		Checkout(m_items[p_itemName]);
	}
	
	/// <summary>
	/// Checkouts the item.
	/// </summary>
	/// <param name="p_itemId">P_itemId.</param>
	public void Checkout(int p_itemId)
	{
		//enumerate all shop items, see if the requested item is here. 
		//if so, buy it.
		ShopItem item = null;
		foreach(KeyValuePair<string, ShopItem> i in m_items)
		{
			if(i.Value.id == p_itemId)
			{
				item = i.Value;
				break;
			}
		}
		if(item != null)
			Checkout(item);
	}
	
	/// <summary>
	/// Returns a <see cref="System.String"/> that represents the current <see cref="Shop"/>.
	/// </summary>
	/// <returns>A <see cref="System.String"/> that represents the current <see cref="Shop"/>.</returns>
	public override string ToString ()
	{
		return string.Format ("[Shop: items={0}, TapjoyPoints={1}]", items, TapjoyPoints);
	}
}
