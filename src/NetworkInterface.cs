/*
 * Sets up the base for network transports. MessageTypes gives the numeric request codes, and
 * subclasses implement sendRequest and sendUploadRequest. Results are reported through QueueEvent
 * into a queue holding at most ten events, which callers drain one at a time with GetEvent.
 * NetworkEvent is a separate holder for an id, an owning connection, a date and parameters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Network event.
/// </summary>
public class NetworkEvent
{
    private NetworkConnection m_owner;
    private string m_event_id;
    private System.DateTime m_eventDate;
    private object m_params;

    public NetworkEvent()
    { }

    /// <summary>
    /// Assigns through the public properties, which store values directly in the backing fields.
    /// </summary>
    public NetworkEvent(string p_eventId, NetworkConnection p_owner, System.DateTime p_eventDate, object p_params)
    {
        owner = p_owner;
        eventId = p_eventId;
        eventDate = p_eventDate;
        eventParams = p_params;
    }

    public string eventId
    {
        get
        {
            return m_event_id;
        }
        set
        {
            m_event_id = value;
        }
    }

    public NetworkConnection owner
    {
        get
        {
            return m_owner;
        }
        set
        {
            m_owner = value;
        }
    }

    public object eventParams
    {
        get
        {
            return m_params;
        }
        set
        {
            m_params = value;
        }
    }

    public System.DateTime eventDate
    {
        get
        {
            return m_eventDate;
        }
        set
        {
            m_eventDate = value;
        }
    }
}

/// <summary>
/// Network interface.
/// </summary>
public abstract class NetworkInterface : MonoBehaviour
{
    /// <summary>
    /// The int values are sent to the server, so order matters. Login through GetRooms are 0 to 3,
    /// SetPlayerState jumps to 5, the rest count on to GetLeaderboardsTagged at 19, and
    /// GameSpecific is 99; inserting a member shifts every value after it.
    /// </summary>
    public enum MessageTypes
    {
        Login,
        JoinRoom,
        LeaveRoom,
        GetRooms,
        SetPlayerState = 5,
        KeepAlive,
        CreateRoom,
        SetRoomState,
        GetRoomStatus,
        GetShopItems,
        GetEvents,
        GetLeaderboards,
        AddLeaderboardEntry,
        UploadGamePrefs,
        DownloadGamePrefs,
        GetLeaderboardsWeekly,
        Logout,
        GetCn,
        GetLeaderboardsTagged,
        GameSpecific = 99,
    }

    protected Queue<DeviceEvent> m_networkEvents;

    /// <summary>
    /// Creates the event queue. QueueEvent throws on a null queue until this has run, so a subclass
    /// that overrides Start must call the base version.
    /// </summary>
    protected virtual void Start()
    {
        m_networkEvents = new Queue<DeviceEvent>();
    }

    protected void QueueEvent(int p_event, NetworkInterface p_controller, object p_param)
    {
        DeviceEvent d = new DeviceEvent();
        d.m_type = p_event;
        d.m_controller = p_controller;
        d.m_param = p_param;
        m_networkEvents.Enqueue(d);
        // Keeps at most ten pending events: enqueuing an eleventh drops the oldest.
        if (m_networkEvents.Count > 10)
        {
            m_networkEvents.Dequeue();
        }
    }

    public DeviceEvent GetEvent()
    {
        // Returns null when nothing is pending or before Start has created the queue.
        if (m_networkEvents == null || m_networkEvents.Count < 1)
        {
            return null;
        }
        return m_networkEvents.Dequeue();
    }

    public abstract void sendRequest(NetworkInterface.MessageTypes p_msg, int p_gid, string p_to, string[] p_param);
    public abstract void sendUploadRequest(NetworkInterface.MessageTypes p_msg, int p_gid, string p_to, WWWForm p_form);
}
