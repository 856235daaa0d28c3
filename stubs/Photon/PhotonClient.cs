// Stand-in for Photon PUN classic: the client (PhotonNetwork, PhotonView, Photon.MonoBehaviour,
// PhotonStream, PhotonMessageInfo, PhotonPlayer, PhotonTargets, PunRPC). It talks to the room server
// (PhotonServer.cs) over TCP, one JSON message a line. The address comes from the env var
// PHOTON_SERVER (default "localhost:5055"). PhotonNetwork.Shutdown() ends the client and the server.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>The PhotonView on this object or the nearest parent.</summary>
        public PhotonView photonView => GetComponentInParent<PhotonView>();
    }
}

public enum PhotonTargets { Others }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPCAttribute : Attribute { }

public class PhotonPlayer
{
    public readonly int ID;
    public PhotonPlayer(int id) { ID = id; }
    public override string ToString() => $"#{ID:00}";
}

/// <summary>
/// Empty in this stub, whereas PUN's PhotonMessageInfo carries the sender, a timestamp and the
/// view, so here it tells a receiver nothing about where a call came from.
/// </summary>
public struct PhotonMessageInfo { }

public class PhotonStream
{
    readonly List<object> data;
    int next;
    public PhotonStream(bool write, List<object> values) { isWriting = write; data = values ?? new List<object>(); }
    public bool isWriting { get; }
    public bool isReading => !isWriting;
    public int Count => data.Count;
    public void SendNext(object value) => data.Add(value);
    public object ReceiveNext() => data[next++];
    internal List<object> Values => data;
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public int ownerId;
    /// <summary>Views that were not instantiated over the network (ownerId 0) belong to the master client, or to this client outside a room.</summary>
    public bool isMine => ownerId == 0 ? !PhotonNetwork.inRoom || PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID;

    void Awake()
    {
        if (PhotonNetwork.instantiatingOwner != 0) ownerId = PhotonNetwork.instantiatingOwner;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // The target is not put in the message, so which players run the call is left to the
        // server. PUN routes by PhotonTargets, of which this stub defines only Others.
        PhotonNetwork.Send(new PhotonMsg { t = "rpc", id = PhotonNetwork.player.ID, view = viewID, name = methodName, vals = PhotonMsg.Encode(parameters) });
    }
}

/// <summary>One line on the wire. t: welcome, join, leave, inst, destroy, ser, rpc (and the local failed, lost).</summary>
public class PhotonMsg
{
    public string t;
    public int id;          // welcome: your id; join/leave: that player; inst/ser/rpc: the sender
    public int view;
    public string name;     // inst: prefab; ser: component type; rpc: method
    public float[] pose;    // inst: position and rotation
    public int[] ids;       // welcome: the players in the room; inst: the view ids
    public string[] vals;   // ser/rpc: the values

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static string F(float f) => f.ToString("R", Inv);

    /// <summary>
    /// Only the listed types can be sent, and a double comes back as a float. Anything else throws,
    /// whereas PUN's serialization also handles types such as byte and arrays.
    /// </summary>
    public static string[] Encode(IEnumerable<object> values) => values.Select(o => o switch
    {
        bool b => b ? "b:1" : "b:0",
        Enum e => "i:" + Convert.ToInt32(e),
        int i => "i:" + i,
        float f => "f:" + F(f),
        double d => "f:" + F((float)d),
        string s => "s:" + s,
        Vector3 v => $"v:{F(v.x)},{F(v.y)},{F(v.z)}",
        Quaternion q => $"q:{F(q.x)},{F(q.y)},{F(q.z)},{F(q.w)}",
        null => "n:",
        _ => throw new ArgumentException("Photon stand-in cannot send " + o.GetType())
    }).ToArray();

