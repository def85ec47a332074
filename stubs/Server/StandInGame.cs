// Stand-in for the game's live game server (UDP): handshake, cells, food, viruses, leaderboards.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

/// <summary>
/// The arena is 0..10000 square. Cells start near (5000, 5000) on the viruses' line, food lies in
/// 4000..6000 and two viruses sit 400 units left and right of the centre. One lock guards
/// everything: message handling on the NetClient's thread and the 20 Hz tick on its own thread.
/// </summary>
internal class StandInGame : IDisposable
{
    private const float TickRate = 20f;
    private const float Speed = 300f;
    private const float StartSize = 60f;
    private const int FoodCount = 300;

    private readonly object sync = new object();
    private readonly NetClient net = new NetClient();
    private readonly Dictionary<IPEndPoint, StandInClient> clients = new Dictionary<IPEndPoint, StandInClient>();
    private readonly List<StandInEntity> entities = new List<StandInEntity>();
    private readonly HashSet<IPEndPoint> departed = new HashSet<IPEndPoint>();
    private readonly List<int> eats = new List<int>();
    private readonly Random random = new Random();
    private readonly int port;
    private readonly string name;
    private readonly GameMode mode;
    private readonly int slots;
    private readonly int version;
    private Thread thread;
    private volatile bool running;
    private int nextClientId = 1;
    private int nextEntityId = 1;
    private int tick;
    private int ticksRun;
    private int pingId;

    public StandInGame(Dictionary<string, string> options)
    {
        port = int.Parse(options["udp"]);
        name = options["name"];
        mode = (GameMode)Enum.Parse(typeof(GameMode), options["mode"], true);
        slots = int.Parse(options["slots"]);
        version = int.Parse(options["version"]);
    }

    public int Port
    {
        get
        {
            return net.Port;
        }
    }

    public void Start()
    {
        lock (sync)
        {
            for (int i = 0; i < FoodCount; i++)
            {
                AddFood();
            }
            NewEntity(StandInEntity.FlagVirus, 5400, 5000, 120, 51, 255, 51);
            NewEntity(StandInEntity.FlagVirus, 4600, 5000, 120, 51, 255, 51);
        }
        net.OnMessageReceived = Receive;
        net.Start(port);
        Log("UDP game server '{0}' on 127.0.0.1:{1}: {2}, {3} slots, version {4}", name, Port, mode, slots, version);
        Log("viruses (size 120) at (5400, 5000) and (4600, 5000); {0} food in 4000..6000", FoodCount);
        running = true;
        thread = new Thread(Loop) { IsBackground = true, Name = "StandInGame" };
        thread.Start();
    }

    public void Dispose()
    {
        running = false;
        if (thread != null)
        {
            thread.Join();
        }
        net.Close();
    }

