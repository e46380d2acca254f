/*
 * Runs a polling client for a game server as one persistent Unity component. It sends login, room,
 * event, shop, leaderboard and upload requests through the device network interface, and tracks
 * each request type in a status table as none, in progress or OK. Every connected frame, Update
 * drains the interface's reply queue and routes each reply to an On* handler. Those handlers
 * update rooms, players, shop items or leaderboard strings and reset the matching status. About
 * every two seconds Update also re-sends the periodic requests whose status allows it, and wipes
 * request and player state if keep-alive replies stop arriving. GetInstance must be used to create
 * the object, so that Awake loads the keys before the plugin children read them.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/**
 * @brief Acts as an interface between Android/iOS NetworkInterface plugins
 * and Game logic. Maintains global simplified state, hiding the local and
 * global states of networked device.
 *
 * Network events may be queued and retrieved periodically via GetEvent(),
 * which returns null once the queue is empty.
 */
public class NetworkManager : MonoBehaviour {
    public const string URL_SERVER = "http://203.0.113.10/"; // For Web Server
    /// <summary>
    /// Event names passed to Game.AddEvent, together with the raw reply string, when a non-empty
    /// global, weekly or tagged leaderboard reply arrives.
    /// </summary>
    public const string EVENT_RECEIVED_GLOBAL = "leaderboards_global_received";
    public const string EVENT_RECEIVED_WEEKLY = "leaderboards_weekly_received";
    public const string EVENT_RECEIVED_TAGGED = "leaderboards_tagged_received";

    /// <summary>
    /// Values stored per request type in m_status. NONE lets the next auto-request pass send the
    /// request again. IN_PROGRESS blocks it until a reply or a failure arrives. OK marks a
    /// completed reply. GetShop compares against OK with "&lt;", so the ordering 0 &lt; 1 &lt; 2
    /// matters.
    /// </summary>
    public const byte STATUS_NONE = 0;
    public const byte STATUS_INPROGRESS = 1;
    public const byte STATUS_OK = 2;
    /// <summary>
    /// Sort orders sent as the first parameter of leaderboard queries; Awake defaults both boards
    /// to DESCENDING, and tagged queries always send ASCENDING.
    /// </summary>
    public const string ASCENDING = "ASC";
    public const string DESCENDING = "DESC";

    /// Public game id; used for game specific files which need
    /// to be accessible to all
    private const int m_publicGameId = 12345;
    /// Singleton instance
    private static NetworkManager m_inst;

    /// Ad Manager reference
    private AdManager m_adManager;
    /// <summary>
    /// Latch that lets the auto requests fire once per even-second window of the countdown instead
    /// of every frame of that window.
    /// </summary>
    private bool m_autoRequestsExecuted = false;

    /// <summary>
    /// Counts auto-request passes since the last login or keep-alive reply; once it exceeds 2 at
    /// the start of a pass, all request state is reinitialized.
    /// </summary>
    private byte m_timeoutTrigger = 0;

    /// Server assigned game instance id
    private int m_gid = -1;
    /// Server assigned room instance id
    private int m_roomId;
    /// <summary>
    /// Last tag passed to RequestTaggedLeaderboards. It is reused when the auto pass or an empty
    /// reply re-requests tagged leaderboards, and stays 0 until a request is sent with a tag.
    /// </summary>
    private int m_tag;
    /// Last event time-stamp
    private DateTime m_lastEventDate;
    /// <summary>
    /// Rooms keyed by room id as a decimal string, built from GetRooms and GetRoomStatus replies;
    /// null until the first of those replies arrives.
    /// </summary>
    private Dictionary<string, RoomInternal> m_rooms;
    /// <summary>
    /// Status of each request type. Awake and ReinitializeRequests seed every enum value with NONE,
    /// so lookups by message type always find a key.
    /// </summary>
    private Dictionary<NetworkInterface.MessageTypes, byte> m_status;
    /// <summary>
    /// Room events waiting for GetEvent, capped at the 10 newest by OnGetEvents.
    /// </summary>
    private Queue<NetworkEvent> m_networkEvents;
    /// <summary>
    /// Player components keyed by device id, each on its own child GameObject. Entries are created
    /// on demand by room status and event replies, and destroyed on join, leave and
    /// reinitialization.
    /// </summary>
    private Dictionary<string, NetworkConnection> m_players;
    /// <summary>
    /// Shop items from the last non-empty shop reply, keyed by item name.
    /// </summary>
    private Dictionary<string,ShopItem> m_items;
    private Shop m_shop;
    /// <summary>
    /// Same object as m_adManager, fetched in Start so that OnApplicationQuit can detach its
    /// listeners.
    /// </summary>
    private AdManager m_ads;
    /// <summary>
    /// Raw leaderboard reply strings, kept unparsed and exposed through the leaderboard string
    /// properties.
    /// </summary>
    private string m_leaderboardEntries;
    private string m_weeklyLeaderboardEntries;
    private string m_taggedLeaderboardEntries;
    /// <summary>
    /// User name sent with Login and reused by Logout; cleared when a logout reply arrives.
    /// </summary>
    private string m_defaultUser;
    /// <summary>
    /// Countdown in seconds, refilled to 60 whenever it drops to about zero; the parity of its
    /// integer part gates the auto requests in Update.
    /// </summary>
    private float m_elapsedTime = 0f;

    /// <summary>
    /// Filled by ReadKey from the keys resource during Awake; each property stays null if its key
    /// element is absent.
    /// </summary>
    public static string s_flurryKey { get; private set; }
    public static string s_crittercismKey { get; private set; }
    public static string s_tapjoyAppId { get; private set; }
    public static string s_tapjoySecretKey { get; private set; }
    public static string s_googleCheckoutKey { get; private set; }
    public static string s_fbKey { get; private set; }
    public static string s_serverUrl { get; private set; }

    /// Leaderboards order as either ascending or descending;
    /// Must be set in Game via SetLeaderboardSortOrder(). Leave blank for
    /// no change to current leaderboard order
    public static string leaderboardsSortOrder { get; set; }
    /// Leaderboards start rank as integer;
    /// Must be set in Game via SetLeaderboardRanges().
    public static int leaderboardsStart { get; set; }
    /// Leaderboards end rank as integer;
    /// Must be set in Game via SetLeaderboardRanges()
    public static int leaderboardsEnd { get; set; }

