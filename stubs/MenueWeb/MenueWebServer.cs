/*
 * Stand-in for the game's web server (menueweb.php). Any path answers `?p=f|FUNC|g|GID|d|DEVICE|
 * p|...|p|TO`, where FUNC is NetworkInterface.MessageTypes and the last p is the receiver. State
 * is kept in memory and the shop's items come from shop_items.txt beside the program. Replies are
 * '|'-joined fields in the layouts that the game's NetworkManager parses; a leaderboard reply is
 * the entry count, then name|value for each entry. One line is logged a request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public sealed class MenueWebServer : IDisposable
{
    public const int DefaultPort = 18080;

    const int Login = 0, JoinRoom = 1, LeaveRoom = 2, GetRooms = 3, SetPlayerState = 5, CreateRoom = 7,
        SetRoomState = 8, GetRoomStatus = 9, GetShopItems = 10, GetEvents = 11, GetLeaderboards = 12,
        AddLeaderboardEntry = 13, UploadGamePrefs = 14, GetLeaderboardsWeekly = 16, GetLeaderboardsTagged = 19,
        GameSpecific = 99;

    class User { public string name; public int gid; public int state; }
    class Room { public int id; public string host; public int state; public List<string> devices = new List<string>(); }
    class Entry { public string name; public string value; public string tag; public DateTime date; }

    readonly HttpListener m_listener = new HttpListener();
    readonly Dictionary<string, User> m_users = new Dictionary<string, User>();   // by device
    readonly List<Room> m_rooms = new List<Room>();
    readonly Dictionary<string, List<string>> m_events = new Dictionary<string, List<string>>();
    readonly List<Entry> m_entries = new List<Entry>();
    int m_nextGid = 1, m_nextRoomId = 1;

    /// The files uploaded with UploadGamePrefs, by name.
    public readonly Dictionary<string, string> files = new Dictionary<string, string>();

    public MenueWebServer(int p_port)
    {
        m_listener.Prefixes.Add("http://127.0.0.1:" + p_port + "/");
        m_listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Dispose() { m_listener.Close(); }

    // On a thread of its own, so that it answers whatever the caller's thread pool is doing.
    void Serve()
    {
        while (m_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = m_listener.GetContext(); }
            catch (Exception) { return; }
            byte[] body = Encoding.UTF8.GetBytes(Handle(context.Request));
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.KeepAlive = false;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    string Handle(HttpListenerRequest p_request)
    {
        string[] fields = (p_request.QueryString["p"] ?? "").Split('|');
        int func = -1;
        string device = "";
        List<string> p = new List<string>();
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            if (fields[i] == "f") func = int.Parse(fields[i + 1]);
            else if (fields[i] == "d") device = fields[i + 1];
            else if (fields[i] == "p") p.Add(fields[i + 1]);
        }
        string to = p.Count > 0 ? p[p.Count - 1] : "";
        if (p.Count > 0) p.RemoveAt(p.Count - 1);
        string reply = Reply(func, device, to, p, p_request);
        Console.WriteLine("MenueWeb f=" + func + " d=" + device + " to=" + to + " p=[" + string.Join(",", p) + "] -> " + reply);
        return reply;
    }

    string Reply(int p_func, string p_device, string p_to, List<string> p, HttpListenerRequest p_request)
    {
        Room room = m_rooms.FirstOrDefault(r => r.devices.Contains(p_device));
        switch (p_func)
        {
            case Login:
                m_users[p_device] = new User { name = p[0], gid = m_nextGid++ };
                return m_users[p_device].gid.ToString();
            case CreateRoom:
                if (room != null) room.devices.Remove(p_device);
                room = new Room { id = m_nextRoomId++, host = m_users.ContainsKey(p_device) ? m_users[p_device].name : "" };
                room.devices.Add(p_device);
                m_rooms.Add(room);
                return room.id.ToString();
            case JoinRoom:
                if (room != null) room.devices.Remove(p_device);
                Room joined = m_rooms.FirstOrDefault(r => r.id.ToString() == p[0]);
                if (joined != null) joined.devices.Add(p_device);
                return p[0];
            case LeaveRoom:
                if (room != null) room.devices.Remove(p_device);
                return "ok";
            case GetRooms:
                return string.Join("|", m_rooms.Select(r => r.id + "|" + r.host + "|" + r.devices.Count + "|" + r.state));
            case GetRoomStatus:
                if (room == null) return "-1|-1|";
                return room.id + "|" + room.state + "|" + room.host + string.Concat(room.devices.Select(d =>
                    "|" + m_users[d].name + "|" + m_users[d].gid + "|" + m_users[d].state + "|" + d));
            case SetRoomState:
                foreach (Room r in m_rooms.Where(r => r.id.ToString() == p_to)) r.state = int.Parse(p[0]);
                return "ok";
            case SetPlayerState:
                if (m_users.ContainsKey(p_to)) m_users[p_to].state = int.Parse(p[0]);
                return "ok";
            case GameSpecific:
                string line = p[0] + "|" + p_device + "|" + string.Join(",", p.Skip(1)) + "|" +
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                foreach (string d in p_to == "all" ? (room == null ? new List<string>() : room.devices) : new List<string> { p_to })
                {
                    if (!m_events.ContainsKey(d)) m_events[d] = new List<string>();
                    m_events[d].Add(line);
                }
                return "ok";
            case GetEvents:
                if (!m_events.ContainsKey(p_device)) return "";
                string events = string.Join("|", m_events[p_device]);
                m_events[p_device].Clear();
                return events;
            case AddLeaderboardEntry:
                m_entries.Add(new Entry { name = p[0], value = p[1], tag = p.Count > 2 ? p[2] : "", date = DateTime.Now });
                return "ok";
            case GetLeaderboards:
            case GetLeaderboardsWeekly:
            case GetLeaderboardsTagged:
                return Leaderboard(p_func, p);
            case GetShopItems:
                return string.Join("|", File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "shop_items.txt")));
            case UploadGamePrefs:
                Upload(p_request);
                return "ok";
            default:
                return "ok";
        }
    }

    // [order, start, end(, tag)], DESC, 0 and 50 where missing.
    string Leaderboard(int p_func, List<string> p)
    {
        bool ascending = p.Count > 0 && p[0] == "ASC";
        int start = p.Count > 1 ? int.Parse(p[1]) : 0;
        int end = p.Count > 2 ? int.Parse(p[2]) : 50;
        IEnumerable<Entry> entries = m_entries;
        if (p_func == GetLeaderboardsWeekly) entries = entries.Where(e => e.date > DateTime.Now.AddDays(-7));
        if (p_func == GetLeaderboardsTagged) entries = entries.Where(e => e.tag == (p.Count > 3 ? p[3] : ""));
        Func<Entry, double> score = e => double.Parse(e.value, CultureInfo.InvariantCulture);
        entries = ascending ? entries.OrderBy(score) : entries.OrderByDescending(score);
        List<Entry> range = entries.Skip(start).Take(Math.Max(0, end - start)).ToList();
        return range.Count + string.Concat(range.Select(e => "|" + e.name + "|" + e.value));
    }

    // Keeps the multipart form's file under its file name.
    void Upload(HttpListenerRequest p_request)
    {
        string body = new StreamReader(p_request.InputStream, Encoding.UTF8).ReadToEnd();
        string boundary = "--" + p_request.ContentType.Split("boundary=")[1].Trim('"');
        foreach (string part in body.Split(boundary))
        {
            int nameAt = part.IndexOf("filename=");
            if (nameAt < 0) continue;
            string name = part.Substring(nameAt + 9).Split(new[] { ';', '\r' })[0].Trim('"');
            int contentAt = part.IndexOf("\r\n\r\n") + 4;
            files[name] = part.Substring(contentAt, part.Length - contentAt - 2);
        }
    }
}
