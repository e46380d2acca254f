/*
 * Runs the game as if on an Android device and checks which plugin and activity calls it makes,
 * read back from the log lines in Debug.history. Each test builds the game's singletons, drives
 * them with Player.Frame through Frames, and asserts on the logged call text. Several checks
 * depend on timing: some calls are logged only after a frame has run Start, and some only after
 * later frames. The constructor moves Application off the editor before any test code runs.
 * Dispose sends OnApplicationQuit and closes any web server the test started. EditorTests makes
 * the same kind of calls without the Android setup and asserts that none of them reaches a device
 * plugin.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class AndroidTests : World, IDisposable
{
    /// <summary>
    /// Log lines for Java methods on the player activity start with this, and the method text
    /// follows the trailing dot.
    /// </summary>
    const string Activity = "com.unity3d.player.UnityPlayerActivity.";

    /// <summary>
    /// xUnit makes a new instance for each test, so every test here starts on Android, outside the
    /// editor, with no Tapjoy points and with ads that load.
    /// </summary>
    public AndroidTests()
    {
        Application.platform = RuntimePlatform.Android;
        Application.isEditor = false;
        TapjoyAndroid.points = 0;
        TapjoyAndroid.adFails = false;
    }

    /// <summary>
    /// Only the Tapjoy timeout test starts a server, so Dispose has to allow for null.
    /// </summary>
    MenueWebServer m_server;

    // Quitting detaches the plugin listeners that this test's objects attached.
    public void Dispose() { Player.Quit(); if (m_server != null) m_server.Dispose(); }

    /// <summary>
    /// Each frame is 1/30 s, so Frames(30) moves Time.time on by one second.
    /// </summary>
    static void Frames(int p_count) { for (int i = 0; i < p_count; i++) Player.Frame(1f / 30); }

    static Shop NewShop()
    {
        Dictionary<string, ShopItem> items = new Dictionary<string, ShopItem>();
        items["gem"] = new ShopItem { id = 1, name = "gem", checkoutSource = ShopItem.CHECKOUTSRC_GOOGLE };
        items["coin"] = new ShopItem { id = 2, name = "coin", checkoutSource = ShopItem.CHECKOUTSRC_INGAME };
        return new Shop(items);
    }

    [Fact]
    public void AdsReachTheActivityAndTapjoy()
    {
        NetworkManager.GetInstance();
        // initStuff is not expected before one frame has run, which is when Player.Frame sends
        // Start.
        Frames(1);
        Assert.True(Logged(Activity + "initStuff(crittercism-key, flurry-key)"));
        AdManager ads = NetworkManager.GetInstance().GetAdManager();
        ads.DisplayAds();
        ads.UndisplayAds();
        ads.ChangeAdsPos(AdManager.BOTTOM);
        // The test expects AdManager.BOTTOM to be passed on to the activity as 80.
        Assert.True(Logged(Activity + "displayAds()") && Logged(Activity + "undisplayAds()") && Logged(Activity + "changeAdsPos(80)"));

        // The position change and the hide come before any Tapjoy ad is shown, so neither should
        // reach the plugin (see the assert after Frames(2)).
        ads.ChangeTapjoyAdsPos(1, 2);
        ads.UndisplayTapjoyAds();
        ads.DisplayTapjoyAds(10, 20);
        // Showing the Tapjoy ad is delayed: nothing is logged until frames have run.
        Assert.False(Logged("TapjoyAndroid.showDisplayAd(10, 20)"));
        Frames(2);
        Assert.True(Logged("TapjoyAndroid.showDisplayAd(10, 20)"));
        Assert.False(Logged("TapjoyAndroid.showDisplayAd(1, 2)") || Logged("TapjoyAndroid.destroyBanner()"));
        // Once the ad is up, the position change and the hide are expected to reach Tapjoy at
        // once.
        ads.ChangeTapjoyAdsPos(30, 40);
        ads.UndisplayTapjoyAds();
        Assert.True(Logged("TapjoyAndroid.showDisplayAd(30, 40)") && Logged("TapjoyAndroid.destroyBanner()"));

        TapjoyAndroid.adFails = true;
        ads.DisplayTapjoyAds(0, 0);
        Frames(2);
        // With adFails set, a failed load is expected to end in a toast message through the
        // Etcetera plugin.
        Assert.Contains(Debug.history, l => l.StartsWith("EtceteraAndroid.showToast(Ad failed to load."));
    }

    [Fact]
    public void OneShopTakesTheEarnedTapjoyPointsAcrossATimeout()
    {
        // The shop should pull the earned Tapjoy points into itself and leave the plugin's count
        // at zero, both at login (10) and after later earnings (10 + 5 = 15).
        NetworkManager net = Game.GetNetworkManager();
        m_server = new MenueWebServer(MenueWebServer.DefaultPort);
        TapjoyAndroid.points = 10;
        net.Login("alice");
        Run(() => net.GetShop() != null);
        Shop shop = net.GetShop();
        Frames(2);
        Assert.Same(shop, net.GetShop());
        Assert.Equal(10, shop.TapjoyPoints);
        Assert.Equal(0, TapjoyAndroid.points);
        TapjoyAndroid.EarnPoints(5);
        Frames(4);
        Assert.Equal(15, shop.TapjoyPoints);

        m_server.Dispose();
        // After the server is gone, the status string is expected to start with '0' once the
        // keep-alive times out.
        Run(() => net.GetStatus(false)[0] == '0');   // the keep-alive times out
        m_server = new MenueWebServer(MenueWebServer.DefaultPort);
        net.Login("alice");
        Run(() => net.GetShop() != null);
        // A second login makes a new Shop object, yet the next 5 points are expected on the first
        // shop (15 + 5 = 20). Only one shop takes the points, so the plugin count still ends at
        // zero.
        Assert.NotSame(shop, net.GetShop());
        TapjoyAndroid.EarnPoints(5);
        Frames(4);
        Assert.Equal(20, shop.TapjoyPoints);
        Assert.Equal(0, TapjoyAndroid.points);
    }

    [Fact]
    public void GoogleItemsAreBoughtThroughTheActivityAndTheirPurchaseReachesGame()
    {
        Shop shop = NewShop();
        shop.Checkout(shop.items["gem"]);
        shop.Checkout("gem");
        // Checkout by item, by name and by id each count as a Google purchase. The in-game "coin"
        // and the unknown id 99 should not reach the activity, which gives the count of 3.
        shop.Checkout(1);
        shop.Checkout("coin");
        shop.Checkout(99);
        Assert.Equal(3, Debug.history.FindAll(l => l.StartsWith(Activity + "PurchaseItem")).Count);
        Assert.True(Logged(Activity + "PurchaseItem(gem)"));
        shop.DetachListeners();

        Game game = Game.GetInstance();
        Frames(2);
        Assert.Null(game.PopEvent());
        // The fake device reports a purchase as "name|id"; after one frame Game should hold a
        // single IAB_PURCHASED event with the two parts as parameters.
        AndroidJavaObject.purchasedItem = "gem|1";
        Frames(1);
        GameEvent e = game.PopEvent();
        Assert.Equal("IAB_PURCHASED", e.eventId);
        Assert.Equal(new object[] { "gem", "1" }, e.eventParam);
        Frames(1);
        Assert.Null(game.PopEvent());
    }

    [Fact]
    public void FlurrySessionsFollowPausesAndQuit()
    {
        NetworkManager.GetInstance();
        Frames(1);
        Assert.True(Logged("FlurryAndroid.onStartSession(flurry-key)"));
        // No Pause(false) is sent, yet the next frame is expected to start a second session.
        Player.Pause(true);
        Assert.True(Logged("FlurryAndroid.onEndSession()"));
        Frames(1);
        Assert.Equal(2, Debug.history.FindAll(l => l == "FlurryAndroid.onStartSession(flurry-key)").Count);
        Player.Quit();
        // ENDGAME must be logged before the last onEndSession, so quitting logs the event first
        // and then closes the session.
        Assert.True(Debug.history.IndexOf("FlurryAndroid.logEvent(ENDGAME)") >= 0);
        Assert.True(Debug.history.IndexOf("FlurryAndroid.logEvent(ENDGAME)") < Debug.history.LastIndexOf("FlurryAndroid.onEndSession()"));
    }

    [Fact]
    public void FacebookPublishesOnlyOnceInitialized()
    {
        // Publishing before Initialize throws with this message prefix. After Initialize, an empty
        // argument is still passed on as an empty slot.
        Exception e = Assert.Throws<Exception>(() => Facebook.GetInstance().PublishToWall("l", "t", "s", "d", "i"));
        Assert.StartsWith("Facebook Not Initialized.", e.Message);
        Facebook.GetInstance().Initialize();
        Assert.True(Logged(Activity + "initFacebook(facebook-key)"));
        Facebook.GetInstance().PublishToWall("link", "title", "", "desc", "img");
        Assert.True(Logged(Activity + "PublishToFacebook(link, title, , desc, img)"));
    }

    [Fact]
    public void GameHallRequestsReachTheActivity()
    {
        GameHall hall = GameHall.GetInstance();
        GameHall.setDebugLevel(GameHall.DEBUG);
        GameHall.setGameId(7);
        hall.submitAchievement("a1", new string[] { "x", "y" });
        hall.submitScore("100", new string[] { "t" });
        hall.showHall();
        hall.showHall(GameHall.GAMEHALL_PAGE_PROFILE);
        hall.setUser("u", "p");
        string[] expected = {
            "setDebugLevel, [2]", "setGameId, [7]", "submitAchievement, [a1, x, y]", "submitScore, [100, t]",
            "showHall, []", "showHall, [0]", "setUser, [u, p]" };
        foreach (string call in expected) Assert.True(Logged(Activity + "requestGameHallMethod(" + call + ")"), call);
    }

    [Fact]
    public void PushIsRequestedWithTheDeviceAndLanguage()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The culture is changed only around requestPush, so the language is expected to be taken
        // during that call and written as zh_CN, with an underscore.
        CultureInfo.CurrentCulture = new CultureInfo("zh-CN");
        try { Notification.GetInstance().requestPush("42"); }
        finally { CultureInfo.CurrentCulture = culture; }
        Notification.GetInstance().setDebugLevel(1);
        const string push = "com.teldetra.tools.notifications.PushNotification.";
        Assert.True(Logged(push + "requestPush(" + SystemInfo.deviceUniqueIdentifier + ", 42, zh_CN)"));
        Assert.True(Logged(push + "setDebugLevel(1)"));
    }
}

/// <summary>
/// Sets no device platform, unlike AndroidTests, so the same calls run as in the editor.
/// </summary>
public class EditorTests : World
{
    [Fact]
    public void InTheEditorNothingReachesTheDevice()
    {
        NetworkManager.GetInstance();
        Game.GetInstance();
        Player.Frame(1f / 30);
        Notification.GetInstance().requestPush("42");
        Shop shop = new Shop(new Dictionary<string, ShopItem>());
        shop.Checkout(new ShopItem { name = "gem", checkoutSource = ShopItem.CHECKOUTSRC_GOOGLE });
        Player.Quit();
        // In the editor requestPush is expected to log only this marker line, with no call to a
        // "com." class.
        Assert.True(Logged("requestPush Called"));
        Assert.DoesNotContain(Debug.history, l => l.StartsWith("com.") || l.StartsWith("FlurryAndroid") || l.StartsWith("TapjoyAndroid.init"));
    }
}