    /// Weekly Leaderboards order as either ascending or descending
    /// Must be set in Game via SetWeeklyLeaderboardSortOrder().
    /// Leave blank for no change to current weekly leaderboard order
    public static string weeklyLeaderboardsSortOrder { get; set; }
    /// Weekly Leaderboards start rank as integer;
    /// Must be set in Game via SetWeeklyLeaderboardRanges()
    public static int weeklyLeaderboardsStart { get; set; }
    /// Weekly Leaderboards end rank as integer;
    /// Must be set in Game via SetWeeklyLeaderboardRanges()
    public static int weeklyLeaderboardsEnd { get; set; }

    /// @brief Returns singleton instance to this class.
    ///
    /// Creates instance if one does not exist
    /// @return Network manager instance
    public static NetworkManager GetInstance() {
        if( m_inst == null ) {
            GameObject gob = new GameObject( "Network Manager" );
            // AddComponent runs Awake immediately, which assigns m_inst and calls LoadKeys. This
            // has to happen before the key is copied into the third plugin child below, or that
            // child would get null.
            gob.AddComponent<NetworkManager>();

            GameObject plugin1 =
                    new GameObject( "EtceteraAndroidManager",
                    typeof( EtceteraAndroidManager ) );
            plugin1.transform.parent = gob.transform;

            GameObject plugin2 =
                    new GameObject( "TapjoyAndroidManager",
                    typeof( TapjoyAndroidManager ) );
            plugin2.transform.parent = gob.transform;

            GameObject plugin3 =
                    new GameObject( "FlurryAndroidManager",
                    typeof( FlurryAndroidManager ) );
            plugin3.GetComponent<FlurryAndroidManager>().apiKey = s_flurryKey;
            plugin3.transform.parent = gob.transform;

            // The manager hangs under a shared _Game root, created if the scene has none. Marking
            // that root with DontDestroyOnLoad keeps the manager and its plugin children alive
            // across scene loads.
            GameObject game = GameObject.Find( "_Game" );
            if( game == null ) {
                game = new GameObject( "_Game" );
            }
            gob.transform.parent = game.transform;
            GameObject.DontDestroyOnLoad( game );
            
        }
        // Later calls return the existing instance without creating more objects.
        return m_inst;
    }

    /// <summary>
    /// Reads the keys XML text asset from Resources and passes every top-level node to ReadKey. The
    /// first character of the text is consumed before the XML reader is created. If the asset is
    /// missing, Resources.Load returns null and reading its text throws.
    /// </summary>
    private static void LoadKeys() {
        TextAsset asset = (TextAsset) Resources.Load( "Common/Plugins/keys" );
        StringReader str = new StringReader( asset.text );
        str.Read();
        XmlReader reader = XmlReader.Create( str );
        XmlDocument doc = new XmlDocument();
        doc.Load( reader );

        foreach( XmlNode node in doc.ChildNodes ) {
            ReadKey( node );
        }
    }

    /// <summary>
    /// Visits the whole XML tree depth first. Any element named key has its name attribute matched
    /// against the known key names, and its value attribute is stored in the matching static
    /// property. Unknown names are ignored, and a later duplicate overwrites an earlier one. A key
    /// element lacking either attribute throws on the null attribute.
    /// </summary>
    private static void ReadKey( XmlNode p_node ) {
        if( p_node.Name.Equals( "key" ) ) {
            switch( p_node.Attributes["name"].Value ) {
            case "CrittercismKey":
                s_crittercismKey = p_node.Attributes["value"].Value;
                break;
            case "FlurryKey":
                s_flurryKey = p_node.Attributes["value"].Value;
                break;
            case "TapjoyAppId":
                s_tapjoyAppId = p_node.Attributes["value"].Value;
                break;
            case "TapjoySecretKey":
                s_tapjoySecretKey = p_node.Attributes["value"].Value;
                break;
            case "GoogleCheckoutKey":
                s_googleCheckoutKey = p_node.Attributes["value"].Value;
                break;
            case "FacebookKey":
                s_fbKey = p_node.Attributes["value"].Value;
                break;
            case "ServerUrl":
                s_serverUrl = p_node.Attributes["value"].Value;
                break;
            }
        }

        if( p_node.HasChildNodes ) {
            foreach( XmlNode node in p_node.ChildNodes ) {
                ReadKey( node );
            }
        }
    }

    /// <summary>
    /// Each remote player gets a child GameObject named after its device id, holding a
    /// NetworkConnection; destroying that GameObject is how player entries are removed elsewhere.
    /// </summary>
    private NetworkConnection CreatePlayerInstance( string p_deviceId ) {
        GameObject container = new GameObject( p_deviceId );
        container.transform.parent = this.transform;
        return container.AddComponent<NetworkConnection>();
    }

    /**
     * @internal
     */
    private void OnLogin( string[] p_param ) {
        // Field 0 of the reply is the server-assigned game id, which unlocks every request gated
        // on m_gid > -1. Resetting the event date to DateTime(0) makes the next GetEvents poll ask
        // for all events. Clearing the timeout counter prevents an immediate reinitialization.
        m_status[NetworkInterface.MessageTypes.Login] = STATUS_OK;
        m_lastEventDate = new DateTime(0);
        m_gid = int.Parse( p_param[0] );
        m_timeoutTrigger = 0;
    }

    /// <summary>
    /// Marks the client logged out, so auto passes stop after the leaderboard checks, and moves the
    /// event cutoff to now. With m_gid back at -1, the leaderboard request methods send nothing.
    /// </summary>
    private void OnLogout() {
        m_status[NetworkInterface.MessageTypes.Login] = STATUS_NONE;
        m_lastEventDate = DateTime.Now;
        m_gid = -1; // reset gid
        m_defaultUser = ""; // reset default user
    }

