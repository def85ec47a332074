using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the example's scenes on the player loop, with the server stand-in in this process on free
/// loopback ports, WWW_HOST pointed at it and PlayerPrefs in a temporary file. What the game and the
/// server print is kept for the test to read.
/// </summary>
public sealed class Game : IDisposable
{
    static readonly StringBuilder printed = new StringBuilder();
    /// <summary>
    /// Printed and the constructor take lock (capture), the same monitor the synchronized wrapper
    /// holds during each write, so server threads cannot write while the buffer is read or cleared.
    /// </summary>
    static readonly TextWriter capture = TextWriter.Synchronized(new StringWriter(printed));

    public StandInServer Server;
    public string Xml;
    readonly string dir = Directory.CreateTempSubdirectory("game").FullName;
    readonly string[] serverArgs;

    public Game(params string[] serverArgs)
    {
        this.serverArgs = serverArgs;
        PlayerLoop.Reset();
        Console.SetOut(capture);
        Console.SetError(capture);
        lock (capture) printed.Clear();
        // The folder is new for each Game, so a test starts with no saved settings.
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(dir, "prefs.txt"));
        StartServer(0);
    }

    public static Game Boot(params string[] serverArgs)
    {
        Game game = new Game(serverArgs);
        game.Boot();
        return game;
    }

    public void Boot()
    {
        Example.Boot.Start();
        PlayerLoop.RunFor(0.1f);
    }

    public void StartServer(int udpPort)
    {
        Xml = Path.Combine(dir, "masterserver.xml");
        string repo = AppContext.BaseDirectory;
        // Walks up from the test binary's folder to the first ancestor holding
        // stubs/Server/masterserver.xml; past the root, GetDirectoryName gives null and
        // Path.Combine throws.
        while (!File.Exists(Path.Combine(repo, "stubs/Server/masterserver.xml")))
        {
            repo = Path.GetDirectoryName(repo);
        }
        // Overwrites the copy, so a second StartServer starts again from the unrewritten file; the
        // repository's own file is never edited.
        File.Copy(Path.Combine(repo, "stubs/Server/masterserver.xml"), Xml, true);
        string[] args = { "--udp", udpPort.ToString(), "--http", "0", "--xml", Xml };
        Server = new StandInServer(Concat(args, serverArgs));
        Server.Start();
        // Moves every :27015 in the copy to the server's real UDP port; with port 50123,
        // "host:27015" becomes "host:50123".
        File.WriteAllText(Xml, File.ReadAllText(Xml).Replace(":27015", ":" + Server.UdpPort));
        Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + Server.HttpPort);
    }

    public string Printed
    {
        get
        {
            lock (capture)
            {
                return printed.ToString();
            }
        }
    }

    public void Run(float seconds)
    {
        PlayerLoop.RunFor(seconds);
    }

    public void Until(Func<bool> condition, float timeoutSeconds = 10)
    {
        Assert.True(PlayerLoop.RunUntil(condition, timeoutSeconds), "timed out; output:\n" + Tail());
    }

    /// <summary>Console commands, 0.1 s apart as a user's taps are.</summary>
    public void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            // Each line takes 0.2 s of frames, 0.1 s before it runs and 0.1 s after, so its
            // effects have had frames to show when Do returns.
            PlayerLoop.RunFor(0.1f);
            DeviceConsole.Execute(line);
            PlayerLoop.RunFor(0.1f);
        }
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public static string Text(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    public static string TopMenu
    {
        get
        {
            // The last history entry is the menu on top; an empty history throws
            // ArgumentOutOfRangeException.
            return MenuManager.instance.navigationHistory[MenuManager.instance.navigationHistory.Count - 1].name;
        }
    }

    /// <summary>Taps the first server row and waits until the match scene has loaded its pool.</summary>
    public void Join()
    {
        Until(() => Find("Servers") != null);
        Do("tap Servers");
        Until(() => Find("ServerRow(Clone)") != null);
        Do("tap ServerRow(Clone)");
        // Waits up to 20 s for the HUD's score, the manager's private sceneInitialized flag and at
        // least one own cell.
        Until(() => ScoreText.instance != null && Private<bool>(MultiplayerManagerEnhanced.instance, "sceneInitialized")
            && MultiplayerManagerEnhanced.instance.ourPlayerEntities.Count > 0, 20);
    }

    /// <summary>
    /// The arena scene with a match manager whose server never answers, for feeding it updates.
    /// </summary>
    public MultiplayerManagerEnhanced Arena()
    {
        MultiplayerManagerEnhanced match = UnityEngine.Object.Instantiate(Example.Prefabs.MatchManager);
        match.serverIP = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 9);
        PlayerLoop.Frame();
        Application.LoadLevel(1);
        PlayerLoop.RunFor(0.1f);
        return match;
    }

    public static T Private<T>(object target, string field)
    {
        // GetField on the runtime type does not see private fields declared in a base class; a
        // missing field gives null, so GetValue throws NullReferenceException, and a wrong T
        // throws InvalidCastException.
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public static object Call(object target, string method, params object[] args)
    {
        // An overloaded name makes GetMethod throw AmbiguousMatchException, and an exception
        // inside the called method arrives wrapped in TargetInvocationException.
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }

    string Tail()
    {
        string text = Printed;
        // Keeps the last 4000 characters: of 10000 printed, the tail starts at index 6000.
        return text.Length > 4000 ? text.Substring(text.Length - 4000) : text;
    }

    static string[] Concat(string[] a, string[] b)
    {
        string[] result = new string[a.Length + b.Length];
        a.CopyTo(result, 0);
        // The fixed arguments come first and the test's own after them, as in --udp 0 --http 0
        // --xml path --mode Teams.
        b.CopyTo(result, a.Length);
        return result;
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Server.Dispose();
        // A delete that fails with IOException leaves the folder behind without failing the test.
        try
        {
            Directory.Delete(dir, true);
        }
        catch (IOException)
        {
        }
    }
}
