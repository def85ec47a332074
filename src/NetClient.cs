/*
 * Sends and receives framed UDP datagrams through one local socket. Start binds the socket, then
 * runs ReceiveLoop on a background thread and Resend on a timer. Because Send and Close come from
 * other threads, the pending list and the per-endpoint sequence and duplicate tables are touched
 * only under sync. Resend repeats each queued reliable packet until Unwrap receives its ack, while
 * Unwrap also acks incoming reliable packets, drops repeats and hands payloads to
 * OnMessageReceived. Send does nothing before Start or after Close.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// UDP over IPv4. Every datagram starts with one header byte. Reliable messages also carry this
/// client's session number and a sequence number per destination; they are resent every 200 ms
/// until the receiver acknowledges them, at most 50 times, and the receiver delivers each one once.
/// OnMessageReceived is called on the receive thread with the payload only.
/// </summary>
public class NetClient
{
    private const byte headerUnreliable = 0;
    private const byte headerReliable = 1;
    private const byte headerAck = 2;
    /// <summary>
    /// With 50 sends spaced 200 ms apart, an unacknowledged message is given up about ten seconds
    /// after its first send.
    /// </summary>
    private const int resendMilliseconds = 200;
    private const int maxSends = 50;

    /// <summary>
    /// A queued reliable message: its full packet, its destination, its sequence for that
    /// destination and how many times it has gone out.
    /// </summary>
    private class Outgoing
    {
        public IPEndPoint Destination;
        public int Sequence;
        public byte[] Packet;
        public int Sends;
    }

    /// <summary>
    /// Per source endpoint: the sender's session and the sequences already delivered from it.
    /// </summary>
    private class Seen
    {
        public int Session;
        public HashSet<int> Sequences = new HashSet<int>();
    }

    public Action<byte[], IPEndPoint> OnMessageReceived;

    private Socket socket;
    private Timer resendTimer;
    /// <summary>
    /// volatile, so ReceiveLoop sees Close clear it.
    /// </summary>
    private volatile bool started;
    private int port;
    /// <summary>
    /// Sent in every reliable packet so a receiver can tell a restarted client, whose sequences
    /// begin again at 1, from repeats.
    /// </summary>
    private readonly int session = new Random().Next();
    private readonly object sync = new object();
    private readonly List<Outgoing> outgoing = new List<Outgoing>();
    private readonly Dictionary<IPEndPoint, int> lastSequence = new Dictionary<IPEndPoint, int>();
    private readonly Dictionary<IPEndPoint, Seen> seen = new Dictionary<IPEndPoint, Seen>();

    public bool Started
    {
        get
        {
            return started;
        }
    }

    public int Port
    {
        get
        {
            return port;
        }
    }

    public void Start(int port = 0)
    {
        if (started)
        {
            return;
        }

        socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        socket.Bind(new IPEndPoint(IPAddress.Any, port));
        // With port 0 the system picks a free port, so the real one is read back here.
        this.port = ((IPEndPoint)socket.LocalEndPoint).Port;
        started = true;

        // A background thread does not keep the process alive.
        new Thread(ReceiveLoop) { IsBackground = true, Name = "NetClient " + this.port }.Start();
        resendTimer = new Timer(Resend, null, resendMilliseconds, resendMilliseconds);
    }

    public void Send(byte[] data, IPEndPoint endpoint, NetClientMessageType type)
    {
        if (!started)
        {
            return;
        }

        if (type == NetClientMessageType.Unreliable)
        {
            // Unreliable layout is header 0 then the payload, so 3 bytes of data make a 4-byte
            // datagram.
            byte[] packet = new byte[data.Length + 1];
            packet[0] = headerUnreliable;
            Buffer.BlockCopy(data, 0, packet, 1, data.Length);
            SendRaw(packet, endpoint);
            return;
        }

        Outgoing message = new Outgoing { Destination = endpoint, Sends = 1 };
        lock (sync)
        {
            int sequence;
            // A missing endpoint yields 0, so the first reliable message to each destination gets
            // sequence 1.
            lastSequence.TryGetValue(endpoint, out sequence);
            message.Sequence = sequence + 1;
            lastSequence[endpoint] = message.Sequence;
            // Reliable layout is header, 4-byte session, 4-byte sequence, then payload, so 3 bytes
            // of data make 12.
            message.Packet = new byte[data.Length + 9];
            message.Packet[0] = headerReliable;
            WriteInt(message.Packet, 1, session);
            WriteInt(message.Packet, 5, message.Sequence);
            Buffer.BlockCopy(data, 0, message.Packet, 9, data.Length);
            // The message is queued before its first send, so an ack that arrives at once still
            // finds it; Sends starts at 1 to count that send.
            outgoing.Add(message);
        }
        SendRaw(message.Packet, endpoint);
    }

    public void Close()
    {
        // Clearing started lets ReceiveLoop stop, and closing the socket ends its blocked
        // ReceiveFrom; queued messages are then dropped.
        started = false;
        if (resendTimer != null)
        {
            resendTimer.Dispose();
        }
        if (socket != null)
        {
            socket.Close();
        }
        lock (sync)
        {
            outgoing.Clear();
        }
    }

    private void Resend(object state)
    {
        List<Outgoing> due = new List<Outgoing>();
        lock (sync)
        {
            // Messages are dropped here before counting, so one sent 50 times is not sent again.
            outgoing.RemoveAll(m => m.Sends >= maxSends);
            foreach (Outgoing message in outgoing)
            {
                message.Sends++;
                due.Add(message);
            }
        }
        // The sends run outside the lock on a copy, so Send and Unwrap are not held up by socket
        // calls.
        foreach (Outgoing message in due)
        {
            SendRaw(message.Packet, message.Destination);
        }
    }

    /// <summary>
    /// Send errors, and sends after Close, are swallowed; reliable messages are still retried by
    /// Resend.
    /// </summary>
    private void SendRaw(byte[] packet, IPEndPoint endpoint)
    {
        try
        {
            socket.SendTo(packet, endpoint);
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private void ReceiveLoop()
    {
        // 65536 bytes holds any UDP payload.
        byte[] buffer = new byte[65536];
        while (started)
        {
            EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
            int length;
            try
            {
                length = socket.ReceiveFrom(buffer, ref remote);
            }
            catch (SocketException)
            {
                // Also how Linux reports an ICMP port-unreachable for an earlier send.
                continue;
            }
            catch (ObjectDisposedException)
            {
                // The socket was closed by Close.
                break;
            }

            IPEndPoint source = (IPEndPoint)remote;
            byte[] payload = Unwrap(buffer, length, source);
            if (payload != null && OnMessageReceived != null)
            {
                try
                {
                    // A throwing handler is logged so the receive thread keeps running.
                    OnMessageReceived(payload, source);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }
    }

    private byte[] Unwrap(byte[] buffer, int length, IPEndPoint source)
    {
        int offset = 1;
        if (length < 1)
        {
            return null;
        }

        // Every header other than 0 needs the 9-byte session and sequence prefix, so shorter
        // datagrams are dropped.
        if (buffer[0] != headerUnreliable)
        {
            if (length < 9)
            {
                return null;
            }
            int senderSession = ReadInt(buffer, 1);
            int sequence = ReadInt(buffer, 5);
            offset = 9;

            if (buffer[0] == headerAck)
            {
                lock (sync)
                {
                    // An ack echoes the session and sequence of the packet it answers, so it
                    // removes only this client's own message to that endpoint.
                    outgoing.RemoveAll(m => senderSession == session && m.Sequence == sequence && m.Destination.Equals(source));
                }
                return null;
            }

            // Every reliable copy is acked, repeats too, because an earlier ack may have been lost
            // and the sender would otherwise keep resending.
            byte[] ack = new byte[9];
            ack[0] = headerAck;
            Buffer.BlockCopy(buffer, 1, ack, 1, 8);
            SendRaw(ack, source);

            lock (sync)
            {
                Seen s;
                // A new session from the same endpoint resets its seen sequences.
                if (!seen.TryGetValue(source, out s) || s.Session != senderSession)
                {
                    s = new Seen { Session = senderSession };
                    seen[source] = s;
                }
                // Add returns false for a sequence already delivered, so the repeat is acked but
                // not passed on.
                if (!s.Sequences.Add(sequence))
                {
                    return null;
                }
            }
        }

        // The payload is copied out because buffer is reused for the next receive.
        byte[] payload = new byte[length - offset];
        Buffer.BlockCopy(buffer, offset, payload, 0, payload.Length);
        return payload;
    }

    /// <summary>
    /// BitConverter uses the machine's byte order, so both ends must share it.
    /// </summary>
    private static void WriteInt(byte[] buffer, int offset, int value)
    {
        BitConverter.TryWriteBytes(new Span<byte>(buffer, offset, 4), value);
    }

    private static int ReadInt(byte[] buffer, int offset)
    {
        return BitConverter.ToInt32(buffer, offset);
    }
}