    /**
     * @internal
     */
    private void OnKeepAlive( string[] p_param ) {
        // A keep-alive reply clears the timeout counter and returns KeepAlive to NONE, so the next
        // pass sends another one. It also requests both leaderboards at once, bypassing the status
        // checks of the auto pass.
        m_status[NetworkInterface.MessageTypes.KeepAlive] = STATUS_NONE;
        m_timeoutTrigger = 0;
        this.RequestLeaderboards();
        this.RequestWeeklyLeaderboards();
    }

    /**
     * @internal
     */
    private void OnGetRooms( string[] p_param ) {
        // The reply is a flat list of 4-field room records: id, host, a third field not read here,
        // and state. Fewer than 4 fields leaves the room list untouched. A trailing partial record
        // is dropped, so 9 fields give 2 rooms.
        m_status[NetworkInterface.MessageTypes.GetRooms] = STATUS_NONE;
        if( p_param.Length < 4 ) {
            return;
        }
        if( m_rooms == null ) {
            m_rooms = new Dictionary<string, RoomInternal>();
        }
        Dictionary<string,RoomInternal> receivedRooms =
                new Dictionary<string, RoomInternal>();
        // Create new rooms if necessary
        for( int i = 0; i < p_param.Length; i += 4 ) {
            if( i + 4 > p_param.Length ) {
                break;
            }
            RoomInternal room = new RoomInternal();
            room.setId( int.Parse( p_param[i] ) );
            room.setHost( p_param[i + 1] );
            room.setState( int.Parse( p_param[i + 3] ) );
            room.setPlayers( new string[]{ "" } );
            receivedRooms[p_param[i]] = room;
            // Each received room replaces any stored object with the same id, so the filtering
            // pass below keeps exactly the rooms in this reply.
            m_rooms[p_param[i]] = room;
        }
        // Remove defunct rooms
        Dictionary<string, RoomInternal> newRooms =
                new Dictionary<string, RoomInternal>();
        // Builds a new dictionary holding only ids present in this reply. Because every received
        // room was just stored under its id, the result holds the freshly created objects, and
        // Room references returned earlier are no longer updated. Each room's players are reset to
        // a single empty name.
        foreach( RoomInternal rm in this.m_rooms.Values ) {
            if( receivedRooms.ContainsKey( rm.id.ToString() ) ) {
                rm.setHost( receivedRooms[rm.id.ToString()].host );
                rm.setState( receivedRooms[rm.id.ToString()].state );
                rm.setPlayers( receivedRooms[rm.id.ToString()].players );
                newRooms.Add( rm.id.ToString(), rm );
            }
        }
        this.m_rooms = newRooms;
    }

    private void OnGetRoomStatus( string[] p_param ) {
        // Reply layout: field 0 is not read, field 1 is the room state and field 2 the host. Then
        // come 4-field player records from index 3: name, an unread field, player state and device
        // id. For 11 fields, the records start at 3 and 7.
        m_status[NetworkInterface.MessageTypes.GetRoomStatus] = STATUS_NONE;
        if( m_rooms == null ) {
            m_rooms = new Dictionary<string, RoomInternal>();
        }

        // A room id that GetRooms has not listed, such as one just created or rejoined, gets a
        // placeholder entry so that the state and host below have somewhere to go.
        if( !m_rooms.ContainsKey( this.m_roomId.ToString() ) ) {
            // Initialize room, patched a bug that occurs when rejoining a room
            m_rooms[m_roomId.ToString()] = new RoomInternal();
            m_rooms[m_roomId.ToString()].setId( this.m_roomId );
            m_rooms[m_roomId.ToString()].
                    setPlayers( new string[]{ "" } );
        }

        RoomInternal room = m_rooms[m_roomId.ToString()];
        room.setState( int.Parse( p_param[1] ) );
        room.setHost( p_param[2] );

        for( int i = 3; i < p_param.Length; i += 4 ) {
            // Records with an empty name are skipped, which also absorbs an empty trailing field
            // left by the split.
            if( p_param[i] == "" ) {
                continue;
            }

            // Players are keyed by device id. Unknown ids get a new child object, and known ones
            // are updated in place, so the dictionary returned by the players property stays the
            // same object.
            if( !m_players.ContainsKey( p_param[i + 3] ) ) {
                this.m_players[p_param[i + 3]] = this.CreatePlayerInstance( p_param[i + 3] );
            }
            this.m_players[p_param[i + 3]].state = int.Parse( p_param[i + 2] );
            this.m_players[p_param[i + 3]].userName = p_param[i];
        }
    }

    private void OnCreateRoom( string[] p_param ) {
        // Stores the new room id. The next auto pass then switches from GetRooms polling to
        // GetRoomStatus and GetEvents for this room; the player list is left as it is.
        m_status[NetworkInterface.MessageTypes.CreateRoom] = STATUS_OK;
        this.m_roomId = int.Parse( p_param[0] );
    }

    /**
     * @internal
     */
    private void OnJoinRoom( string[] p_param ) {
        // Joining destroys every player object from the previous room, so that the first
        // GetRoomStatus reply rebuilds the list for this one.
        m_status[NetworkInterface.MessageTypes.JoinRoom] = STATUS_OK;
        this.m_roomId = int.Parse( p_param[0] );
        foreach( NetworkConnection nc in m_players.Values ) {
            GameObject.Destroy( nc.gameObject );
        }
        m_players.Clear();
    }

    /**
     * @internal
     */
    private void OnLeaveRoom( string[] p_param ) {
        // Clears the create, join and leave statuses and sets the room id to -1, which sends the
        // auto pass back to GetRooms polling. All player objects are destroyed and the dictionary
        // is emptied.
        this.m_status[NetworkInterface.MessageTypes.LeaveRoom] = STATUS_NONE;
        this.m_status[NetworkInterface.MessageTypes.CreateRoom] = STATUS_NONE;
        this.m_status[NetworkInterface.MessageTypes.JoinRoom] = STATUS_NONE;
        m_roomId = -1;
        foreach( NetworkConnection nc in m_players.Values ) {
            GameObject.Destroy( nc.gameObject );
        }
        m_players.Clear();
    }

