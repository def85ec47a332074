// Stand-in for the game's live master server and purchase verification server (HTTP).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// A small HTTP/1.1 server on 127.0.0.1, one request a connection. GET of any path ending in
/// masterserver.xml gives the file as it is now (host and query ignored); POST of
/// verify-googleplay.php answers "false": every purchase is refused.
/// </summary>
internal class StandInHttp : IDisposable
{
    private readonly TcpListener listener;
    private readonly string xmlPath;

    public StandInHttp(int port, string xmlPath)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        this.xmlPath = xmlPath;
    }

    public int Port { get; private set; }

    public void Start()
    {
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(AcceptLoop) { IsBackground = true, Name = "StandInHttp" }.Start();
        StandInServer.Log("HTTP master and verification server on http://127.0.0.1:{0}/ serving {1}", Port, Path.GetFullPath(xmlPath));
    }

    public void Dispose()
    {
        listener.Stop();
    }

    private void AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(state => Serve(client));
        }
    }

    private void Serve(TcpClient client)
    {
        try
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                stream.ReadTimeout = 5000;
                string[] head = ReadHead(stream).Split("\r\n");
                string[] requestLine = head[0].Split(' ');
                string method = requestLine[0];
                string path = requestLine.Length > 1 ? requestLine[1].Split('?')[0] : "/";
                int length = 0;
                foreach (string line in head)
                {
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        length = int.Parse(line.Substring(15).Trim());
                    }
                }
                byte[] body = new byte[length];
                for (int read = 0; read < length;)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n <= 0)
                    {
                        break;
                    }
                    read += n;
                }

                int status = 404;
                string type = "text/plain";
                byte[] answer = Encoding.UTF8.GetBytes("not found");
                if (method == "GET" && path.EndsWith("masterserver.xml") && File.Exists(xmlPath))
                {
                    status = 200;
                    type = "text/xml";
                    answer = File.ReadAllBytes(xmlPath);
                }
                else if (method == "POST" && path.EndsWith("verify-googleplay.php"))
                {
                    status = 200;
                    answer = Encoding.UTF8.GetBytes("false");
                }
                StandInServer.Log("HTTP {0} {1} ({2} bytes) -> {3}, {4} bytes{5}", method, path, length, status, answer.Length,
                    status == 200 && method == "POST" ? ": false, purchase refused" : "");

                string header = string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                    status, status == 200 ? "OK" : "Not Found", type, answer.Length);
                byte[] headerBytes = Encoding.ASCII.GetBytes(header);
                stream.Write(headerBytes, 0, headerBytes.Length);
                stream.Write(answer, 0, answer.Length);
            }
        }
        catch (Exception e)
        {
            StandInServer.Log("HTTP request failed: {0}", e.Message);
        }
    }

    private static string ReadHead(Stream stream)
    {
        MemoryStream head = new MemoryStream();
        int matched = 0;
        while (matched < 4 && head.Length < 65536)
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                break;
            }
            head.WriteByte((byte)b);
            matched = (b == (matched % 2 == 0 ? '\r' : '\n')) ? matched + 1 : (b == '\r' ? 1 : 0);
        }
        return Encoding.ASCII.GetString(head.ToArray(), 0, (int)head.Length);
    }
}
