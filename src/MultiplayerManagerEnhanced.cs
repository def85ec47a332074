/*
 * Runs the client side of a multiplayer session over NetClient. The handshake sends ClientHello,
 * receives a client ID in ServerHello, sends ClientProperties, receives ServerProperties and then
 * requests a start. The first ServerUpdate loads scene 1. Incoming packets are read only up to
 * their type byte on the receive callback and queued under a lock; Update drains the queue on the
 * main thread. Server updates create, refresh and retire pooled Entity objects keyed by id, and
 * each frame the class also advances entities, expires pings, moves the camera and places the
 * joystick target. AfterCameraUpdate turns pointer and button input into a ClientUpdate packet
 * every 100 ms, and the best score is kept in PlayerPrefs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Image = UnityEngine.UI.Image;
using System.Collections;

/// <summary>
/// DontDestroyOnLoad keeps this component, and the connection it owns, alive through the level
/// load, and the static instance lets other components reach it.
/// </summary>
public class MultiplayerManagerEnhanced : MonoBehaviour
{
    /// <summary>
    /// Written into ClientHello. The server's reply status decides whether the handshake goes on or
    /// ConnectingMenu shows an error.
    /// </summary>
    public static readonly int version = 2;

    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy, so it always points at the most recently enabled
    /// manager.
    /// </summary>
    public static MultiplayerManagerEnhanced instance = null;

    /// <summary>
    /// These are static, so they outlive this component when EndGame destroys it. Unlike highscore,
    /// highscoreInThisSession is never written to PlayerPrefs.
    /// </summary>
    public static bool hasPlayedInThisSession = false;
    public static int highscoreInThisSession = 0;

    /// <summary>
    /// Every send targets this endpoint, and ReceiveMessage drops any packet whose source differs
    /// from it. Its value when Start runs therefore decides where the hello goes.
    /// </summary>
    public IPEndPoint serverIP;
    public ConnectionStatus connectionStatus = ConnectionStatus.None;
    public Entity playerPrefab;
    public GameMode gameMode;

    NetClient netClient;
    int clientID;

    /// <summary>
    /// The defaults describe a 20 Hz server (1 / 20 = 0.05 s). ProcessServerProperties replaces
    /// both with the server's value and keeps serverDt equal to 1 / tickrate.
    /// </summary>
    public float tickrate = 20;
    public float serverDt = 0.05f;

    public bool showNames;
    public bool doubleTapToSplit;
    public bool useJoystick;

    /// <summary>
    /// Recounted every frame as the Player entities that are still active after the removal passes.
    /// </summary>
    public int visiblePlayers;
    /// <summary>
    /// Both lists are rebuilt on every ServerUpdate. The ids come from the packet's owned-id list,
    /// and the entities are only those ids that also appear in that packet's entity records. The
    /// camera follows the average position of the entities.
    /// </summary>
    public List<Entity> ourPlayerEntities = new List<Entity>();
    public List<int> ourPlayerIds = new List<int>();

    /// <summary>
    /// A received packet whose type byte has already been consumed, so the reader sits at the start
    /// of the payload. ProcessMessage closes the stream and reader after handling it.
    /// </summary>
    private class Message
    {
        public IPEndPoint source;
        public BinaryReader reader;
        public MemoryStream stream;
        public GameMessageType type;
    }

    /// <summary>
    /// Filled from the NetClient callback and drained in Update. Every access is made inside
    /// lock(messages).
    /// </summary>
    List<Message> messages = new List<Message>();
    /// <summary>
    /// Stays null until OnLevelWasLoaded. Server updates, the only path that takes entities from
    /// the pool, run only once sceneInitialized is true, so the pool exists by then.
    /// </summary>
    Stack<Entity> entityPool = null;

    /// <summary>
    /// Gates entity work in Update. While it is false, ServerUpdate packets are held back instead
    /// of processed.
    /// </summary>
    bool sceneInitialized = false;
    /// <summary>
    /// Loaded from PlayerPrefs in Start and written back only in OnDestroy.
    /// </summary>
    int highscore;

    Dictionary<int, string> names = new Dictionary<int, string>();
    /// <summary>
    /// The dictionary and the list hold the same entities. ProcessServerUpdate adds to both
    /// together, and Update removes from both together.
    /// </summary>
    Dictionary<int, Entity> entityDictionary = new Dictionary<int, Entity>();
    FastList<Entity> entityList = new FastList<Entity>();

    /// <summary>
    /// Counts down to the next ping. nextPingID grows by one per ping, so ids stay unique within a
    /// run.
    /// </summary>
    float pingElapsed;
    int nextPingID;

    /// <summary>
    /// Pings that are still waiting for a pong. The receive thread reads this list in ReceivePong,
    /// so every access is locked.
    /// </summary>
    FastList<PingRequest> pingRequests = new FastList<PingRequest>();

    /// <summary>
    /// An id's first name is added once and never replaced. A later packet without a name for that
    /// id falls back to this entry.
    /// </summary>
    Dictionary<int, string> nameDictionary = new Dictionary<int, string>();
    
    /// <summary>
    /// firstUpdate stays true until the first ServerUpdate starts the level load. updateCode counts
    /// processed ServerUpdate packets and serves as a freshness stamp on entities. lastTick is the
    /// newest server tick applied.
    /// </summary>
    bool firstUpdate = true;
    int updateCode = 0;
    int lastTick = 0;

    /// <summary>
    /// Edge detection for death, so the game-over menu is scheduled once per transition from alive
    /// to dead.
    /// </summary>
    bool wasClientDead = false;

    float sendPositionElapsed;

    /// <summary>
    /// OnEnable runs before Start, so instance is already set when the client starts.
    /// </summary>
    void OnEnable()
    {
        instance = this;
    }

    void Start()
    {
        DontDestroyOnLoad(this);

        // The saved best score is read before the connection starts, so any score that arrives
        // later is compared against it.
        highscore = PlayerPrefs.GetInt("highscore", 0);
        ReloadSettings();

        StartCoroutine(StartClient());
    }

    /// <summary>
    /// Each setting is stored as an int where 1 means on. show_names defaults to on, and the other
    /// two default to off. The reload is then passed on to PingCounter and ElementLinks when they
    /// exist.
    /// </summary>
    public void ReloadSettings()
    {
        showNames = PlayerPrefs.GetInt("show_names", 1) == 1;
        doubleTapToSplit = PlayerPrefs.GetInt("double_tap_split", 0) == 1;
        useJoystick = PlayerPrefs.GetInt("use_joystick", 0) == 1;

        if (PingCounter.instance != null)
        {
            PingCounter.instance.ReloadSettings();
        }

        if (ElementLinks.instance != null)
        {
            ElementLinks.instance.ReloadSettings();
        }
    }

    /// <summary>
    /// Sets Connecting and sends the hello at once. The rest of the handshake is driven by replies
    /// in ProcessMessage. The single yield only makes this method a coroutine.
    /// </summary>
    IEnumerator StartClient()
    {
       netClient = new NetClient();
       netClient.OnMessageReceived = ReceiveMessage;
       netClient.Start();

       connectionStatus = ConnectionStatus.Connecting;

       SendClientHello();

       yield return null;
    }

    /// <summary>
    /// Also runs after EndGame's Destroy(this), so the best score is saved and the client is closed
    /// on both paths.
    /// </summary>
    void OnDestroy()
    {
        PlayerPrefs.SetInt("highscore", highscore);
        PlayerPrefs.Save();
        Disconnect();
        instance = null;
    }

    /// <summary>
    /// Sends the Disconnected packet while netClient is still open, then destroys this component,
    /// whose OnDestroy closes the client.
    /// </summary>
    public void EndGame()
    {
        SendDisconnected();
        Destroy(this);
    }

    /// <summary>
    /// Resends the start request with the same clientID and the current nick and skin from
    /// PlayerPrefs.
    /// </summary>
    public void RestartGame()
    {
        SendStartGameRequest();
    }

    /// <summary>
    /// Clearing sceneInitialized stops entity work in Update. Because firstUpdate is already false
    /// by then, later ServerUpdates are held in messagesToReturn.
    /// </summary>
    public void Disconnect()
    {
        connectionStatus = ConnectionStatus.Disconnected;
        sceneInitialized = false;

        if (netClient != null)
        {
            netClient.Close();
        }
    }

    /// <summary>
    /// Runs for the first ServerUpdate only. It marks the session as played, sets the status to
    /// Connected and begins loading the level. Updates that arrive before the load finishes are
    /// held back.
    /// </summary>
    void OnFirstUpdate()
    {
        hasPlayedInThisSession = true;
        connectionStatus = ConnectionStatus.Connected;
        PlayerPrefs.Save();
        StartCoroutine(StartLevel());
    }

    IEnumerator StartLevel()
    {
        // Loads build index 1 asynchronously. When it is done, OnLevelWasLoaded builds the entity
        // pool.
        AsyncOperation async = Application.LoadLevelAsync(1);
        yield return async;
    }

    /// <summary>
    /// Each level load builds a new pool before sceneInitialized lets server updates through.
    /// </summary>
    void OnLevelWasLoaded()
    {
        MakeEntityPool();
        sceneInitialized = true;
    }

    // Instantiate entity objects ahead of time for now...
    void MakeEntityPool()
    {
        // 1000 prefab instances are created up front and deactivated, so the first updates do not
        // pay for instantiation.
        entityPool = new Stack<Entity>(1000);

        for (int i = 0; i < 1000; i++)
        {
            Entity entity = Instantiate(playerPrefab);
            entity.gameObject.SetActive(false);
            entityPool.Push(entity);
        }
    }

    /// <summary>
    /// Falls back to Instantiate when the pool is empty. In both cases RestartEntity resets the
    /// entity before use. Entities released in Update are pushed back here, so the stack can grow
    /// past its first 1000 entries.
    /// </summary>
    Entity GetEntityFromPool()
    {
        Entity result;
        if (entityPool.Count > 0)
        {
            result = entityPool.Pop();
            result.gameObject.SetActive(true);
        }
        else
        {
            result = Instantiate(playerPrefab);
        }
        result.RestartEntity();
        return result;
    }

    /// <summary>
    /// Uses the first address DNS returns. The literal parse is only reached when the lookup yields
    /// an empty list.
    /// </summary>
    IPAddress SolveIP(string serveraddress)
    {
        IPHostEntry hostEntry = Dns.GetHostEntry(serveraddress);
        IPAddress result;

        if (hostEntry.AddressList.Length > 0)
        {
            result = hostEntry.AddressList[0];
            Debug.LogFormat("Solved Dns {0} to {1}", serveraddress, result);
        }
        else
        {
            result = IPAddress.Parse(serveraddress);
        }
        return result;
    }

    /// <summary>
    /// Runs as the NetClient callback, and the first byte of each packet is its type. Pong is
    /// handled at once, so the measured round trip does not wait for the next frame. Every other
    /// type is queued for Update.
    /// </summary>
    void ReceiveMessage(byte[] data, IPEndPoint source)
    {
        if (source.Equals(serverIP))
        {
            MemoryStream stream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(stream);
            GameMessageType type = (GameMessageType)reader.ReadByte();

            Message message = new Message()
            {
                source = source,
                reader = reader,
                stream = stream,
                type = type,
            };

            if (type == GameMessageType.Pong)
            {
                ProcessMessage(message);
            }
            else
            {
                lock (messages)
                {
                    messages.Add(message);
                }
            }
        }
        else
        {
            Debug.Log("Message Blocked!");
        }
    }

    /// <summary>
    /// ServerUpdates that arrive before the scene is ready are returned here and processed first
    /// next frame, ahead of newer packets, so their order is kept. messagesCopy is a reused work
    /// buffer.
    /// </summary>
    List<Message> messagesToReturn = new List<Message>(100);
    List<Message> messagesCopy = new List<Message>(100);
    
    /// <summary>
    /// Example: updates A and B arrive before the level loads. A starts the load, and B is returned
    /// each frame until OnLevelWasLoaded sets sceneInitialized. After that, B is processed before
    /// any packet received later.
    /// </summary>
    void Update()
    {
        messagesCopy.Clear();

        for (int i = 0; i < messagesToReturn.Count; i++)
        {
            messagesCopy.Add(messagesToReturn[i]);
        }

        // Cleared after copying, so a message goes back into this list only if it still cannot be
        // processed this frame.
        messagesToReturn.Clear();

        // The lock is held only while copying, which keeps the receive thread blocked for as short
        // a time as possible.
        lock (messages)
        {
            for (int i = 0; i < messages.Count; i++)
            {
                messagesCopy.Add(messages[i]);
            }
            messages.Clear();
        }

        for (int i = 0; i < messagesCopy.Count; i++)
        {
            Message m = messagesCopy[i];

            // Before the scene is ready, hello, properties and leaderboard messages are still
            // processed. Only ServerUpdate waits.
            if (!sceneInitialized && m.type == GameMessageType.ServerUpdate)
            {
                if (firstUpdate)
                {
                    firstUpdate = false;
                    OnFirstUpdate();
                    // The messages behind the first update in this frame are still handled.
                    continue;
                }
                else
                {
                    messagesToReturn.Add(m);
                }
            }
            else
            {
                ProcessMessage(m);
            }
        }

        // Entity handling, ping timing, the camera and the joystick all need the loaded scene and
        // the pool.
        if (!sceneInitialized)
        {
            return;
        }

        #region Entity Updates
        // The two passes run UpdateEntity and then LateUpdateEntity. The remove flag is checked in
        // both, so an entity flagged by the second pass is released instead of late-updated.
        visiblePlayers = 0;

        // Walking backwards keeps RemoveAt from shifting entries that have not been visited yet.
        for (int i = entityList.Count - 1; i >= 0; i--)
        {
            Entity entity = entityList[i];
            if (entity.remove)
            {
                // Dropping the id from the dictionary means a later record with the same id gets a
                // freshly restarted pooled entity.
                entityDictionary.Remove(entity.id);
                entityList.RemoveAt(i);
                entityPool.Push(entity);
                entity.gameObject.SetActive(false);
                continue;
            }

            entity.UpdateEntity();
        }

        for (int i = entityList.Count - 1; i >= 0; i--)
        {
            Entity entity = entityList[i];
            if (entity.remove)
            {
                entityDictionary.Remove(entity.id);
                entityList.RemoveAt(i);
                entityPool.Push(entity);
                entity.gameObject.SetActive(false);
                continue;
            }

            if (entity.type == EntityType.Player)
            {
                visiblePlayers += 1;
            }

            entity.LateUpdateEntity();
        }
        #endregion

        // Ping requests with no pong after 5 seconds are discarded so the list stays bounded when
        // packets are lost. Pongs are handled on the receive thread, so the list is locked.
        lock (pingRequests)
        {
            for (int i = pingRequests.Count - 1; i >= 0; i--)
            {
                PingRequest r = pingRequests[i];
                // Both the send time and this check use DateTime.Now, so the 5-second age is
                // measured in local wall-clock time.
                if (DateTime.Now - r.time > TimeSpan.FromSeconds(5.0f))
                {
                    pingRequests.RemoveAt(i);
                }
            }
        }

        UpdateSendingPing();
        UpdateCameraPosition();

        // The joystick target image is shown only while the joystick setting is on, and it is
        // hidden again every frame when the setting is off.
        if (useJoystick)
        {
            ElementLinks.instance.joystickTargetImage.gameObject.SetActive(true);
            UpdateVirtualJoystick();
        }
        else
        {
            ElementLinks.instance.joystickTargetImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The local position of the joystick scroll content, which is its offset from rest.
    /// </summary>
    Vector2 GetVirtualJoystickInputRaw()
    {
        return ElementLinks.instance.joystickScrollRect.localPosition;
    }


    /// <summary>
    /// Maps the stick offset to a screen point. The length is the offset divided by 60 and capped
    /// at 1, then scaled by half the screen size and 0.95. Example: on a 1920x1080 screen, an
    /// offset of (30,0) gives a length of 0.5 and newDestPos (960,0). pos is 960 × 0.5 × 0.95 =
    /// 456, so the target lands at (1416,540). A zero offset puts the target back at its local
    /// origin.
    /// </summary>
    void UpdateVirtualJoystick()
    {
        Vector2 direction = GetVirtualJoystickInputRaw();
        Vector2 normalizedDirection = direction.normalized;
        if (direction.magnitude > 0)
        {
            float length = direction.magnitude / 60;
            if (length > 1)
            {
                length = 1;
            }

            Vector2 newDestPos = new Vector2(Screen.width / 2 * normalizedDirection.x, Screen.height / 2 * normalizedDirection.y);
            Vector2 pos = newDestPos * length * 0.95f;
            ElementLinks.instance.joystickTargetImage.transform.position = new Vector2(Screen.width, Screen.height) / 2 + pos;
        }
        else
        {
            ElementLinks.instance.joystickTargetImage.GetComponent<RectTransform>().localPosition = Vector3.zero;
        }
    }


    /// <summary>
    /// Example: owned cells at (0,0) and (4,2) give a target of (2,1). While the camera target is
    /// still zero, the camera jumps straight to the average instead of travelling from its old
    /// place. With no owned entities, the target is left unchanged.
    /// </summary>
    void UpdateCameraPosition()
    {
        if (ourPlayerEntities.Count > 0)
        {
            Vector2 averagePosition = Vector2.zero;
            int count = 0;
            for (int i = 0; i < ourPlayerEntities.Count; i++)
            {
                averagePosition += (Vector2)ourPlayerEntities[i].transform.position;
                count += 1;
            }
            averagePosition /= count;
            if ((Vector2)Camera2DFollow.instance.target == Vector2.zero)
            {
                Vector3 position = Camera2DFollow.instance.transform.position;
                position.x = averagePosition.x;
                position.y = averagePosition.y;
                Camera2DFollow.instance.transform.position = position;
            }
            Camera2DFollow.instance.target = averagePosition;
        }
    }

    /// <summary>
    /// Sends one ping every 0.5 s. The request is recorded before sending, so a pong handled
    /// quickly on the receive thread still finds it.
    /// </summary>
    void UpdateSendingPing()
    {
        pingElapsed -= Time.deltaTime;
        if (pingElapsed <= 0.0f)
        {
            pingElapsed = 0.5f;
            lock (pingRequests)
            {
                pingRequests.Add(new PingRequest()
                {
                    id = nextPingID,
                    time = DateTime.Now,
                });
            }
            SendPing(nextPingID);
            nextPingID++;
        }
    }

    /// <summary>
    /// Dispatches on the type byte. A payload that is too short makes a reader call throw, which is
    /// logged here, so one bad packet does not stop the loop in Update.
    /// </summary>
    void ProcessMessage(Message message)
    {
        try
        {
            BinaryReader reader = message.reader;
            GameMessageType type = message.type;

            switch (type)
            {
                case GameMessageType.Ping:
                    {
                        int id = reader.ReadInt32();
                        SendPong(id);
                    }
                    break;

                case GameMessageType.Pong:
                    {
                        int id = reader.ReadInt32();
                        ReceivePong(id);
                    }
                    break;

                case GameMessageType.ServerUpdate:
                    ProcessServerUpdate(reader);
                    break;

                case GameMessageType.ClientUpdate:
                    break;

                case GameMessageType.LeaderboardsFFA:
                    ProcessLeaderboardsFFA(reader);
                    break;

                case GameMessageType.LeaderboardsTeam:
                    ProcessLeaderboardsTeam(reader);
                    break;

                // On success, the client ID read here is used by every later packet, and
                // ClientProperties is sent next. On failure, the status is shown and the
                // connection is marked disconnected.
                case GameMessageType.ServerHello:
                    {
                        Debug.Log("Server Hello!");
                        ServerHelloStatus status = (ServerHelloStatus)reader.ReadByte();
                        if (status == ServerHelloStatus.Success)
                        {
                            clientID = reader.ReadInt32();
                            SendClientProperties();
                        }
                        else
                        {
                            connectionStatus = ConnectionStatus.Disconnected;
                            ConnectingMenu.instance.ErrorDisconnect(status);
                        }
                    } break;

                // Uses the same status byte as ServerHello. Only on success is the rest of the
                // payload read.
                case GameMessageType.ServerProperties:
                    {
                        ServerHelloStatus status = (ServerHelloStatus)reader.ReadByte();
                        if (status == ServerHelloStatus.Success)
                        {
                            ProcessServerProperties(reader);
                        }
                        else
                        {
                            connectionStatus = ConnectionStatus.Disconnected;
                            ConnectingMenu.instance.ErrorDisconnect(status);
                        }
                    } break;
            }

            message.stream.Close();
            message.reader.Close();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// The payload is a float tickrate, then an int that is read and skipped, then a game mode
    /// byte. Example: a tickrate of 30 gives a serverDt of about 0.0333 s. The start request
    /// follows, which completes the handshake.
    /// </summary>
    void ProcessServerProperties(BinaryReader reader) {
        Debug.Log("Server Properties!");

        tickrate = reader.ReadSingle();
        serverDt = 1f / tickrate;
        reader.ReadInt32();
        gameMode = (GameMode)reader.ReadByte();
        SendStartGameRequest();
    }

    /// <summary>
    /// Computes the round trip in seconds from the stored send time. A pong for a request that
    /// already expired after 5 s matches nothing and is ignored.
    /// </summary>
    void ReceivePong(int id)
    {
        lock (pingRequests)
        {
            for (int i = pingRequests.Count - 1; i >= 0; i--)
            {
                PingRequest request = pingRequests[i];
                if (request.id == id)
                {
                    float ping = (float)(DateTime.Now - request.time).TotalSeconds;
                    pingRequests.RemoveAt(i);

                    if (PingCounter.instance != null)
                    {
                        PingCounter.instance.SetPing(ping);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Echoes the server's ping id back to it. The packet is 1 type byte plus a 4-byte int, which
    /// matches the capacity of 5.
    /// </summary>
    void SendPong(int id)
    {
        using (MemoryStream stream = new MemoryStream(5))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)GameMessageType.Pong);
                writer.Write(id);

                byte[] data = stream.ToArray();
                netClient.Send(data, serverIP, NetClientMessageType.Unreliable);
            }
        }
    }

    /// <summary>
    /// Uses the same 5-byte layout as SendPong. The server's Pong is matched to the id in
    /// ReceivePong.
    /// </summary>
    void SendPing(int id)
    {
        using (MemoryStream stream = new MemoryStream(5))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)GameMessageType.Ping);
                writer.Write(id);

                byte[] data = stream.ToArray();
                netClient.Send(data, serverIP, NetClientMessageType.Unreliable);
            }
        }
    }

    /// <summary>
    /// The layout is the type byte, clientID, the nick as a length-prefixed BinaryWriter string,
    /// and the skin int. It is sent after ServerProperties and again by RestartGame, and it is
    /// reliable.
    /// </summary>
    void SendStartGameRequest()
    {
        using (MemoryStream stream = new MemoryStream(64))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)GameMessageType.RequestClientStart);
                writer.Write(clientID);
                writer.Write(PlayerPrefs.GetString("Nick", string.Empty));
                writer.Write(PlayerPrefs.GetInt("skin", 0));
                Debug.Log("Sending StartGameRequest");

                byte[] data = stream.ToArray();
                netClient.Send(data, serverIP, NetClientMessageType.Reliable);
            }
        }
    }
    /// <summary>
    /// The hello carries only the type byte and version. clientID is still 0 at this point and is
    /// not included.
    /// </summary>
    void SendClientHello()
    {
        using (MemoryStream stream = new MemoryStream(256))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)GameMessageType.ClientHello);
                writer.Write(version);
                Debug.LogFormat("Sending SendClientHello to: {0}", serverIP);
                byte[] data = stream.ToArray();
                netClient.Send(data, serverIP, NetClientMessageType.Reliable);
            }
        }
    }

    /// <summary>
    /// Platforms not listed in the switch are sent as Unknown. Only Android adds a bool, and when
    /// it is true, two strings stored in PlayerPrefs follow, so the packet length depends on
    /// platform. The capacity of 20 is only an initial size, since MemoryStream grows as needed.
    /// </summary>
    void SendClientProperties() 
    {
        using (MemoryStream stream = new MemoryStream(20))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)GameMessageType.ClientProperties);
                writer.Write(clientID);

                Platform platform = Platform.Unknown;
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        platform = Platform.Android;
                        break;
                    case RuntimePlatform.IPhonePlayer:
                        platform = Platform.iOS;
                        break;
                    case RuntimePlatform.WP8Player:
                        platform = Platform.WindowsPhone;
                        break;
                }

                writer.Write((int)platform);
                writer.Write(Screen.width);
                writer.Write(Screen.height);
                if (platform == Platform.Android)
                {
                    bool premiumBought = StoreLogic.instance.IsPremiumBought();
                    writer.Write(premiumBought);
                    if (premiumBought)
                    {
                        string original_json = PlayerPrefs.GetString("premium_original_json", string.Empty);
                        string signature = PlayerPrefs.GetString("premium_signature", string.Empty);
                        writer.Write(original_json);
                        writer.Write(signature);
                    }
                }

                Debug.Log("Sending ClientProperties");
                byte[] data = stream.ToArray();
                netClient.Send(data, serverIP, NetClientMessageType.Reliable);
            }
        }
    }

    /// <summary>
    /// Sent unreliably just before this component is destroyed, so nothing resends it if it is
    /// lost.
    /// </summary>
    void SendDisconnected()
    {
        using (MemoryStream stream = new MemoryStream(10))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)GameMessageType.Disconnected);
                writer.Write(clientID);
                Debug.LogFormat("Sending Disconnected to: {0}", serverIP);

                byte[] data = stream.ToArray();
                netClient.Send(data, serverIP, NetClientMessageType.Unreliable);
            }
        }
    }

    /// <summary>
    /// Returns without reading when no leaderboard text exists, which is harmless because the
    /// message is closed afterwards anyway. Example: rank 1, score 120 and colour bytes 255,0,0
    /// produce "&lt;color=#ff0000ff&gt;1. 120&lt;/color&gt;".
    /// </summary>
    void ProcessLeaderboardsTeam(BinaryReader reader)
    {
        if (LeaderboardText.instance == null)
        {
            return;
        }

        int count = reader.ReadInt32();
        Text t = LeaderboardText.instance.GetComponent<Text>();
        t.text = string.Empty;
        for (int i = 0; i < count; i++)
        {
            int teamID = reader.ReadInt32();
            int score = reader.ReadInt32();
            byte r = reader.ReadByte();
            byte g = reader.ReadByte();
            byte b = reader.ReadByte();

            string toAdd = string.Format("<color=#{2:x2}{3:x2}{4:x2}ff>{0}. {1}</color>\n", i + 1, score, r, g, b);
            t.text += toAdd;
        }
    }

    /// <summary>
    /// The player's own row is drawn in a fixed highlight colour. When names are hidden, rows read
    /// "You" or "Anonymous" instead.
    /// </summary>
    void ProcessLeaderboardsFFA(BinaryReader reader)
    {
        if (LeaderboardText.instance == null)
        {
            return;
        }

        int count = reader.ReadInt32();
        Text t = LeaderboardText.instance.GetComponent<Text>();
        t.text = string.Empty;
        for (int i = 0; i < count; i++)
        {
            int cID = reader.ReadInt32();
            string name = reader.ReadString();

            if (!showNames)
            {
                if (cID == clientID)
                {
                    name = "You";
                }
                else
                {
                    name = "Anonymous";
                }
            }

            string toAdd;
            if (cID == clientID)
            {
                toAdd = string.Format("<color=#f0c30f>{0}. {1}</color>\n", i + 1, name);
            }
            else
            {
                toAdd = string.Format("{0}. {1}\n", i + 1, name);
            }

            t.text += toAdd;
        }
    }

    /// <summary>
    /// The 1.5-second wait lets the death play out in the scene before the game-over menu opens.
    /// </summary>
    IEnumerator DelayGameOverMenu()
    {
        yield return new WaitForSeconds(1.5f);
        MenuManager.instance.GoToMenu(GameOverMenu.gameOverMenu);
    }

    /// <summary>
    /// The packet is read in this order: flags, tick, score, camera size, owned ids, eat pairs,
    /// entity records, then ids with no changes. Every section is read whatever the tick is, so the
    /// reader stays aligned.
    /// </summary>
    void ProcessServerUpdate(BinaryReader reader)
    {
        // Every update, including a stale one, counts as a heartbeat.
        PingCounter.instance.Heartbeat();

        byte flags = reader.ReadByte();
        bool isPlayerDead = (flags & 1) != 0;
        // Goes up for every packet, stale ones included, so freshness is counted in packets rather
        // than ticks.
        updateCode += 1;

        int tick = reader.ReadInt32();
        int score = reader.ReadInt32();
        float cameraSize = reader.ReadSingle();

        // Score, camera size and the death flag are only applied for a tick newer than the last
        // one; an older or repeated tick still carries them, so they are always read.
        if (tick > lastTick)
        {
            if (isPlayerDead && wasClientDead == false)
            {
                StartCoroutine(DelayGameOverMenu());
            }

            wasClientDead = isPlayerDead;

            if (score > highscore)
            {
                highscore = score;
            }

            if (score > highscoreInThisSession)
            {
                highscoreInThisSession = score;
            }

            ScoreText.instance.GetComponent<Text>().text = score.ToString();
            Camera2DFollow.instance.SetOrthoSize(cameraSize);
        }

        ourPlayerIds.Clear();
        ourPlayerEntities.Clear();
        int playerIdCount = reader.ReadInt32();
        for (int i = 0; i < playerIdCount; i++)
        {
            int id = reader.ReadInt32();
            ourPlayerIds.Add(id);
        }

        // Each pair is an eater id followed by an eaten id. Die is called only when both ids are
        // known entities.
        int eatCount = reader.ReadInt32();
        for (int i = 0; i < eatCount; i++)
        {
            int eaterId = reader.ReadInt32();
            int eatenId = reader.ReadInt32();
            Entity eater;
            entityDictionary.TryGetValue(eaterId, out eater);
            Entity eaten;
            entityDictionary.TryGetValue(eatenId, out eaten);
            if (eater != null && eaten != null)
            {
                eaten.Die(eater);
            }
        }

        int count = reader.ReadInt32();

        for (int i = 0; i < count; i++)
        {
            // Flag bits: 1 means a name follows, 2 means virus, 4 means agitated and 8 means
            // point. Virus takes precedence over point when both are set.
            byte entityFlags = reader.ReadByte();
            bool hasName = ((entityFlags & 1) != 0);
            bool isVirus = ((entityFlags & 2) != 0);
            bool isAgitated = ((entityFlags & 4) != 0);
            bool isPoint = ((entityFlags & 8) != 0);
            EntityType type;
            if (isVirus)
            {
                type = EntityType.Virus;
            }
            else if (isPoint)
            {
                type = EntityType.Point;
            }
            else
            {
                type = EntityType.Player;
            }


            int id = reader.ReadInt32();
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float size = reader.ReadSingle();
            byte r = reader.ReadByte();
            byte g = reader.ReadByte();
            byte b = reader.ReadByte();

            // The skin int is present only in Player records, so reading it for other types would
            // misalign the stream.
            int skinId = 0;
            if (type == EntityType.Player)
            {
                skinId = reader.ReadInt32();
            }

            string name = null;
            if (hasName)
            {
                name = reader.ReadString();
                if (!nameDictionary.ContainsKey(id))
                {
                    nameDictionary.Add(id, name);
                }
            }
            else
            {
                nameDictionary.TryGetValue(id, out name);
            }

            Entity entity;

            // A new entity is placed directly at the reported position with half the reported
            // size. UpdateEntityDataEnhanced then receives the full size and the tick.
            bool isKnown = entityDictionary.TryGetValue(id, out entity);
            if (!isKnown)
            {
                entity = GetEntityFromPool();
                entity.id = id;
                entity.type = type;
                entityList.Add(entity);
                entityDictionary.Add(id, entity);
                entity.transform.position = new Vector2(x, y);
                entity.size = size * 0.5f;
            }

            entity.updateCode = this.updateCode;
            entity.isVirus = isVirus;
            entity.isAgitated = isAgitated;
            entity.color = new Color32(r, g, b, 255);
            entity.entityName = name;
            entity.skinId = skinId;
            entity.UpdateEntityDataEnhanced(new Vector2(x, y), size, tick);

            if (!isKnown)
            {
                entity.AfterFirstDataUpdate();
            }

            // Ownership is reset and then set from ourPlayerIds, which was already filled earlier
            // in this packet.
            entity.isOwnedByCurrentPlayer = false;

            if (ourPlayerIds.Contains(id))
            {
                ourPlayerEntities.Add(entity);
                entity.isOwnedByCurrentPlayer = true;
            }
        }

        // These ids only get their freshness stamp, which keeps them alive without new data.
        int endCount = reader.ReadInt32();
        for (int i = 0; i < endCount; i++)
        {
            int id = reader.ReadInt32();
            Entity entity;
            entityDictionary.TryGetValue(id, out entity);
            if (entity != null)
            {
                entity.updateCode = updateCode;
            }
        }

        if (tick > lastTick)
        {
            // Entities not stamped in the last 10 packets die. Example: with updateCode at 50, an
            // entity stamped at 39 dies because 39 < 40, while one stamped at 40 survives.
            for (int i = entityList.Count - 1; i >= 0; i--)
            {
                Entity entity = entityList[i];
                if (entity.updateCode < updateCode - 10)
                {
                    entity.Die(null);
                }
            }

            // Only a newer tick moves lastTick, so a late packet never lowers it.
            lastTick = tick;
        }
    }

    /// <summary>
    /// Input gathered between sends. The counters keep the split and send flags set on several
    /// packets in a row, so a single lost unreliable packet does not lose the press.
    /// </summary>
    private Vector3 pointPosition;
    private bool hasInput;
    private int splitCounter, sendCounter;

    /// <summary>
    /// The aim point is the joystick target when the joystick is used, and otherwise the
    /// JoystickPanel point, turned into world space by the main camera. Example: pressing Space
    /// sets splitCounter to 8, so the next 8 packets carry flag 1. The counter then goes negative,
    /// and a new press takes effect only once it is at or below 0.
    /// </summary>
    public void AfterCameraUpdate()
    {
        if (useJoystick)
        {
            hasInput = true;
            Image joystickTarget = ElementLinks.instance.joystickTargetImage;
            pointPosition = Camera.main.ViewportToWorldPoint(new Vector2(
                joystickTarget.transform.position.x / Screen.width, 
                joystickTarget.transform.position.y / Screen.height));
        }
        else if (JoystickPanel.instance.hasInput)
        {
            hasInput = true;
            pointPosition = Camera.main.ViewportToWorldPoint(JoystickPanel.instance.viewportPosition);
        }

        if (Input.GetKeyDown(KeyCode.Space) || CrossPlatformInputManager.GetButton("Split") || (!useJoystick && doubleTapToSplit && JoystickPanel.instance.doubleTap))
        {
            if (splitCounter <= 0)
            {
                splitCounter = 8;
            }
        }

        if (Input.GetKeyDown(KeyCode.W) || CrossPlatformInputManager.GetButton("Send"))
        {
            if (sendCounter <= 0)
            {
                sendCounter = 8;
            }
        }
        
        // Cleared each call, so one double tap is counted once.
        JoystickPanel.instance.doubleTap = false;

        sendPositionElapsed -= Time.deltaTime;
        if (sendPositionElapsed <= 0.0f)
        {
            byte flags = 0;

            if (splitCounter > 0)
            {
                flags |= 1;
            }
            if (sendCounter > 0)
            {
                flags |= 2;
            }
            // Both counters decrement even while idle, so they stay at or below 0 until the next
            // press.
            splitCounter -= 1;
            sendCounter -= 1;
            if (hasInput)
            {
                flags |= 4;
            }

            // That is 0.1 s between ClientUpdate packets.
            sendPositionElapsed = 100 / 1000f;
            SendClientUpdate(pointPosition.x, pointPosition.y, flags);
            flags = 0;
            // Cleared so that an interval with no input sends (0,0) with bit 4 unset.
            pointPosition = Vector3.zero;
            hasInput = false;
        }
    }

    /// <summary>
    /// Pre-incremented on send, so the first ClientUpdate carries 1 and each later one carries a
    /// higher value.
    /// </summary>
    int lastClientUpdateTick = 0;

    void SendClientUpdate(float x, float y, byte flag)
    {
        using (MemoryStream stream = new MemoryStream(40))
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write((byte)GameMessageType.ClientUpdate);
                writer.Write(clientID);
                writer.Write(++lastClientUpdateTick);
                writer.Write(flag);
                writer.Write(x);
                writer.Write(y);

                byte[] data = stream.ToArray();
                netClient.Send(data, serverIP, NetClientMessageType.Unreliable);
            }
        }
    }

    /// <summary>
    /// One outstanding ping, identified by its id and timed from its local send time.
    /// </summary>
    private class PingRequest
    {
        public DateTime time;
        public int id;
    }

    /// <summary>
    /// None until StartClient runs and Connecting after it. Connected is set on the first
    /// ServerUpdate, and Disconnected is set by Disconnect or by a failed hello or properties
    /// reply.
    /// </summary>
    public enum ConnectionStatus
    {
        None,
        Connecting,
        Connected,
        Disconnected,
    }
}
