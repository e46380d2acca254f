/*
 * Exercises NetworkManager's singleton against a local MenueWebServer: each test starts the server
 * when it needs one, logs in, then steps frames through Run until a status, room, leaderboard,
 * shop or event result shows that the request cycle finished. GetStatus(false) gives one digit per
 * message type, with the login's first: 2 once logged in, 1 while in progress, 0 once given up.
 * GetStatus(true) gives one "Name\t:\tSTATE" line per type. Dispose stops the server after each
 * test, and World's constructor resets the engine between tests.
 */
using System;
using UnityEngine;
using Xunit;

public class NetworkTests : World, IDisposable
{
    /// <summary>
    /// Null until StartServer runs; some tests start it late or never, and Dispose then skips it.
    /// </summary>
    MenueWebServer m_server;
    readonly NetworkManager m_net;

    public NetworkTests() { m_net = NetworkManager.GetInstance(); }
    /// <summary>
    /// This is the key under which this device appears in a room's players, and the name an event's
    /// owner carries.
    /// </summary>
    static string Device { get { return SystemInfo.deviceUniqueIdentifier; } }

    public void Dispose() { if (m_server != null) m_server.Dispose(); }

    /// <summary>
    /// Starting it after Login is allowed: ARequestIsSentAgainUntilTheServerAnswers relies on a
    /// retried request reaching it.
    /// </summary>
    void StartServer() { m_server = new MenueWebServer(MenueWebServer.DefaultPort); }

    void LogIn()
    {
        // Starts the server only if the test hasn't, so tests that check the logged-out state
        // first can call this afterwards.
        if (m_server == null) StartServer();
        m_net.Login("alice");
        // The short status's first digit belongs to the login; 2 means the login was answered.
        Run(() => m_net.GetStatus(false)[0] == '2');
    }

    [Fact]
    public void LoginGivesTheServersIdAndLogoutForgetsIt()
    {
        StartServer();
        Assert.Equal(-1, m_net.gameId);
        // Four one-second frames, two request cycles, must pass without any GetLeaderboards
        // request while logged out.
        Action noLeaderboards = () => {
            for (int i = 0; i < 4; i++) { Player.Frame(1f); Assert.Contains("GetLeaderboards\t:\tNONE", m_net.GetStatus(true)); }
        };
        noLeaderboards();
        LogIn();
        // The id 1 comes from the server's login answer and replaces the -1 of a logged-out
        // manager.
        Assert.Equal(1, m_net.gameId);
        Run(() => m_net.leaderboardString != null);
        m_net.Logout();
        // Logout shows in two ways: gameId returns to -1 and the leaderboard request status
        // returns to NONE.
        Run(() => m_net.gameId == -1 && m_net.GetStatus(true).Contains("GetLeaderboards\t:\tNONE"));
        noLeaderboards();
    }

    [Fact]
    public void RoomsAreCreatedChangedLeftListedAndJoined()
    {
        LogIn();
        m_net.CreateRoom();
        // Creating a room makes the logged-in name its host and puts this device among its
        // players.
        Run(() => m_net.currentRoom != null && m_net.currentRoom.host == "alice" && m_net.players.ContainsKey(Device));
        int id = m_net.currentRoom.id;
        m_net.SetRoomState(2);
        m_net.SetPlayerState(1);
        Run(() => m_net.currentRoom.state == 2 && m_net.players[Device].state == 1);

        m_net.LeaveRoom();
        Run(() => m_net.currentRoom == null);
        // The room outlives the leave: the room list fetched afterwards still shows it with alice
        // as host, so its id can be joined.
        Run(() => m_net.rooms != null && Array.Exists(m_net.rooms, r => r.id == id && r.host == "alice"));
        m_net.JoinRoom(id);
        Run(() => m_net.currentRoom != null && m_net.currentRoom.id == id);
    }

    [Fact]
    public void AMessageToAllComesBackAsAnEventOfThisDevice()
    {
        LogIn();
        m_net.CreateRoom();
        Run(() => m_net.players.ContainsKey(Device));
        // Checked at once, a message to a name that isn't in the room leaves GameSpecific at NONE.
        m_net.SendNetMessage("somebody-else", new string[] { "move", "1,1" });
        Assert.Contains("GameSpecific\t:\tNONE", m_net.GetStatus(true));

        m_net.SendNetMessage("all", new string[] { "move", "3,4" });
        NetworkEvent e = null;
        // The ?? keeps the first event once it has been read, because RunUntil evaluates the
        // condition once more for its assert, and a second GetEvent call would pop another event
        // or null.
        Run(() => (e = e ?? m_net.GetEvent()) != null);
        Assert.Equal("move", e.eventId);
        // This device is the room's only player, so the broadcast returns as an event owned by it.
        Assert.Equal(Device, e.owner.name);
        Assert.Equal("3,4", e.eventParams);
        Assert.Contains("GameSpecific\t:\tOK", m_net.GetStatus(true));
    }

    static bool GameGot(string p_eventId, string p_param)
    {
        // Pops Game's events until one matches, discarding the ones before it; returns false once
        // the queue is empty.
        for (GameEvent e = Game.GetInstance().PopEvent(); e != null; e = Game.GetInstance().PopEvent())
            if (e.eventId == p_eventId && (string)e.eventParam[0] == p_param) return true;
        return false;
    }

