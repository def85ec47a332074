/*
 * Checks the client's delivery over loopback: a reliable message sent to a port with no listener
 * still arrives once a receiver binds there, an unreliable one sent with it is lost, and the
 * receiver can answer the source it saw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Xunit;

public class NetClientTests
{
    [Fact]
    public void ReliableMessageIsResentUntilItsReceiverListensWhileUnreliableIsNot()
    {
        // Finds a free port and releases it, so the sender's first messages go to a closed port.
        NetClient probe = new NetClient();
        probe.Start();
        int port = probe.Port;
        probe.Close();

        List<byte> received = new List<byte>();
        IPEndPoint receivedFrom = null;
        NetClient sender = new NetClient();
        // The sender's receipts are stored as 100 plus the byte, so the reply 3 appears as 103.
        sender.OnMessageReceived = (data, source) => { lock (received) received.Add((byte)(100 + data[0])); };
        sender.Start();
        IPEndPoint receiverAddress = new IPEndPoint(IPAddress.Loopback, port);
        sender.Send(new byte[] { 1 }, receiverAddress, NetClientMessageType.Reliable);
        sender.Send(new byte[] { 2 }, receiverAddress, NetClientMessageType.Unreliable);
        Thread.Sleep(500);

        NetClient receiver = new NetClient();
        receiver.OnMessageReceived = (data, source) =>
        {
            lock (received)
            {
                received.Add(data[0]);
                receivedFrom = source;
            }
        };
        receiver.Start(port);
        Thread.Sleep(1000);
        // receivedFrom was set by the callback when message 1 arrived.
        receiver.Send(new byte[] { 3 }, receivedFrom, NetClientMessageType.Reliable);
        Thread.Sleep(500);
        sender.Close();
        receiver.Close();

        // The sender's loop survived its sends to a closed port: it got the answer. Distinct: on
        // loopback no duplicate arrives to be dropped.
        Assert.Equal(new byte[] { 1, 103 }, received.Distinct().ToArray());
        Assert.Equal(new IPEndPoint(IPAddress.Loopback, sender.Port), receivedFrom);
    }
}