    /**
     * @internal
     */
    private void OnGetEvents( string[] p_param ) {
        // The reply is a list of 4-field event records: event id, owner device id, event
        // parameters and a timestamp parsed by DateTime.Parse. The newest timestamp is kept as
        // m_lastEventDate, which becomes the cutoff of the next GetEvents request. Fewer than 4
        // fields queue nothing, and a partial trailing record is dropped.
        this.m_status[NetworkInterface.MessageTypes.GetEvents] = STATUS_NONE;
        if( p_param.Length < 4 ) {
            return;
        }
        for( int i = 0; i < p_param.Length; i += 4 ) {
            if( i + 4 > p_param.Length ) {
                break;
            }
            DateTime time = DateTime.Parse( p_param[i + 3] );
            if( time > m_lastEventDate ) {
                m_lastEventDate = time;
            }
            // An event from a device not yet seen creates its player object, so the owner assigned
            // below always refers to an entry in m_players.
            if( !m_players.ContainsKey( p_param[i + 1] ) ) {
                this.m_players[p_param[i + 1]] = this.CreatePlayerInstance( p_param[i + 1] );
            }
            NetworkEvent networkEvent = new NetworkEvent();
            networkEvent.eventId = p_param[i];
            networkEvent.owner = m_players[p_param[i + 1]];
            networkEvent.eventDate = time;
            networkEvent.eventParams = p_param[i + 2];
            this.m_networkEvents.Enqueue( networkEvent );
            // Only the 10 newest events are kept. With 10 queued and 3 new ones arriving, the 3
            // oldest are discarded whether or not GetEvent has read them.
            if( this.m_networkEvents.Count > 10 ) { // limit to 10 events
                this.m_networkEvents.Dequeue();
            }
        }
    }

    private void OnGameSpecific( string[] p_param ) {
        // Marks a game-specific message as answered; the reply content is not passed on.
        this.m_status[NetworkInterface.MessageTypes.GameSpecific] = STATUS_OK;
    }

    private void OnReceiveShopItems( string[] p_param ) {
        // The reply is a list of 5-field item records: id, name, description, price, and an owned
        // flag that counts only when it is exactly "1". With fewer than 5 fields the method
        // returns before the items or the status change. Parsing stops at the first empty id.
        // Items are keyed by name, so a repeated name makes Dictionary.Add throw.
        if( p_param.Length < 5 ) {
            return;
        }
        m_items = new Dictionary<string, ShopItem>();
        for( int i = 0; i < p_param.Length; i += 5 ) {
            if( p_param[i] == "" ) {
                break;
            }
            ShopItem item = new ShopItem();
            item.id = int.Parse( p_param[i] );
            item.name = p_param[i+1];
            item.description = p_param[i+2];
            item.price = float.Parse( p_param[i+3] );
            item.isOwned = ( p_param[i+4] == "1" );
            m_items.Add( item.name, item );
        }
        // A fresh Shop wraps the new item table, and the status becomes OK, which GetShop requires
        // before returning it.
        m_shop = new Shop( m_items );
        this.m_status[NetworkInterface.MessageTypes.GetShopItems] = STATUS_OK;
    }

    /// <summary>
    /// A non-empty reply is stored and forwarded to the game as EVENT_RECEIVED_GLOBAL with the raw
    /// string. Its status goes back to NONE, so the next auto pass polls again. An empty reply
    /// re-sends the request right away.
    /// </summary>
    private void OnReceiveLeaderboards( string p_param ) {
        if( p_param != null && p_param != "" ) {
            m_leaderboardEntries = p_param;
            Game.GetInstance().AddEvent( EVENT_RECEIVED_GLOBAL,
                    p_param );
            this.m_status[NetworkInterface.MessageTypes.GetLeaderboards] = NetworkManager.STATUS_NONE;
        }
        else {
            this.RequestLeaderboards();
        }
    }

    /// <summary>
    /// Weekly counterpart of OnReceiveLeaderboards, with the same store, forward and re-poll flow.
    /// </summary>
    private void OnReceiveWeeklyLeaderboards( string p_param ) {
        if( p_param != null && p_param != "" ) {
            m_weeklyLeaderboardEntries = p_param;
            Game.GetInstance().AddEvent( EVENT_RECEIVED_WEEKLY,
                    p_param );
            this.m_status[NetworkInterface.MessageTypes.GetLeaderboardsWeekly] =
                    NetworkManager.STATUS_NONE;
        }
        else {
            this.RequestWeeklyLeaderboards();
        }
    }

    /// <summary>
    /// Tagged counterpart; an empty reply re-requests using the last stored tag.
    /// </summary>
    private void OnRecieveTaggedLeaderboards( string p_param ) {
        if( p_param != null && p_param != "" ) {
            m_taggedLeaderboardEntries = p_param;
            Game.GetInstance().AddEvent(
                    EVENT_RECEIVED_TAGGED, p_param );
            this.m_status[NetworkInterface.MessageTypes.GetLeaderboardsTagged] =
                    NetworkManager.STATUS_NONE;
        }
        else {
            this.RequestTaggedLeaderboards( this.m_tag );
        }
    }