    [Fact]
    public void LeaderboardsComeBackInTheOrderRangeAndTagAsked()
    {
        LogIn();
        m_net.AddToLeaderboard("alice", "120");
        // A leaderboard string is a count followed by name|score pairs; the update also raises a
        // Game event carrying the same string.
        Run(() => m_net.leaderboardString == "1|alice|120");
        Assert.True(GameGot(NetworkManager.EVENT_RECEIVED_GLOBAL, "1|alice|120"));
        m_net.AddToLeaderboard("bob", "80", 7);
        m_net.AddToLeaderboard("carol", "100");

        // These settings are static and are read by the repeating request, so the next answer
        // already follows them: ascending order with end 1 yields only the lowest score, bob's 80.
        NetworkManager.leaderboardsSortOrder = NetworkManager.ASCENDING;
        NetworkManager.leaderboardsEnd = 1;
        Run(() => m_net.leaderboardString == "1|bob|80");
        // Start 1 skips one of the three scores; the answer holds carol then bob and leaves out
        // alice.
        NetworkManager.weeklyLeaderboardsStart = 1;
        m_net.RequestWeeklyLeaderboards();
        Run(() => m_net.weeklyLeaderboardString == "2|carol|100|bob|80");
        Assert.True(GameGot(NetworkManager.EVENT_RECEIVED_WEEKLY, "2|carol|100|bob|80"));
        // Only bob's score was added with tag 7.
        m_net.RequestTaggedLeaderboards(7);
        Run(() => m_net.taggedLeaderboardString == "1|bob|80");
        Assert.True(GameGot(NetworkManager.EVENT_RECEIVED_TAGGED, "1|bob|80"));
    }

    [Fact]
    public void TheShopHoldsTheServersItemsOnceLoggedIn()
    {
        StartServer();
        // No shop exists before login, even with the server up.
        Assert.Null(m_net.GetShop());
        LogIn();
        Run(() => m_net.GetShop() != null);
        ShopItem gem = m_net.GetShop().items["gem"];
        Assert.Equal(3, m_net.GetShop().items.Count);
        Assert.Equal(1, gem.id);
        Assert.Equal(0.99f, gem.price);
        Assert.True(m_net.GetShop().items["no_ads"].isOwned);
    }

    [Fact]
    public void UploadedPrefsReachTheServer()
    {
        StartServer();
        // A null file name or null content sends nothing, so UploadGamePrefs stays at NONE.
        m_net.UploadPrefs(null, "x");
        m_net.UploadPrefs("prefs.txt", null);
        Assert.Contains("UploadGamePrefs\t:\tNONE", m_net.GetStatus(true));
        m_net.UploadPrefs("prefs.txt", "volume=3\nlevel=2");
        Run(() => m_net.GetStatus(true).Contains("UploadGamePrefs\t:\tOK"));
        Assert.Equal("volume=3\nlevel=2", m_server.files["prefs.txt"]);
    }

    [Fact]
    public void StatusGivesALineOrADigitForEachMessageType()
    {
        StartServer();
        m_net.Login("alice");
        string status = m_net.GetStatus(true);
        Assert.StartsWith("Login\t:\tIN_PROGRESS", status);
        Assert.Contains("JoinRoom\t:\tNONE", status);
        // Every line of GetStatus(true) ends in a newline, so splitting yields one empty piece
        // beyond the message-type count.
        Assert.Equal(Enum.GetValues(typeof(NetworkInterface.MessageTypes)).Length, status.Split('\n').Length - 1);
        // Right after Login, only the first digit is 1, and every other digit lies in 0..2.
        Assert.Matches("^1[0-2]+$", m_net.GetStatus(false));
        Run(() => m_net.GetStatus(true).StartsWith("Login\t:\tOK"));
    }

    [Fact]
    public void KeepAliveHoldsTheLoginUntilTheServerStopsAnswering()
    {
        LogIn();
        // Twenty one-second frames span ten request cycles, and the login must still hold after
        // them.
        for (int i = 0; i < 20; i++) { Player.Frame(1f); System.Threading.Thread.Sleep(40); }   // ten cycles
        Assert.Equal('2', m_net.GetStatus(false)[0]);
        m_server.Dispose();
        // Once the server is gone, the keep-alive drops the login to 0.
        Run(() => m_net.GetStatus(false)[0] == '0');
    }

    [Fact]
    public void ARequestIsSentAgainUntilTheServerAnswers()
    {
        m_net.Login("alice");
        // Five one-second frames of failing requests pass before the server exists; a later retry
        // must still get through.
        for (int i = 0; i < 5; i++) Player.Frame(1f);
        StartServer();
        Run(() => m_net.GetStatus(false)[0] == '2');
    }

    [Fact]
    public void ARequestThatKeepsFailingIsGivenUpAndReported()
    {
        // No server is started in this test, so the login can only fail.
        m_net.Login("alice");
        // Well before the keep-alive timeout, which comes after about 150 of these frames.
        RunUntil(() => m_net.GetStatus(false)[0] == '0', 100, 1f / 30, 20);
    }
}
