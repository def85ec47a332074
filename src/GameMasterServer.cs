/*
 * Downloads an XML master-server list over HTTP, deserializes it on a thread-pool thread, then on
 * the main thread applies its ad settings and builds the list of game servers. Start launches the
 * download coroutine, which retries on timeout or empty text and alternates between two hosts. The
 * background parse sets a volatile flag that Update polls before calling ParseMasterServer once.
 * After that, Update pings every server and asks each for its details once a second over the
 * NetClient. Replies come in through ReceiveMessage and update the matching MasterServerEntry, and
 * AutoSelect picks a joinable server from that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GameMasterServer : MonoBehaviour
{
    /// <summary>
    /// Pairs a received datagram with its sender, so ProcessServerInfo can look the sender up in
    /// serverDictionary.
    /// </summary>
    private class Message
    {
        public byte[] Data;
        public IPEndPoint Source;
    }

    /// <summary>
    /// One ping still waiting for an answer: the ID sent in the packet, when it was sent, and the
    /// server whose Ping is set when a Pong with that ID arrives.
    /// </summary>
    private class PingRequest
    {
        public DateTime Time;
        public int ID;
        public MasterServerEntry Server;
    }

    /// <summary>
    /// Root of the downloaded XML; because of the XmlType names, items in the lists appear as
    /// Settings and Server elements.
    /// </summary>
    [XmlType(TypeName = "MasterServer")]
    public class MasterServerRoot
    {
        public List<MasterServerServer> ServerList;
        public List<Percentage> AdsConfiguration;
    }

    /// <summary>
    /// One ad settings record; ParseMasterServer copies each record onto the component's fields, so
    /// when there are several records the last one wins.
    /// </summary>
    [XmlType(TypeName = "Settings")]
    public class Percentage
    {
        public float AdMob;
        public float Amazon;
        public float Unity;
        public float NoAds;
        public float ExitAdFrequency;
        public float TimeStamp;
        public int LatestVersion;
    }

    [XmlType(TypeName = "Server")]
    public class MasterServerServer
    {
        /// <summary>
        /// Expected as "address:port"; ParseMasterServer splits on ':' and parses the first part as
        /// a literal IP, so an entry that fails to parse is logged and skipped.
        /// </summary>
        public string IP;
        public string Name;
        public ServerRegion Region;
    }

    private NetClient netClient;
    public List<MasterServerEntry> serverList = new List<MasterServerEntry>();
    /// <summary>
    /// Holds the same entries as serverList, keyed by endpoint, so ServerInfo replies can be
    /// matched to their sender. Adding a duplicate endpoint throws after the entry is already in
    /// serverList.
    /// </summary>
    public Dictionary<IPEndPoint, MasterServerEntry> serverDictionary = new Dictionary<IPEndPoint, MasterServerEntry>();
    public GameObject VersionUpdateMenu;
    /// <summary>
    /// Static, so the update menu opens at most once per process even if this component is created
    /// again.
    /// </summary>
    public static bool VersionInfoShown;
    public float AdMob;
    public float Amazon;
    public float Unity;
    public float NoAds;
    public float ExitAdFrequency;
    public bool downloaded;
    public static GameMasterServer instance;
    public bool loaded;

    private static XmlSerializer masterserverSerializer = new XmlSerializer(typeof(MasterServerRoot));

    /// <summary>
    /// Written by the thread-pool parse and read by Update on the main thread; root is assigned
    /// before this flag is set.
    /// </summary>
    private volatile bool masterServerDeserialized;

    private MasterServerRoot root;
    private FastList<PingRequest> pingRequests = new FastList<PingRequest>();

    /// <summary>
    /// Countdown to the next round of pings and info requests; it starts at zero, so the first
    /// round goes out on the first Update after loading.
    /// </summary>
    private float detailsElapsed;

    /// <summary>
    /// Increased once per ping sent, so each pending request has its own ID to match against a
    /// Pong.
    /// </summary>
    private int nextPingID;

    public static int retry = 0;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (netClient != null)
        {
            netClient.Close();
        }
    }

    private void Start()
    {
        netClient = new NetClient();
        netClient.OnMessageReceived = ReceiveMessage;
        netClient.Start();
        // A random query value makes each request URL different, so a cached copy is not returned.
        WWW www = new WWW("http://masterserver.example/masterserver.xml?nocache=" + UnityEngine.Random.Range(1, 10000000));
        StartCoroutine(StartMasterServer(www));
    }

    public IEnumerator StartMasterServer(WWW masterServerWWW)
    {
        var wwwTimeout = 5f;
        Debug.Log("Downloading Master Server");
        float elapsed = 0;
        // Waits in fixed 0.1 s steps for up to 5 s and stops early once the request is done and
        // has text.
        while (elapsed < wwwTimeout && (!masterServerWWW.isDone || string.IsNullOrEmpty(masterServerWWW.text)))
        {
            elapsed += 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        // A failed request is done with no text; it is tried again like one that timed out.
        if(!masterServerWWW.isDone || string.IsNullOrEmpty(masterServerWWW.text))
        {
            masterServerWWW.Dispose();
            // The count is checked before it is increased, so the first retry goes to the main
            // host again, the second to the backup, and so on.
            if (retry % 2 == 0)
            {
                masterServerWWW = new WWW("http://masterserver.example/masterserver.xml?nocache=" + UnityEngine.Random.Range(1, 10000000));
            }
            else
            {
                masterServerWWW = new WWW("http://masterserver-backup.example/masterserver.xml?nocache=" + UnityEngine.Random.Range(1, 10000000));
            }
            retry++;
            // Each retry starts a new coroutine and ends this one, so attempts go on until a
            // download succeeds.
            StartCoroutine(StartMasterServer(masterServerWWW));
            yield break;
        }
        {
            string masterserverText = masterServerWWW.text;

            Debug.LogFormat("Master Server Received: {0}", masterserverText);

            // Only root and the flag are written on the worker thread, and all Unity work waits
            // for Update. If deserializing throws, the flag stays false and no servers are ever
            // listed.
            ThreadPool.QueueUserWorkItem(e =>
            {
                try
                {
                    // DTDs are rejected and no resolver is set, so parsing uses only the
                    // downloaded text.
                    var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader xmlReader = XmlReader.Create(new StringReader(masterserverText), readerSettings))
                    {
                        root = (MasterServerRoot)masterserverSerializer.Deserialize(xmlReader);
                    }
                    masterServerDeserialized = true;

                    Debug.Log("Master Server Deserialized");
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            });
        }
    }

    private void ParseMasterServer()
    {
        // Set first, so Update calls this only once even if something below throws.
        loaded = true;
        try
        {
            // A missing list makes this foreach throw into the outer catch, which also skips
            // building the server list.
            foreach (var adSettings in root.AdsConfiguration)
            {
                try
                {
                    AdMob = adSettings.AdMob;
                    Amazon = adSettings.Amazon;
                    Unity = adSettings.Unity;
                    NoAds = adSettings.NoAds;
                    ExitAdFrequency = adSettings.ExitAdFrequency;
                    // Example: stored 3 and downloaded 5 resets the counters and stores 5.
                    // Downloaded 2 does not reset them, but 2 is still stored below.
                    if (PlayerPrefs.GetFloat("timestamp", 0) < adSettings.TimeStamp)
                    {
                        PlayerPrefs.SetFloat("ad_count_amazon", 0);
                        PlayerPrefs.SetFloat("ad_count_admob", 0);
                        PlayerPrefs.SetFloat("ad_count_unity", 0);
                        PlayerPrefs.SetFloat("ad_count_no", 0);
                        PlayerPrefs.SetFloat("ad_count_exit", 1);
                        PlayerPrefs.SetFloat("ad_count_noexit", 1);
                    }
                    PlayerPrefs.SetFloat("timestamp", adSettings.TimeStamp);
                    PlayerPrefs.Save();
                    downloaded = true;
                    if(adSettings.LatestVersion > MultiplayerManagerEnhanced.version && !VersionInfoShown)
                    {
                        Debug.LogFormat("New Version Available! ({0})", adSettings.LatestVersion);
                        VersionInfoShown = true;
                        MenuManager.instance.GoToMenu(VersionUpdateMenu);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            foreach (var masterServerServer in root.ServerList)
            {
                try
                {
                    // No address or port check is made here; a bad value throws, and that entry is
                    // logged and skipped.
                    string[] serverIPSplit = masterServerServer.IP.Split(':');
                    IPAddress serverIPAddress = IPAddress.Parse(serverIPSplit[0]);

                    int serverPort = int.Parse(serverIPSplit[1]);

                    var serverEntry = new MasterServerEntry
                    {
                        IP = new IPEndPoint(serverIPAddress, serverPort),
                        Name = masterServerServer.Name,
                        Region = masterServerServer.Region
                    };

                    serverList.Add(serverEntry);
                    serverDictionary.Add(serverEntry.IP, serverEntry);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
        catch(Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Adds one fixed entry to both collections, the same way ParseMasterServer adds each
    /// downloaded server.
    /// </summary>
    private void AddTestServer()
    {
        var serverEntry = new MasterServerEntry
        {
            IP = new IPEndPoint(IPAddress.Parse("192.168.1.16"), 456),
            Name = "Test",
            Region = ServerRegion.Europe
        };

        serverList.Add(serverEntry);
        serverDictionary.Add(serverEntry.IP, serverEntry);
    }

    /// <summary>
    /// Keeps servers that answered both a ping and an info request, have a free slot and run the
    /// same version, then applies the optional filters. Returns the most populated server, or null
    /// if none qualify. Example: with joinEmpty false a server at 0/8 is skipped; with anyPing
    /// false a 250 ms ping is skipped.
    /// </summary>
    public MasterServerEntry AutoSelect(bool anyMode, bool anyPing, bool joinEmpty)
    {
        GameMode currentMode = GameModeSlider.GetCurrentMode();
        return serverList
            .Where(el => el.DetailsReceived &&
                        el.PingMeasured &&
                        el.Players < el.Slots &&
                        (joinEmpty || el.Players > 0) &&
                        (anyMode || el.Mode == currentMode) &&
                        el.Version == MultiplayerManagerEnhanced.version &&
                        (anyPing || el.Ping < 250))
            .OrderByDescending(el => el.Players)
            .FirstOrDefault();
    }

    /// <summary>
    /// Handles the datagram at once on the calling thread instead of queuing it.
    /// </summary>
    private void ReceiveMessage(byte[] data, IPEndPoint source)
    {
        var message = new Message
        {
            Data = data,
            Source = source
        };

        ProcessMessage(message);
    }

    private void ProcessMessage(Message message)
    {
        using (MemoryStream ms = new MemoryStream(message.Data))
        using (BinaryReader reader = new BinaryReader(ms))
        {
            // The first byte picks the handler, and unknown types are ignored. A Pong carries the
            // 32-bit ID that SendPing wrote.
            GameMessageType messageType = (GameMessageType)reader.ReadByte();
            switch (messageType)
            {
                case GameMessageType.Pong:
                    {
                        int id = reader.ReadInt32();
                        ReceivePong(id);
                        break;
                    }
                case GameMessageType.ServerInfo:
                    {
                        ProcessServerInfo(reader, message.Source);
                        break;
                    }
            }
        }
    }

    void Update()
    {
        if (!loaded && masterServerDeserialized)
        {
            ParseMasterServer();
        }
        if (loaded)
        {
            if (netClient != null && netClient.Started)
            {
                detailsElapsed -= Time.deltaTime;
                if (detailsElapsed < 0f)
                {
                    detailsElapsed = 1f;
                    PingAllServers();
                    foreach (var server in serverList)
                    {
                        SendServerInfoRequest(server.IP);
                    }
                }
                // Pongs are handled on the receive thread, so the list is locked.
                lock (pingRequests)
                {
                    for (int i = pingRequests.Count - 1; i >= 0; i--)
                    {
                        var request = pingRequests[i];

                        // 5 Second timeout
                        if (DateTime.Now - request.Time > TimeSpan.FromSeconds(5.0))
                        {
                            pingRequests.RemoveAt(i);
                        }
                    }
                }
            }
        }
    }

    private void ProcessServerInfo(BinaryReader reader, IPEndPoint source)
    {
        MasterServerEntry server;
        // Replies from endpoints that are not in the list are dropped before any field is read.
        serverDictionary.TryGetValue(source, out server);
        if (server != null)
        {
            // Fields are read in a fixed order: name, version, players, slots, then the mode as
            // one byte.
            string name = reader.ReadString();
            int gameVersion = reader.ReadInt32();
            int players = reader.ReadInt32();
            int slots = reader.ReadInt32();
            GameMode mode = (GameMode)reader.ReadByte();

            if (!server.DetailsReceived)
            {
                Debug.LogFormat("Received Details From Server: {0} : {1}", source, name);
            }

            server.Version = gameVersion;
            server.Players = players;
            server.Slots = slots;
            server.Mode = mode;

            server.DetailsReceived = true;
        }
    }

    private void PingAllServers()
    {
        foreach (var server in serverList)
        {
            // IDs go up per server, so one round over three servers uses three consecutive IDs.
            nextPingID++;
            lock (pingRequests)
            {
                // The request is stored before the packet is sent, so even a fast Pong finds it.
                pingRequests.Add(new PingRequest
                {
                    ID = nextPingID,
                    Time = DateTime.Now,
                    Server = server
                });
            }
            SendPing(server.IP, nextPingID);
        }
    }

    private void ReceivePong(int id)
    {
        lock (pingRequests)
        {
            // A match is removed, so a repeated Pong with the same ID changes nothing. Example: a
            // Pong 0.042 s after sending gives Ping 42.
            for (int i = pingRequests.Count - 1; i >= 0; i--)
            {
                var request = pingRequests[i];
                if (request.ID == id)
                {
                    float ping = (float)(DateTime.Now - request.Time).TotalSeconds;
                    pingRequests.RemoveAt(i);

                    request.Server.Ping = (int)(ping * 1000f);
                    request.Server.PingMeasured = true;
                }
            }
        }
    }

    private void SendServerInfoRequest(IPEndPoint serverIP)
    {
        // The request is a single type byte.
        using (MemoryStream ms = new MemoryStream(5))
        using (BinaryWriter writer = new BinaryWriter(ms))
        {
            writer.Write((byte)GameMessageType.ServerInfoRequest);

            var message = ms.ToArray();
            netClient.Send(message, serverIP, NetClientMessageType.Unreliable);
        }
    }

    private void SendPing(IPEndPoint serverIP, int id)
    {
        // The type byte is followed by the 4-byte ID that ReceivePong later matches.
        using (MemoryStream ms = new MemoryStream(5))
        using (BinaryWriter writer = new BinaryWriter(ms))
        {
            writer.Write((byte)GameMessageType.Ping);
            writer.Write(id);

            var message = ms.ToArray();
            netClient.Send(message, serverIP, NetClientMessageType.Unreliable);
        }
    }

    private IPAddress SolveIP(string serveraddress)
    {
        // Returns the first address DNS gives; if the lookup returns no addresses, the text is
        // parsed as a literal IP instead.
        IPHostEntry host = Dns.GetHostEntry(serveraddress);
        if (host.AddressList.Length > 0)
        {
            var ip = host.AddressList[0];

            Debug.LogFormat("Solved Dns {0} to {1}", serveraddress, ip);
            return ip;
        }
        return IPAddress.Parse(serveraddress);
    }

    public long UnixTimeNow()
    {
        // Gives whole seconds since the Unix epoch, with the fraction cut off.
        var timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
        return (long)timeSpan.TotalSeconds;
    }
}