    /// <summary>
    /// After a score is added, a fresh global leaderboard request is sent with no sort or range
    /// parameters. Its status is marked in progress, so the auto pass does not send a duplicate.
    /// </summary>
    private void OnAddToLeaderboard( string[] p_param ) {
        this.m_status[NetworkInterface.MessageTypes.AddLeaderboardEntry] =
                NetworkManager.STATUS_OK;
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.GetLeaderboards,
                this.m_gid, "sys", null );
        this.m_status[NetworkInterface.MessageTypes.GetLeaderboards] =
                NetworkManager.STATUS_INPROGRESS;
    }

    /**
     * @internal
     */
    public void RequestLeaderboards() {
        // Nothing is sent, and the status is left unchanged, before a game id exists. Parameters
        // are sort order, start rank and end rank from the static settings; with Awake's defaults
        // that is DESC, 0, 50.
        if( m_gid > -1 ) {
            string[] param = {
                leaderboardsSortOrder,
                leaderboardsStart.ToString(),
                leaderboardsEnd.ToString() };
            DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                    NetworkInterface.MessageTypes.GetLeaderboards,
                    this.m_gid, "sys", param );
            this.m_status[NetworkInterface.MessageTypes.GetLeaderboards] =
                    NetworkManager.STATUS_INPROGRESS;
        }
    }

    /// <summary>
    /// Same as RequestLeaderboards, using the weekly sort order and range.
    /// </summary>
    public void RequestWeeklyLeaderboards() {
        if( m_gid > -1 ) {
            string[] param = {
                weeklyLeaderboardsSortOrder,
                weeklyLeaderboardsStart.ToString(),
                weeklyLeaderboardsEnd.ToString() };
            DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                    NetworkInterface.MessageTypes.GetLeaderboardsWeekly,
                    this.m_gid, "sys", param );
            this.m_status[NetworkInterface.MessageTypes.GetLeaderboardsWeekly] =
                    NetworkManager.STATUS_INPROGRESS;
        }
    }

    /// <summary>
    /// Always requests ascending order, reuses the global start and end ranks, and appends the tag
    /// as a fourth parameter. The tag is remembered only when a request is actually sent.
    /// </summary>
    public void RequestTaggedLeaderboards( int p_tag ) {
        if( m_gid > -1 ) {
            string[] param = {
                NetworkManager.ASCENDING,
                leaderboardsStart.ToString(), leaderboardsEnd.ToString(),
                p_tag.ToString()
                };
            this.m_tag = p_tag;
            DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                    NetworkInterface.MessageTypes.GetLeaderboardsTagged,
                    this.m_gid, "sys", param );
            this.m_status[NetworkInterface.MessageTypes.GetLeaderboardsTagged] =
                    NetworkManager.STATUS_INPROGRESS;
        }
    }

    /**
     * @internal
     */
    private void OnUploadPrefs( string[] p_param ) {
        // Marks the prefs upload as answered; the reply fields are not read.
        this.m_status[NetworkInterface.MessageTypes.UploadGamePrefs] = STATUS_OK;
    }

    /**
     * @internal
     */
    private void OnDownloadPrefs( string[] p_param ) {


    }

    /**
     * @internal
     */
    private void ReinitializeRequests() {
        // Recovery after keep-alive replies stop. It detaches and drops the shop, empties the
        // event queue, destroys all player objects and resets every request status to NONE,
        // including Login. m_gid, m_roomId and the room list are kept, so leaderboard polling
        // continues while the login-gated requests stop until a new login reply.
        m_timeoutTrigger = 0;
        if( m_shop != null ) {
            m_shop.DetachListeners();
        }
        m_shop = null;
        m_networkEvents.Clear();
        foreach( NetworkConnection nc in m_players.Values ) {
            GameObject.Destroy( nc.gameObject );
        }
        m_players.Clear();
        m_status.Clear();
        Array values = Enum.GetValues( typeof( NetworkInterface.MessageTypes ) );
        foreach( NetworkInterface.MessageTypes i in values ) {
            m_status[i] = NetworkManager.STATUS_NONE;
        }
    }

    /**
     * @internal
     */
    private void Awake() {
        // Runs during AddComponent in GetInstance. It seeds a NONE status for every request type,
        // sets both boards to descending ranks 0 to 50, and loads the plugin keys last.
        m_inst = this;
        m_roomId = -1;
        m_networkEvents = new Queue<NetworkEvent>();
        m_players = new Dictionary<string, NetworkConnection>();
        m_status = new Dictionary<NetworkInterface.MessageTypes, byte>();
        Array values = Enum.GetValues( typeof( NetworkInterface.MessageTypes ) );
        foreach( NetworkInterface.MessageTypes i in values ) {
            m_status[i] = NetworkManager.STATUS_NONE;
        }
        leaderboardsSortOrder = NetworkManager.DESCENDING;
        leaderboardsStart = 0;
        leaderboardsEnd = 50;
        weeklyLeaderboardsSortOrder = NetworkManager.DESCENDING;
        weeklyLeaderboardsStart = 0;
        weeklyLeaderboardsEnd = 50;

        LoadKeys();
    }
    
    /**
     * @internal
     */
    private void Start() {
        // Caches the ad manager for OnApplicationQuit. On Android it also initializes the plugin
        // with the app id and secret key that Awake loaded.
        m_ads = this.GetAdManager();
        if( Application.platform == RuntimePlatform.Android ) {
            TapjoyAndroid.init( s_tapjoyAppId, s_tapjoySecretKey, false );
        }
    }

    /**
     * @internal
     */
    private void Update() {
        // Nothing runs while the HTTP interface reports no server connection, including reading
        // queued replies.
        if( !NetworkHTTPInterface.isConnectedToServer ) {
            return;
        }
        // The countdown starts at 0, so the first connected frame truncates to 0, runs the auto
        // requests and refills to 60. From then on the integer part alternates: 59.x is odd and
        // clears the latch, and 58.x is even and fires again. Requests therefore go out about
        // every two seconds.
        m_elapsedTime -= Time.deltaTime;
        if( (int) m_elapsedTime % 2 == 0 ) {
            if( !m_autoRequestsExecuted ) {
                DoGlobalAutoRequests();
                DoRoomAutoRequests();
                // Checked before the increment. From 0, passes one to three raise the counter to
                // 3; the fourth pass without a login or keep-alive reply reinitializes, and the
                // counter then becomes 1.
                if( m_timeoutTrigger > 2 ) {
                    ReinitializeRequests();
                }
                m_timeoutTrigger++;
                m_autoRequestsExecuted = true;
            }
        }
        else {
            m_autoRequestsExecuted = false;
        }
        if( m_elapsedTime < 0.00001f ) {
            m_elapsedTime = 60f;
        }
        // Replies are drained every connected frame, independent of the two-second request
        // cadence.
        ProcessNetworkQueue();
    }

    /**
     * @internal
     */
    private void OnApplicationQuit() {
        // Detaches the shop and ad listeners when the application quits.
        if( m_shop != null ) {
            m_shop.DetachListeners();
        }
        if( m_ads != null ) {
            m_ads.DetachListeners();
        }
    }

    /// <summary>
    /// Leaderboards are polled before the login check, relying on the m_gid guard inside each
    /// request method. The remaining requests need a completed login. A keep-alive is re-sent
    /// whenever none is pending. Shop items are fetched only while their status is NONE, so once
    /// received they are not fetched again until a reinitialization or a failure resets it.
    /// </summary>
    private void DoGlobalAutoRequests() {
        if( m_status[NetworkInterface.MessageTypes.GetLeaderboards] == NetworkManager.STATUS_NONE ) {
            this.RequestLeaderboards();
        }
        if( m_status[NetworkInterface.MessageTypes.GetLeaderboardsWeekly] == NetworkManager.STATUS_NONE ) {
            this.RequestWeeklyLeaderboards();
        }
        if( m_status[NetworkInterface.MessageTypes.GetLeaderboardsTagged] == NetworkManager.STATUS_NONE ) {
            this.RequestTaggedLeaderboards( this.m_tag );
        }
        if( m_status[NetworkInterface.MessageTypes.Login] != NetworkManager.STATUS_OK ) {
            return;
        }
        if( m_status[NetworkInterface.MessageTypes.KeepAlive] == NetworkManager.STATUS_NONE ||
                m_status[NetworkInterface.MessageTypes.KeepAlive] == NetworkManager.STATUS_OK )  {
            DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                    NetworkInterface.MessageTypes.KeepAlive, m_gid, "sys", null );
            m_status[NetworkInterface.MessageTypes.KeepAlive] = NetworkManager.STATUS_INPROGRESS;
        }
        if( m_status[NetworkInterface.MessageTypes.GetShopItems] == NetworkManager.STATUS_NONE ) {
            DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                    NetworkInterface.MessageTypes.GetShopItems, m_gid, "sys", null );
            m_status[NetworkInterface.MessageTypes.GetShopItems] = NetworkManager.STATUS_INPROGRESS;
        }
    }

    private void DoRoomAutoRequests() {

        // Room polling also requires a completed login.
        if( m_status[NetworkInterface.MessageTypes.Login] != NetworkManager.STATUS_OK ) {
            return;
        }

        // GetRooms is polled while not in a room, GetRoomStatus while in one.

        if( m_status[NetworkInterface.MessageTypes.GetRooms] == NetworkManager.STATUS_NONE ||
                m_status[NetworkInterface.MessageTypes.GetRooms] == NetworkManager.STATUS_OK ) {
            if( m_roomId == -1 ) {
                DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                        NetworkInterface.MessageTypes.GetRooms, m_gid, "sys", null );
                m_status[NetworkInterface.MessageTypes.GetRooms] = NetworkManager.STATUS_INPROGRESS;
            }
        }

        if( m_status[NetworkInterface.MessageTypes.GetRoomStatus] == NetworkManager.STATUS_NONE ||
                m_status[NetworkInterface.MessageTypes.GetRoomStatus] == NetworkManager.STATUS_OK ) {
            if( m_roomId != -1 ) {
                DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                        NetworkInterface.MessageTypes.GetRoomStatus, m_gid, "sys", null );
                m_status[NetworkInterface.MessageTypes.GetRoomStatus] = NetworkManager.STATUS_INPROGRESS;
            }
        }

        if( ( m_status[NetworkInterface.MessageTypes.GetEvents] == NetworkManager.STATUS_NONE ||
                m_status[NetworkInterface.MessageTypes.GetEvents] == NetworkManager.STATUS_OK ) &&
                m_roomId != -1 ) {
            // The cutoff for new events is formatted as date, URL-encoded space, time. After a
            // login this is 0001-01-01%2000:00:00, which asks for every event.
            string date = m_lastEventDate.ToString( @"yyyy-MM-dd" );
            string time = m_lastEventDate.ToString( @"HH:mm:ss" );
            string datetime = date + "%20" + time;
            DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                    NetworkInterface.MessageTypes.GetEvents,
                    m_gid, "sys", new string[] { datetime } );
            m_status[NetworkInterface.MessageTypes.GetEvents] = NetworkManager.STATUS_INPROGRESS;
        }
    }

    /// <summary>
    /// Pulls every reply the network interface has queued and routes it by message type. A null
    /// parameter marks a failed request: its status goes back to NONE, so the auto pass can send it
    /// again. Leaderboard replies are passed as the raw string; other replies are split on '|'
    /// first. Reply types without a case here are dropped.
    /// </summary>
    private void ProcessNetworkQueue() {
        DeviceEvent result;
        for( result = DeviceManager.GetInstance().GetNetworkInterface().GetEvent();
                result != null;
                result = DeviceManager.GetInstance().GetNetworkInterface().GetEvent() ) {
            NetworkInterface.MessageTypes type = (NetworkInterface.MessageTypes) result.m_type;
            string param = (string) result.m_param;
            if( param == null ) { // the request failed; it may be sent again
                m_status[type] = STATUS_NONE;
                continue;
            }
            switch( type ) {
            case NetworkInterface.MessageTypes.Login:
                this.OnLogin( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.Logout:
                this.OnLogout();
                break;
            case NetworkInterface.MessageTypes.CreateRoom:
                this.OnCreateRoom( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.GetRooms:
                this.OnGetRooms( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.GetRoomStatus:
                this.OnGetRoomStatus( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.JoinRoom:
                this.OnJoinRoom( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.KeepAlive:
                this.OnKeepAlive( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.GetEvents:
                this.OnGetEvents( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.LeaveRoom:
                this.OnLeaveRoom( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.GetShopItems:
                this.OnReceiveShopItems( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.GetLeaderboards:
                this.OnReceiveLeaderboards( param );
                break;
            case NetworkInterface.MessageTypes.AddLeaderboardEntry:
                this.OnAddToLeaderboard( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.GetLeaderboardsWeekly:
                this.OnReceiveWeeklyLeaderboards( param );
                break;
            case NetworkInterface.MessageTypes.GetLeaderboardsTagged:
                this.OnRecieveTaggedLeaderboards( param );
                break;
            case NetworkInterface.MessageTypes.GameSpecific:
                this.OnGameSpecific( param.Split( '|' ) );
                break;
            case NetworkInterface.MessageTypes.UploadGamePrefs:
                this.OnUploadPrefs( param.Split( '|' ) );
                break;
            }
        }
    }

    /**
     * @internal
     */
    public NetworkEvent GetEvent() {
        // Returns the oldest queued room event, or null when none are waiting, so callers can loop
        // until null.
        if( m_networkEvents == null || m_networkEvents.Count < 1 ) {
            return null;
        }
        return m_networkEvents.Dequeue();
    }

    /**
     * @internal
     */
    public void SetId( int p_gid ) {
        // Sets the game id directly, which enables the m_gid-gated requests without a login reply.
        this.m_gid = p_gid;
    }

    /**
     * @internal
     */
    public void Login( string p_username ) {
        // The user name is kept for Logout. The request carries the name and the device unique
        // identifier, and OnLogin takes the game id from the reply.
        m_defaultUser = p_username;
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.Login,
                m_gid, "sys", new string[] {
                    p_username, SystemInfo.deviceUniqueIdentifier } );
        m_status[NetworkInterface.MessageTypes.Login] = NetworkManager.STATUS_INPROGRESS;
    }

    /// <summary>
    /// Sends the stored user name and device identifier; OnLogout clears the login state when the
    /// reply arrives.
    /// </summary>
    public void Logout() {
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.Logout,
                m_gid, "sys", new string[] {
                    m_defaultUser, SystemInfo.deviceUniqueIdentifier } );
        m_status[NetworkInterface.MessageTypes.Logout] = NetworkManager.STATUS_INPROGRESS;
    }

    /**
     * @internal
     */
    public void CreateRoom() {
        // OnCreateRoom stores the room id returned in the reply.
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.CreateRoom, m_gid, "sys", null );
        this.m_status[NetworkInterface.MessageTypes.CreateRoom] = NetworkManager.STATUS_INPROGRESS;
    }

    /**
     * @internal
     */
    public void JoinRoom( int p_roomId ) {
        // The joined room id is taken from the reply in OnJoinRoom, not from this argument.
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.JoinRoom, m_gid, "sys", new string[] { p_roomId.ToString() } );
        m_status[NetworkInterface.MessageTypes.JoinRoom] = NetworkManager.STATUS_INPROGRESS;
    }

    /**
     * @internal
     */
    public void LeaveRoom() {
        // OnLeaveRoom resets the room state when the reply arrives.
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.LeaveRoom, m_gid, "sys", null );
        m_status[NetworkInterface.MessageTypes.LeaveRoom] = NetworkManager.STATUS_INPROGRESS;
    }

    /**
     * @internal
     */
    public void SetRoomState( int p_state ) {
        // The target is the current room id as text. No status is tracked for this request.
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.SetRoomState,
                m_gid, m_roomId.ToString(), new string[] { p_state.ToString() } );
    }

    /// <summary>
    /// Targeted at this device's unique identifier; no status is tracked.
    /// </summary>
    public void SetPlayerState( int p_state ) {
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.SetPlayerState,
                m_gid, SystemInfo.deviceUniqueIdentifier,
                new string[] { p_state.ToString() } );
    }

    /// <summary>
    /// Sends only to a known player device id or to the literal target "all"; anything else returns
    /// without sending.
    /// </summary>
    public void SendNetMessage( string p_to, string[] p_param ) {
        if( !m_players.ContainsKey( p_to ) && p_to != "all" ) {
            return;
        }
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.GameSpecific, m_gid, p_to, p_param );
        m_status[NetworkInterface.MessageTypes.GameSpecific] = NetworkManager.STATUS_INPROGRESS;
    }

    /// <summary>
    /// p_filename is the file name of the game specific prefs,
    /// usually injected by the server configuration.
    /// p_prefsContent is the string contents of the game specific
    /// preferences file as formatted by the application.
    /// </summary>
    /// <param name="p_filename"></param>
    /// <param name="p_prefsContent"></param>
    public void UploadPrefs( string p_filename, string p_prefsContent ) {
        // A null file name or null content sends nothing. The content is UTF-8 encoded and
        // attached as a plain-text form file named p_filename. It is then uploaded under
        // m_publicGameId rather than the logged-in game id.
        if( p_filename == null ) {
            return;
        }
        if( p_prefsContent == null ) {
            return;
        }

        byte[] buf = Encoding.UTF8.GetBytes( p_prefsContent.ToCharArray() );

        // The file name, as determined by the live server, will have to be
        // saved locally by the developer.
        WWWForm form = new WWWForm();
        form.AddBinaryData( "fileUpload",
                 buf,
                 p_filename,
                 "text/plain" );

        // save to public gid
        DeviceManager.GetInstance().GetNetworkInterface().sendUploadRequest(
                NetworkInterface.MessageTypes.UploadGamePrefs,
                m_publicGameId, "sys", form );

        m_status[NetworkInterface.MessageTypes.UploadGamePrefs]
            = NetworkManager.STATUS_INPROGRESS;
    }

    /**
     * @internal
     */
    public string GetStatus( bool p_verbose ) {
        // Verbose output has one line per request type, such as "Login\t:\tOK". Compact output
        // concatenates the raw byte values, so three types at NONE, OK and IN_PROGRESS give "021".
        // Both follow the dictionary's enumeration order.
        StringBuilder str = new StringBuilder();
        if( p_verbose ) {
            foreach( KeyValuePair<NetworkInterface.MessageTypes, byte> i in m_status ) {

                str.Append( i.Key );
                str.Append( "\t:\t" );
                switch( i.Value ) {
                case NetworkManager.STATUS_OK:
                    str.Append( "OK" );
                    break;
                case NetworkManager.STATUS_INPROGRESS:
                    str.Append( "IN_PROGRESS" );
                    break;
                case NetworkManager.STATUS_NONE:
                    str.Append( "NONE" );
                    break;
                default: str.Append( "UNKNOWN" );
                    break;
                }
                str.AppendLine();
            }
        }
        else {
            foreach( KeyValuePair<NetworkInterface.MessageTypes, byte> i in m_status ) {
                str.Append( i.Value.ToString() );
            }
        }
        return str.ToString();
    }

    /// <summary>
    /// Adds a score entry; OnAddToLeaderboard then triggers a global leaderboard refresh.
    /// </summary>
    public void AddToLeaderboard( string p_name, string p_value ) {
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.AddLeaderboardEntry,
                m_gid, "sys", new string[] { p_name, p_value } );
        m_status[NetworkInterface.MessageTypes.AddLeaderboardEntry] =
                NetworkManager.STATUS_INPROGRESS;
    }

    /// <summary>
    /// Tagged variant that sends the tag as a third parameter.
    /// </summary>
    public void AddToLeaderboard( string p_name, string p_value, int p_tag ) {
        DeviceManager.GetInstance().GetNetworkInterface().sendRequest(
                NetworkInterface.MessageTypes.AddLeaderboardEntry,
                m_gid, "sys", new string[] {
                    p_name, p_value, p_tag.ToString() } );
        m_status[NetworkInterface.MessageTypes.AddLeaderboardEntry] =
                NetworkManager.STATUS_INPROGRESS;
    }

    /// <summary>
    /// Returns the shop built from the received shop items
    /// </summary>
    /// <returns>Shop with current shop item details, or null if not logged in or items not yet received</returns>
    public Shop GetShop() {
        // Returns null until the client is logged in and the shop status is OK. After
        // ReinitializeRequests both checks fail until new replies arrive. A null shop with OK
        // status is rebuilt from the stored items.
        if( m_status[NetworkInterface.MessageTypes.Login] != NetworkManager.STATUS_OK
                || m_status[NetworkInterface.MessageTypes.GetShopItems] < NetworkManager.STATUS_OK ) {
            return null;
        }
        if( m_shop == null ) {
            m_shop = new Shop( m_items );
        }
        return m_shop;
    }

    /// <summary>
    /// Lazily creates one AdManager per manager instance and returns the same one afterwards.
    /// </summary>
    public AdManager GetAdManager() {
        if( m_adManager == null ) {
            m_adManager = new AdManager();
        }
        return m_adManager;
    }

    /// <summary>
    /// @brief Gets gid of device. Returns -1 if not logged in.
    /// </summary>
    /// <value>int</value>
    public int gameId { get { return m_gid; } }
    /// <summary> @brief Gets dictionary of players in the current room.
    /// This dictionary is managed internally. Expected values of NetworkConnectionState
    /// of players are as follows: 
    /// <ul>
    /// <li>0 - Waiting</li>
    /// <li>1 - Ready</li>
    /// <li>2 - In Progress</li>
    /// <li>3 - Done</li>
    /// <li>4 - Disconnected</li>
    /// </ul>
    /// </summary>
    /// <value>Dictionary<string, NetworkConnection></value>
    public Dictionary<string, NetworkConnection> players { get { return this.m_players; } }
    /// <summary> @brief Gets all available rooms on the server.
    /// </summary>
    /// <value>Room[]</value>
    public Room[] rooms {
        // Returns a new array on each call, or null before any room reply. The Room objects inside
        // are the live ones, updated by later replies until a GetRooms reply replaces them.
        get {
            if( this.m_rooms == null ) {
                return null;
            }
            RoomInternal[] roomArr = new RoomInternal[this.m_rooms.Count];
            this.m_rooms.Values.CopyTo( roomArr, 0 );
            return roomArr;
        }
    }
    /// <summary>
    /// @brief Gets the current room.
    ///
    /// The following states are allowed for the current room:\n
    /// <ul>
    /// <li>-1 - Idle</li>
    /// <li>0 - Waiting</li>
    /// <li>1 - Ready</li>
    /// <li>2 - In Progress</li>
    /// <li>3 - Done</li>
    /// <li>4 - Completed, Discarding</li>
    /// </ul>
    /// </summary>
    /// <value>Room</value>
    public Room currentRoom {
        // Null when not in a room, before any room reply, or when the current room id has no entry
        // yet.
        get {
            if( this.m_roomId == -1 ) {
                return null;
            }
            if( m_rooms == null ) {
                return null;
            }
            if( !m_rooms.ContainsKey( m_roomId.ToString() ) ) {
                return null;
            }
            return m_rooms[m_roomId.ToString()];
        }
    }
    /// <summary>
    /// Last non-empty raw leaderboard replies; null until one arrives.
    /// </summary>
    public string leaderboardString { get { return m_leaderboardEntries; } }
    public string weeklyLeaderboardString { get { return m_weeklyLeaderboardEntries; } }
    public string taggedLeaderboardString { get { return m_taggedLeaderboardEntries; } }
    ///
    /// Describes a player room. Expected values of Room.state are as follows:
    /// <ul>
    /// <li>-1 - Idle</li>
    /// <li>0 - Waiting</li>
    /// <li>1 - Ready</li>
    /// <li>2 - In Progress</li>
    /// <li>3 - Done</li>
    /// <li>4 - Completed, Discarding</li>
    /// </ul>
    /// <ul>
    /// <li>int id: Unique room number as listed by the NetworkManager::rooms property</li>
    /// <li>string host: PlayerName of the host</li>
    /// <li>string[] players: List of player names in the room. Accessing this property is not recommended wheneve it is possible to do so. Access the NetworkManager::players property instead.</li>
    /// <li>int state: Current state of the given room. Expected values are listed above.</li>
    /// </ul>
    public abstract class Room {
        /// <summary>
        /// Read-only view of a room; RoomInternal below supplies the setters that the reply
        /// handlers use.
        /// </summary>
        public abstract int id { get; }
        public abstract string host { get; }
        /// If necessary use this property sparingly because connection
        /// caching is being used extensively in recent plugin revisions,
        /// however for existing games which are currently on the server,
        /// this property is necessary to initialize players.
        public abstract string[] players { get; }
        public abstract int state { get; }
    }

    /// <summary>
    /// Private mutable implementation behind Room; only OnGetRooms and OnGetRoomStatus in this
    /// class create and change these objects.
    /// </summary>
    private class RoomInternal : Room {
        private int m_id;
        private string m_host;
        private string[] m_players;
        private int m_state;
        public override int id { get { return this.m_id; } }
        public override string host { get { return this.m_host; } }
        public override string[] players { get { return this.m_players; } }
        public override int state { get { return this.m_state; } }
        public void setId( int p_val ) {
            this.m_id = p_val;
        }
        public void setHost( string p_val ) {
            this.m_host = p_val;
        }
        public void setPlayers( string[] p_val ) {
            this.m_players = p_val;
        }
        public void setState( int p_val ) {
            this.m_state = p_val;
        }
    }
}
