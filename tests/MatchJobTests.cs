using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>The match jobs of JOBS.md, played from a join through the example's scenes.</summary>
public class MatchJobTests
{
    static MultiplayerManagerEnhanced Match
    {
        get
        {
            return MultiplayerManagerEnhanced.instance;
        }
    }

    static Vector3 Own
    {
        get
        {
            // Throws while the match has no own cell, since it reads index 0.
            return Match.ourPlayerEntities[0].transform.position;
        }
    }

    /// <summary>A match with the touch panel steering (not a first run, joystick off).</summary>
    static Game TouchMatch()
    {
        Game g = new Game();
        // Written after new Game(), which gives PlayerPrefs its fresh file, and before Boot.
        PlayerPrefs.SetInt("highscore", 1);
        PlayerPrefs.SetInt("use_joystick", 0);
        g.Boot();
        g.Join();
        return g;
    }

    static int Count(Game g, string text)
    {
        // The number of pieces after Split, minus one, is the number of non-overlapping matches:
        // "a x b x" split on "x" gives three pieces, so 2.
        return g.Printed.Split(text).Length - 1;
    }

    [Fact]
    public void J11_ArenaPlay()
    {
        using Game g = Game.Boot();
        g.Do("type NickField Cat");
        g.Join();
        g.Run(0.5f);

        Entity own = Match.ourPlayerEntities.Single();
        Entity[] cells = Object.FindObjectsOfType<Entity>();
        Assert.Equal(2, cells.Count(e => e.type == EntityType.Virus));
        Assert.True(cells.Count(e => e.type == EntityType.Point) > 100);
        Assert.Equal("Cat", own.nameTextMesh.text);
        Assert.True(own.nameTextMesh.gameObject.activeSelf);
        // Zoom follows cell size: with an aspect of 0.5625, newSize 10 gives 350 / 1.147 ≈ 305,
        // and Until waits for the camera to come within 1 unit of it.
        g.Until(() => Mathf.Abs(Camera.main.orthographicSize - (300 + own.newSize * 5) / Mathf.Sqrt(1 + Camera.main.aspect * Camera.main.aspect)) < 1);

        PlayerPrefs.SetInt("show_names", 0);
        Match.ReloadSettings();
        g.Run(0.1f);
        Assert.False(own.nameTextMesh.gameObject.activeSelf);

        Vector2 resolution = Find("HUD").GetComponent<CanvasScaler>().referenceResolution;
        g.Do("pinch 100");
        // Assert.Equal uses Vector2.Equals, an exact comparison rather than the approximate ==, so
        // pinch 100 must lower each axis by exactly 50.
        Assert.Equal(resolution - new Vector2(50, 50), Find("HUD").GetComponent<CanvasScaler>().referenceResolution);

        // Steered to the nearest food, the HUD shows a score above 0 that the server printed.
        Entity food = Object.FindObjectsOfType<Entity>().Where(e => e.type == EntityType.Point)
            .OrderBy(e => (e.transform.position - own.transform.position).sqrMagnitude).First();
        // Unit direction times 60, cut to ints for the command: a direction of (0, 1) becomes
        // "stick 0 60".
        Vector3 way = (food.transform.position - own.transform.position).normalized * 60;
        g.Do("stick " + (int)way.x + " " + (int)way.y);
        // Passes only when the HUD score is non-zero and the server printed that same score.
        g.Until(() => Text("Score") != "0" && g.Printed.Contains(": score " + Text("Score") + ", size"), 5);
    }

    [Fact]
    public void J12_Leaderboards()
    {
        using (Game g = new Game())
        {
            PlayerPrefs.SetInt("show_names", 0);
            g.Boot();
            g.Join();
            g.Until(() => Text("Leaderboard") == "<color=#f0c30f>1. You</color>\n", 3);
        }
        using (Game g = Game.Boot("--mode", "Teams"))
        {
            g.Join();
            g.Until(() => Text("Leaderboard").Contains("<color=#ff0000ff>") && Text("Leaderboard").Contains("<color=#0000ffff>"), 3);
            // Either team may lead; each of the two lines holds a team colour and a number.
            Assert.Matches(@"^<color=#(ff0000|0000ff)ff>1\. [0-9]+</color>\n<color=#(ff0000|0000ff)ff>2\. [0-9]+</color>\n$", Text("Leaderboard"));
        }
    }

    [Fact]
    public void J13_Steering()
    {
        using Game g = TouchMatch();
        float y = Own.y;
        // A 10-pixel drag from (360, 1250) must carry the cell more than 150 units up within 3 s.
        g.Do("touch 360 1250", "drag 360 1260");
        g.Until(() => Own.y > y + 150, 3);

        g.Do("release");
        g.Run(0.5f);
        y = Own.y;
        g.Run(0.5f);
        // Precision 0 compares after rounding to whole units, so the cell must stand still once
        // released.
        Assert.Equal(y, Own.y, 0);

        PlayerPrefs.SetInt("use_joystick", 1);
        Match.ReloadSettings();
        g.Do("stick 0 -60");
        // With the joystick on, stick 0 -60 must carry the cell 150 units below its stopped
        // position within 3 s.
        g.Until(() => Own.y < y - 150, 3);
    }

