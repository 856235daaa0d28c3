// Stand-in for Photon's cloud (the room server of PUN classic): one room on a TCP port of this machine.
// It gives players ids 1, 2, ..., relays instantiate, destroy, serialize and RPC lines to the others,
// keeps the instantiations and replays them to players who join later, and drops a leaving player's
// ones. PhotonNetwork.CreateRoom starts it inside the creator's process; Stop() (PhotonNetwork.Shutdown) ends it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

public class PhotonServer
{
    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull };
    public static PhotonMsg Parse(string line) => JsonSerializer.Deserialize<PhotonMsg>(line, Json);
    public static string Line(PhotonMsg m) => JsonSerializer.Serialize(m, Json);

    readonly object gate = new object();
    readonly Dictionary<int, StreamWriter> clients = new Dictionary<int, StreamWriter>();
    readonly List<TcpClient> sockets = new List<TcpClient>();
    readonly List<PhotonMsg> instantiations = new List<PhotonMsg>();
    TcpListener listener;
    int nextId = 1;

    /// <summary>Listens on the address; false when it is taken.</summary>
    public bool Start(IPEndPoint at)
    {
        listener = new TcpListener(at);
        try { listener.Start(); }
        catch (SocketException) { return false; }
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpClient c = listener.AcceptTcpClient();
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        return true;
    }

    public void Stop()
    {
        listener.Stop();
        lock (gate) foreach (TcpClient c in sockets) c.Close();
    }

    void Serve(TcpClient c)
    {
        c.NoDelay = true;
        int id;
        lock (gate)
        {
            id = nextId++;
            sockets.Add(c);
            StreamWriter w = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\n" };
            w.WriteLine(Line(new PhotonMsg { t = "welcome", id = id, ids = clients.Keys.Append(id).ToArray() }));
            foreach (PhotonMsg m in instantiations) w.WriteLine(Line(m));
            Relay(id, new PhotonMsg { t = "join", id = id });
            clients[id] = w;
        }
        try
        {
            StreamReader r = new StreamReader(c.GetStream());
            string line;
            while ((line = r.ReadLine()) != null)
            {
                PhotonMsg m = Parse(line);
                lock (gate)
                {
                    if (m.t == "inst") instantiations.Add(m);
                    if (m.t == "destroy") instantiations.RemoveAll(i => i.ids.Contains(m.view));
                    Relay(id, m);
                }
            }
        }
        catch (Exception) { }
        lock (gate)
        {
            clients.Remove(id);
            instantiations.RemoveAll(i => i.id == id);
            Relay(id, new PhotonMsg { t = "leave", id = id });
        }
        c.Close();
    }

    void Relay(int from, PhotonMsg m)
    {
        string line = Line(m);
        foreach (KeyValuePair<int, StreamWriter> kv in clients)
            if (kv.Key != from)
                try { kv.Value.WriteLine(line); } catch (Exception) { }
    }
}
