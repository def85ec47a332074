// Stand-in for the game's live master, verification and game servers: options, start and stop.
using System;
using System.Collections.Generic;

/// <summary>
/// Options (defaults): --udp 27015 --http 8080 --xml stubs/Server/masterserver.xml --name Local
/// --mode FFA --slots 10 --version 2. Port 0 picks a free port.
/// </summary>
public class StandInServer : IDisposable
{
    private readonly StandInHttp http;
    private readonly StandInGame game;

    public StandInServer(string[] args)
    {
        Dictionary<string, string> options = new Dictionary<string, string>
        {
            { "udp", "27015" }, { "http", "8080" }, { "xml", "stubs/Server/masterserver.xml" },
            { "name", "Local" }, { "mode", "FFA" }, { "slots", "10" }, { "version", "2" },
        };
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string key = args[i].TrimStart('-');
            if (!options.ContainsKey(key))
            {
                throw new ArgumentException("Unknown option " + args[i]);
            }
            options[key] = args[i + 1];
        }

        http = new StandInHttp(int.Parse(options["http"]), options["xml"]);
        game = new StandInGame(options);
    }

    public int UdpPort
    {
        get
        {
            return game.Port;
        }
    }

    public int HttpPort
    {
        get
        {
            return http.Port;
        }
    }

    public void Start()
    {
        http.Start();
        game.Start();
    }

    public void Dispose()
    {
        http.Dispose();
        game.Dispose();
    }

    internal static void Log(string format, params object[] args)
    {
        Console.WriteLine("[server] " + string.Format(format, args));
    }
}