    public static List<object> Decode(string[] vals) => vals.Select(s =>
    {
        string v = s.Substring(2);
        float[] n = s[0] == 'v' || s[0] == 'q' ? v.Split(',').Select(x => float.Parse(x, Inv)).ToArray() : null;
        return s[0] switch
        {
            'b' => v == "1",
            'i' => int.Parse(v, Inv),
            'f' => float.Parse(v, Inv),
            's' => v,
            'v' => new Vector3(n[0], n[1], n[2]),
            'q' => (object)new Quaternion(n[0], n[1], n[2], n[3]),
            _ => null
        };
    }).ToList();
}

/// <summary>The hidden object that pumps received messages and sends the owned views' streams.</summary>
public class PhotonHandler : UnityEngine.MonoBehaviour
{
    float nextSend;
    void Update()
    {
        PhotonNetwork.Pump();
        if (Time.time >= nextSend)
        {
            nextSend = Time.time + 1f / PhotonNetwork.sendRateOnSerialize;
            PhotonNetwork.SerializeOwnedViews();
        }
    }
}

public static class PhotonNetwork
{
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1);
    public static PhotonPlayer[] playerList => players.Values.OrderBy(p => p.ID).ToArray();
    public static bool inRoom { get; private set; }
    public static bool isMasterClient => inRoom && playerList[0] == player;
    public static int sendRateOnSerialize = 10;
    /// <summary>Address of the room server: env var PHOTON_SERVER, "host:port", default localhost:5055.</summary>
    public static string ServerAddress => Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "localhost:5055";

    internal static int instantiatingOwner;
    static readonly Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static readonly Dictionary<Type, MethodInfo> serializers = new Dictionary<Type, MethodInfo>();
    static ConcurrentQueue<PhotonMsg> inbox = new ConcurrentQueue<PhotonMsg>();
    static TcpClient client;
    static StreamWriter writer;
    static PhotonServer server;
    static GameObject handler;
    static int lastViewNumber;
    static bool creating;

    /// <summary>Starts afresh (a connection left from before is shut down); OnConnectedToMaster follows.</summary>
    public static void ConnectUsingSettings(string gameVersion)
    {
        if (client != null || server != null) Shutdown();
        if (handler == null)
        {
            handler = new GameObject("PhotonMono");
            handler.AddComponent<PhotonHandler>();
            UnityEngine.Object.DontDestroyOnLoad(handler);
        }
        // No server is contacted here and the game version is ignored. The queued message only
        // makes the next Pump broadcast OnConnectedToMaster, unlike PUN, which connects using its
        // settings and the version given.
        inbox.Enqueue(new PhotonMsg { t = "connected" });
    }

    /// <summary>Joins the room on the server at ServerAddress; OnPhotonRandomJoinFailed when none answers.</summary>
    public static void JoinRandomRoom()
    {
        creating = false;
        if (!Connect()) inbox.Enqueue(new PhotonMsg { t = "failed" });
    }

    /// <summary>Starts the room server in this process and joins it (as player 1, the master client).</summary>
    public static bool CreateRoom(string roomName)
    {
        server = new PhotonServer();
        creating = server.Start(EndPoint());
        if (!creating) server = null;   // another process just made the room: join it instead
        return Connect();
    }

    /// <summary>
    /// The group argument is ignored. No OnPhotonInstantiate callback reaches the new object's
    /// scripts, as it would in PUN.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        int[] ids = new int[Views(Resources.Load<GameObject>(prefabName)).Count];
        for (int i = 0; i < ids.Length; i++) ids[i] = player.ID * 1000 + ++lastViewNumber;
        PhotonMsg m = new PhotonMsg { t = "inst", id = player.ID, name = prefabName, ids = ids, pose = new[] { position.x, position.y, position.z, rotation.x, rotation.y, rotation.z, rotation.w } };
        Send(m);
        return MakeCopy(m);
    }

    public static void Destroy(PhotonView targetView) => Destroy(targetView.gameObject);

    public static void Destroy(GameObject targetGo)
    {
        PhotonView v = targetGo.GetComponent<PhotonView>();
        // The destroy is sent for any view without an ownership check. PUN refuses to
        // network-destroy an object that this client neither owns nor controls as master client.
        if (v != null) Send(new PhotonMsg { t = "destroy", view = v.viewID });
        UnityEngine.Object.Destroy(targetGo);
    }

    /// <summary>Not PUN: closes the connection and the room server, and forgets the room (for EngineHost.Reset and tests).</summary>
    public static void Shutdown()
    {
        client?.Close();
        client = null;
        writer = null;
        server?.Stop();
        server = null;
        if (handler != null) UnityEngine.Object.Destroy(handler);
        handler = null;
        inbox = new ConcurrentQueue<PhotonMsg>();
        players.Clear();
        views.Clear();
        player = new PhotonPlayer(-1);
        inRoom = creating = false;
        lastViewNumber = instantiatingOwner = 0;
    }

    internal static PhotonPlayer Player(int id) => players.TryGetValue(id, out PhotonPlayer p) ? p : id == player.ID ? player : null;

    static IPEndPoint EndPoint()
    {
        string a = ServerAddress;
        int colon = a.LastIndexOf(':');
        IPAddress ip = Dns.GetHostAddresses(a.Substring(0, colon)).OrderBy(x => x.AddressFamily != AddressFamily.InterNetwork).First();
        return new IPEndPoint(ip, int.Parse(a.Substring(colon + 1)));
    }

    static bool Connect()
    {
        TcpClient c = new TcpClient(EndPoint().AddressFamily);
        try
        {
            if (!c.ConnectAsync(EndPoint()).Wait(3000)) { c.Close(); return false; }
        }
        catch (Exception) { c.Close(); return false; }
        c.NoDelay = true;
        client = c;
        writer = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\n" };
        ConcurrentQueue<PhotonMsg> queue = inbox;
        StreamReader r = new StreamReader(c.GetStream());
        c.ReceiveTimeout = 3000;
        try { queue.Enqueue(PhotonServer.Parse(r.ReadLine())); }   // the welcome, so the room is joined at the next frame
        catch (Exception) { c.Close(); client = null; writer = null; return false; }
        c.ReceiveTimeout = 0;
        Thread reader = new Thread(() =>
        {
            try
            {
                string line;
                while ((line = r.ReadLine()) != null) queue.Enqueue(PhotonServer.Parse(line));
            }
            catch (Exception) { }
            queue.Enqueue(new PhotonMsg { t = "lost" });
        }) { IsBackground = true };
        reader.Start();
        return true;
    }

    internal static void Send(PhotonMsg m)
    {
        if (writer == null) return;
        try { writer.WriteLine(PhotonServer.Line(m)); } catch (Exception) { }
    }

    static List<PhotonView> Views(GameObject root)
    {
        List<PhotonView> list = new List<PhotonView>(root.GetComponents<PhotonView>());
        foreach (Transform child in root.transform) list.AddRange(Views(child.gameObject));
        return list;
    }

    static GameObject MakeCopy(PhotonMsg m)
    {
        GameObject prefab = Resources.Load<GameObject>(m.name);
        float[] p = m.pose;
        instantiatingOwner = m.id;
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(p[0], p[1], p[2]), new Quaternion(p[3], p[4], p[5], p[6]));
        instantiatingOwner = 0;
        List<PhotonView> vs = Views(go);
        for (int i = 0; i < vs.Count; i++)
        {
            vs[i].ownerId = m.id;
            vs[i].viewID = m.ids[i];
            views[m.ids[i]] = vs[i];
        }
        return go;
    }

    static PhotonView View(int id) => views.TryGetValue(id, out PhotonView v) && v != null ? v : null;

    static void Broadcast(string callback, params object[] args) => EngineHost.BroadcastAll(callback, args);

    /// <summary>Handles the received messages on the main thread (called by the handler each frame).</summary>
    internal static void Pump()
    {
        while (inbox.TryDequeue(out PhotonMsg m))
        {
            PhotonView v = View(m.view);
            switch (m.t)
            {
                case "connected": Broadcast("OnConnectedToMaster"); break;
                case "failed": Broadcast("OnPhotonRandomJoinFailed"); break;
                case "welcome":
                    player = new PhotonPlayer(m.id);
                    foreach (int id in m.ids) players[id] = id == m.id ? player : new PhotonPlayer(id);
                    inRoom = true;
                    if (creating) Broadcast("OnCreatedRoom");
                    Broadcast("OnJoinedRoom");
                    break;
                case "join":
                    players[m.id] = new PhotonPlayer(m.id);
                    Broadcast("OnPhotonPlayerConnected", players[m.id]);
                    break;
                case "leave":
                    PhotonPlayer gone = Player(m.id);
                    players.Remove(m.id);
                    foreach (PhotonView w in views.Values.ToList())
                        if (w != null && w.ownerId == m.id) UnityEngine.Object.Destroy(w.gameObject);
                    if (gone != null) Broadcast("OnPhotonPlayerDisconnected", gone);
                    break;
                case "lost":
                    // Only the flag drops. Unlike PUN, no disconnect callback such as
                    // OnDisconnectedFromPhoton is broadcast, and the player and view tables are
                    // kept.
                    inRoom = false;
                    break;
                case "inst": MakeCopy(m); break;
                case "destroy": if (v != null) UnityEngine.Object.Destroy(v.gameObject); break;
                case "ser":
                    if (v == null) break;
                    foreach (UnityEngine.MonoBehaviour c in v.GetComponents<UnityEngine.MonoBehaviour>())
                        if (c != null && c.GetType().FullName == m.name && Serializer(c.GetType()) != null)
                        {
                            Serializer(c.GetType()).Invoke(c, new object[] { new PhotonStream(false, PhotonMsg.Decode(m.vals)), new PhotonMessageInfo() });
                            break;
                        }
                    break;
                case "rpc": if (v != null) InvokeRpc(v, m.name, PhotonMsg.Decode(m.vals).ToArray()); break;
            }
        }
    }


    static MethodInfo Serializer(Type t)
    {
        if (!serializers.TryGetValue(t, out MethodInfo mi))
            serializers[t] = mi = t.GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return mi;
    }

    /// <summary>Each component with OnPhotonSerializeView on each view this client owns writes a stream; one left empty is not sent.</summary>
    internal static void SerializeOwnedViews()
    {
        if (!inRoom) return;
        foreach (PhotonView v in views.Values.ToList())
        {
            if (v == null || !v.isMine) continue;
            // Every script on the view's object that has OnPhotonSerializeView writes a stream at
            // each send. PUN writes only the view's observed components, according to its
            // synchronization setting.
            foreach (UnityEngine.MonoBehaviour c in v.GetComponents<UnityEngine.MonoBehaviour>())
            {
                MethodInfo mi = c == null ? null : Serializer(c.GetType());
                if (mi == null) continue;
                PhotonStream s = new PhotonStream(true, null);
                mi.Invoke(c, new object[] { s, new PhotonMessageInfo() });
                if (s.Count > 0) Send(new PhotonMsg { t = "ser", id = player.ID, view = v.viewID, name = c.GetType().FullName, vals = PhotonMsg.Encode(s.Values) });
            }
        }
    }

    internal static void InvokeRpc(PhotonView v, string method, object[] args)
    {
        bool found = false;
        foreach (UnityEngine.MonoBehaviour c in v.GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo mi = c?.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (mi != null && mi.GetCustomAttribute<PunRPCAttribute>() != null) { mi.Invoke(c, args); found = true; }
        }
        if (!found) Console.Error.WriteLine($"PhotonView {v.viewID} ({v.name}) has no [PunRPC] method {method}");
    }
}