    [Fact]
    public void J14_SplitAndEject()
    {
        using Game g = TouchMatch();
        PlayerPrefs.SetInt("double_tap_split", 1);
        Match.ReloadSettings();

        g.Do("key Space", "key W");
        // Each action must show as a server line reporting its flag held for 8 updates.
        g.Until(() => g.Printed.Contains("splits: flag on 8 updates") && g.Printed.Contains("ejects mass: flag on 8 updates"), 3);
        g.Do("tap SplitLeft", "tap Eject");
        g.Until(() => Count(g, "splits: flag on 8") == 2 && Count(g, "ejects mass: flag on 8") == 2, 3);
        // Two touches 10 pixels apart and 0.2 s apart count as a double tap while double_tap_split
        // is 1, giving the third split.
        g.Do("touch 300 600", "release", "touch 310 610", "release");
        g.Until(() => Count(g, "splits: flag on 8") == 3, 3);
        g.Do("key Space", "key Space");
        g.Until(() => Count(g, "splits: flag on") == 4, 3);
        // The trailing space keeps counts such as 80 from matching: each of the four split lines
        // so far must report exactly 8 updates.
        Assert.Equal(4, Count(g, "splits: flag on 8 "));
    }

    [Fact]
    public void J15_Ping()
    {
        using Game g = TouchMatch();
        Assert.False(Find("Ping").GetComponent<Text>().enabled);
        int pings = Private<int>(Match, "nextPingID");
        // Two pings go out within 1.5 s, and no third follows in the next 0.3 s.
        g.Until(() => Private<int>(Match, "nextPingID") == pings + 2, 1.5f);
        g.Run(0.3f);
        Assert.Equal(pings + 2, Private<int>(Match, "nextPingID"));

        g.Do("tap Pause");
        g.Until(() => Find("Settings") != null);
        g.Do("tap Settings");
        g.Until(() => Find("ShowPingToggle") != null);
        g.Do("tap ShowPingToggle", "tap Close");
        g.Until(() => Find("Resume") != null);
        g.Do("tap Resume");
        // The toggle tap saves show_ping as 1 and shows the ping label with a whole number.
        Assert.Equal(1, PlayerPrefs.GetInt("show_ping"));
        Assert.True(Find("Ping").GetComponent<Text>().enabled);
        Assert.Matches("^PING: [0-9]+$", Text("Ping"));
        g.Until(() => g.Printed.Contains("answered ping"), 3);
    }

    [Fact]
    public void J16_ConnectionLost()
    {
        using Game g = TouchMatch();
        int port = g.Server.UdpPort;
        g.Server.Dispose();
        // After 3.5 s of silence Reconnecting is not yet shown; it must appear before 5 s, and the
        // lost-connection menu within a further 13 s.
        g.Run(3.5f);
        Assert.Null(Find("Reconnecting"));
        g.Until(() => Find("Reconnecting") != null, 1.5f);
        g.Until(() => TopMenu == "ConnectionLostMenu" && Find("ConnectionLostMenu") != null, 13);

        // Restarts on the same UDP port, so the client's stored endpoint reaches the new server;
        // WWW_HOST moves to its new HTTP port.
        g.StartServer(port);
        g.Until(() => Find("Reconnecting") == null && TopMenu == "HUD" && Find("ConnectionLostMenu") == null, 5);
    }

    [Fact]
    public void J17_DeathAndRestart()
    {
        using Game g = TouchMatch();
        // Picks the virus at y 5000 on the own cell's side of x 5000, turned into screen pixels
        // for the touch.
        Vector3 virus = new Vector3(Own.x < 5000 ? 4600 : 5400, 5000);
        Vector3 aim = Camera.main.WorldToScreenPoint(virus);
        g.Do("touch " + (int)aim.x + " " + (int)aim.y);
        g.Until(() => g.Printed.Contains("died on virus"), 5);
        // The game-over menu must not appear within 1.2 s of the death line but must by 2.2 s.
        g.Run(1.2f);
        Assert.Equal("HUD", TopMenu);
        g.Until(() => TopMenu == "GameOverMenu", 1);

        g.Do("release", "tap Restart");
        // The restart must show as a second "plays cell" line from the server.
        g.Until(() => Count(g, "plays cell") == 2 && TopMenu == "HUD" && Find("GameOverMenu") == null, 3);
    }

    [Fact]
    public void J18_LeaveMatch()
    {
        using Game g = new Game();
        PlayerPrefs.SetInt("highscore", 600);
        g.Boot();
        g.Join();
        PlayerPrefs.SetInt("highscore", 0);
        // The saved highscore is zeroed and the session best set to 300 mid-match, yet 600 must be
        // saved after exit.
        MultiplayerManagerEnhanced.highscoreInThisSession = 300;

        g.Do("pause");
        // The pause command stops time by setting timeScale to 0.
        Assert.Equal(0f, Time.timeScale);
        g.Do("resume");
        // After resume the pause menu is still on top; Escape then closes it to the HUD, which
        // must stay on top for 0.3 s.
        g.Until(() => TopMenu == "PauseMenu" && Find("Exit") != null);
        g.Do("key Escape");
        g.Until(() => TopMenu == "HUD" && Find("PauseMenu") == null);
        g.Run(0.3f);
        Assert.Equal("HUD", TopMenu);
        g.Do("tap Pause");
        g.Until(() => Find("Exit") != null);
        g.Do("tap Exit");
        g.Until(() => Find("MainMenu") != null);
        Assert.Contains("disconnected", g.Printed);
        Assert.Equal(2f, PlayerPrefs.GetFloat("ad_count_noexit"));
        Assert.Equal(600, PlayerPrefs.GetInt("highscore"));
        g.Until(() => TopMenu == "RateUsMenu", 2);
    }
}