    private void Loop()
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (long next = 0; running; next += 50)
        {
            lock (sync)
            {
                Tick();
            }
            Thread.Sleep((int)Math.Max(0, next + 50 - clock.ElapsedMilliseconds));
        }
    }

    private void Tick()
    {
        // Ticks follow the machine's clock, so they keep growing across a restart of the server
        // (the client takes score and camera size only from a newer tick).
        tick = Math.Max(tick + 1, (int)(Environment.TickCount64 / 50));
        ticksRun++;

        foreach (StandInClient client in clients.Values.ToList())
        {
            if (client.Silence.ElapsedMilliseconds > 10000)
            {
                Remove(client, "timed out");
            }
            else if (client.Cell != null)
            {
                UpdateCell(client, client.Cell);
            }
        }

        MemoryStream world = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(world);
        writer.Write(eats.Count / 2);
        eats.ForEach(writer.Write);
        writer.Write(entities.Count);
        entities.ForEach(e => e.Write(writer));
        writer.Write(0);
        eats.Clear();
        byte[] shared = world.ToArray();

        foreach (StandInClient c in clients.Values.Where(c => c.Started))
        {
            object[] own = c.Cell != null ? new object[] { 1, c.Cell.Id } : new object[] { 0 };
            Send(c.Endpoint, Message(GameMessageType.ServerUpdate, (byte)(c.Dead ? 1 : 0), tick, c.Score, c.CameraSize, own, shared));
        }
        if (ticksRun % 20 == 0)
        {
            SendLeaderboards(ticksRun % 100 == 0);
        }
        if (ticksRun % 40 == 0)
        {
            foreach (StandInClient c in clients.Values)
            {
                Send(c.Endpoint, Message(GameMessageType.Ping, ++pingId));
            }
        }
    }

    private void UpdateCell(StandInClient client, StandInEntity cell)
    {
        float dx = client.AimX - cell.X;
        float dy = client.AimY - cell.Y;
        float distance = (float)Math.Sqrt(dx * dx + dy * dy);
        if (client.HasAim && distance > 0)
        {
            float step = Math.Min(distance, Speed / TickRate);
            cell.X = Math.Clamp(cell.X + dx / distance * step, 0, 10000);
            cell.Y = Math.Clamp(cell.Y + dy / distance * step, 0, 10000);
        }

        for (int i = entities.Count - 1; i >= 0; i--)
        {
            StandInEntity other = entities[i];
            if (other.Flags == StandInEntity.FlagFood && cell.Touches(other, cell.Size / 2))
            {
                eats.AddRange(new[] { cell.Id, other.Id });
                entities.RemoveAt(i);
                AddFood();
                client.Score++;
                cell.Size = Math.Min(cell.Size + 2, 400);
                Log("client {0} '{1}' ate food {2}: score {3}, size {4}", client.Id, client.Nick, other.Id, client.Score, cell.Size);
            }
            else if (other.Flags == StandInEntity.FlagVirus && cell.Touches(other, (cell.Size + other.Size) / 2))
            {
                eats.AddRange(new[] { other.Id, cell.Id });
                entities.Remove(cell);
                client.Cell = null;
                client.Dead = true;
                Log("client {0} '{1}' died on virus {2} with score {3}", client.Id, client.Nick, other.Id, client.Score);
                return;
            }
        }
        client.CameraSize = 300 + cell.Size * 5;
    }

    private void SendLeaderboards(bool print)
    {
        List<StandInClient> players = clients.Values.Where(c => c.Started).OrderByDescending(c => c.Score).ThenBy(c => c.Id).ToList();
        byte[] data;
        string text;
        if (mode == GameMode.FFA)
        {
            List<StandInClient> top = players.Take(10).ToList();
            data = Message(GameMessageType.LeaderboardsFFA, top.Count, top.Select(c => new object[] { c.Id, c.Nick }).ToArray());
            text = string.Join(", ", top.Select(c => string.Format("{0} '{1}' {2}", c.Id, c.Nick, c.Score)));
        }
        else
        {
            int[] scores = new int[2];
            players.ForEach(c => scores[c.Team] += c.Score);
            int first = scores[1] > scores[0] ? 1 : 0;
            object[] rows = new[] { first, 1 - first }.Select(t => new object[] { t, scores[t], (byte)(255 - 255 * t), (byte)0, (byte)(255 * t) }).ToArray();
            data = Message(GameMessageType.LeaderboardsTeam, 2, rows);
            text = string.Format("red {0}, blue {1}", scores[0], scores[1]);
        }

        players.ForEach(c => Send(c.Endpoint, data));
        if (print && players.Count > 0)
        {
            Log("leaderboard ({0}): {1}", mode, text);
        }
    }

    private void Receive(byte[] data, IPEndPoint source)
    {
        lock (sync)
        {
            try
            {
                Handle(new BinaryReader(new MemoryStream(data)), source);
            }
            catch (EndOfStreamException)
            {
                Log("short message from {0} dropped", source);
            }
        }
    }

    private void Handle(BinaryReader reader, IPEndPoint source)
    {
        GameMessageType type = (GameMessageType)reader.ReadByte();
        StandInClient client;
        clients.TryGetValue(source, out client);
        if (client != null)
        {
            client.Silence.Restart();
        }

        switch (type)
        {
            case GameMessageType.ServerInfoRequest:
                Send(source, Message(GameMessageType.ServerInfo, name, version, clients.Count, slots, (byte)mode));
                break;
            case GameMessageType.Ping:
                Send(source, Message(GameMessageType.Pong, reader.ReadInt32()));
                break;
            case GameMessageType.Pong:
                Log("client {0} answered ping {1}", client == null ? -1 : client.Id, reader.ReadInt32());
                break;
            case GameMessageType.ClientHello:
                Hello(reader.ReadInt32(), source, client);
                break;
            case GameMessageType.ClientProperties:
                Properties(reader, source, client);
                break;
            case GameMessageType.RequestClientStart:
                StartClient(reader, source, client);
                break;
            case GameMessageType.ClientUpdate:
                ClientUpdate(reader, source, client);
                break;
            case GameMessageType.Disconnected:
                if (client != null)
                {
                    Remove(client, "disconnected");
                }
                break;
        }
    }

    private void Hello(int clientVersion, IPEndPoint source, StandInClient client)
    {
        ServerHelloStatus status = ServerHelloStatus.Success;
        if (clientVersion != version)
        {
            status = ServerHelloStatus.VersionError;
        }
        else if (client == null && clients.Count >= slots)
        {
            status = ServerHelloStatus.ServerFull;
        }
        else if (client == null)
        {
            client = new StandInClient { Id = nextClientId++, Endpoint = source };
            clients.Add(source, client);
        }

        Log("hello from {0} (version {1}): {2}{3} ({4}/{5} players)", source, clientVersion, status,
            client != null ? ", client " + client.Id : "", clients.Count, slots);
        object id = status == ServerHelloStatus.Success ? client.Id : new object[0];
        Send(source, Message(GameMessageType.ServerHello, (byte)status, id), NetClientMessageType.Reliable);
    }

    private void Properties(BinaryReader reader, IPEndPoint source, StandInClient client)
    {
        reader.ReadInt32();
        Platform platform = (Platform)reader.ReadInt32();
        string screen = reader.ReadInt32() + "x" + reader.ReadInt32();
        bool premium = platform == Platform.Android && reader.ReadBoolean();
        string purchase = premium ? string.Format(" (json {0} chars, signature {1} chars)", reader.ReadString().Length, reader.ReadString().Length) : "";
        if (client != null)
        {
            Log("client {0}: {1}, screen {2}, premium {3}{4}", client.Id, platform, screen, premium, purchase);
            Send(source, Message(GameMessageType.ServerProperties, (byte)ServerHelloStatus.Success, TickRate, 10, (byte)mode), NetClientMessageType.Reliable);
        }
    }

    private void StartClient(BinaryReader reader, IPEndPoint source, StandInClient client)
    {
        reader.ReadInt32();
        string nick = reader.ReadString();
        int skin = reader.ReadInt32();
        if (client != null)
        {
            client.Nick = nick;
            client.Skin = skin;
            client.Started = true;
            if (client.Cell == null)
            {
                Spawn(client);
            }
            Log("client {0} '{1}' (skin {2}) plays cell {3} at ({4:0}, {5:0})", client.Id, nick, skin, client.Cell.Id, client.Cell.X, client.Cell.Y);
        }
    }

    private void ClientUpdate(BinaryReader reader, IPEndPoint source, StandInClient client)
    {
        int id = reader.ReadInt32();
        int sequence = reader.ReadInt32();
        byte flags = reader.ReadByte();
        if (client == null && departed.Contains(source))
        {
            return;
        }
        if (client == null)
        {
            // A client still playing after this server restarted is taken back with its id.
            client = new StandInClient { Id = id, Endpoint = source, Started = true };
            clients.Add(source, client);
            nextClientId = Math.Max(nextClientId, id + 1);
            Spawn(client);
            Log("updates from unknown {0}: taken back as client {1} with cell {2}", source, id, client.Cell.Id);
        }
        if (sequence <= client.LastUpdate)
        {
            return;
        }

        client.LastUpdate = sequence;
        client.HasAim = (flags & 4) != 0;
        client.AimX = reader.ReadSingle();
        client.AimY = reader.ReadSingle();
        for (int bit = 0; bit < 2; bit++)
        {
            if ((flags & (1 << bit)) != 0)
            {
                client.FlagRuns[bit]++;
            }
            else if (client.FlagRuns[bit] > 0)
            {
                Log("client {0} '{1}' {2}: flag on {3} updates (not rebuilt here)", client.Id, client.Nick, bit == 0 ? "splits" : "ejects mass", client.FlagRuns[bit]);
                client.FlagRuns[bit] = 0;
            }
        }
    }

    private void Remove(StandInClient client, string why)
    {
        clients.Remove(client.Endpoint);
        departed.Add(client.Endpoint);
        entities.Remove(client.Cell);
        Log("client {0} '{1}' {2} ({3}/{4} players)", client.Id, client.Nick, why, clients.Count, slots);
    }

    private void Spawn(StandInClient client)
    {
        client.Cell = NewEntity(StandInEntity.FlagName, Next(4850, 5150), 5000, StartSize, Color(), Color(), Color());
        client.Cell.Owner = client;
        if (mode == GameMode.Teams)
        {
            client.Cell.R = (byte)(255 - 255 * client.Team);
            client.Cell.G = 0;
            client.Cell.B = (byte)(255 * client.Team);
        }
        client.Dead = false;
        client.Score = 0;
        client.CameraSize = 300 + StartSize * 5;
    }

    private void AddFood()
    {
        NewEntity(StandInEntity.FlagFood, Next(4000, 6000), Next(4000, 6000), 16, Color(), Color(), Color());
    }

    private StandInEntity NewEntity(byte flags, float x, float y, float size, byte r, byte g, byte b)
    {
        StandInEntity entity = new StandInEntity { Id = nextEntityId++, Flags = flags, X = x, Y = y, Size = size, R = r, G = g, B = b };
        entities.Add(entity);
        return entity;
    }

    private float Next(float min, float max)
    {
        return min + (float)random.NextDouble() * (max - min);
    }

    private byte Color()
    {
        return (byte)random.Next(80, 256);
    }

    private void Send(IPEndPoint to, byte[] data, NetClientMessageType type = NetClientMessageType.Unreliable)
    {
        net.Send(data, to, type);
    }

    /// <summary>
    /// The message type then each value in the protocol's encoding; arrays are written element by
    /// element (without a count).
    /// </summary>
    private static byte[] Message(GameMessageType type, params object[] values)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write((byte)type);
        Write(writer, values);
        return stream.ToArray();
    }

    private static void Write(BinaryWriter writer, object value)
    {
        if (value is byte)
        {
            writer.Write((byte)value);
            return;
        }
        if (value is int)
        {
            writer.Write((int)value);
            return;
        }
        if (value is float)
        {
            writer.Write((float)value);
            return;
        }
        string s = value as string;
        if (s != null)
        {
            writer.Write(s);
            return;
        }
        byte[] bytes = value as byte[];
        if (bytes != null)
        {
            writer.Write(bytes);
            return;
        }
        object[] values = value as object[];
        if (values != null)
        {
            foreach (object v in values)
            {
                Write(writer, v);
            }
        }
    }

    private static void Log(string format, params object[] args)
    {
        StandInServer.Log(format, args);
    }
}
