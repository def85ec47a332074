/*
 * Checks the rules behind the menu jobs by setting preferences, server lists and statics directly,
 * then calling the menu logic or running the loop. Server builds a detailed master-server entry on
 * loopback whose port serves as its id in the assertions; its defaults describe a measured FFA
 * server at version 2 with ping 50. Loaded boots the menu and waits for the master server download
 * that the ad weights and server list come from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Soomla.Store;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rules the menu-side jobs rest on.</summary>
public class MenuRuleTests
{
    static MasterServerEntry Server(int port, int players, GameMode mode = GameMode.FFA, int ping = 50, int version = 2, bool measured = true)
    {
        return new MasterServerEntry
        {
            IP = new IPEndPoint(IPAddress.Loopback, port), Name = "S" + port, Players = players, Slots = 10, Mode = mode, Ping = ping,
            Version = version, DetailsReceived = true, PingMeasured = measured,
        };
    }

    static Game Loaded()
    {
        Game g = Game.Boot();
        g.Until(() => GameMasterServer.instance.downloaded);
        return g;
    }

    [Fact]
    public void TheServerListIsAskedAgainAfterFiveSilentSecondsAlternatingWithTheBackupHost()
    {
        using Game g = new Game();
        // This listener accepts connections but never answers, so every list request is left
        // hanging.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
        List<string> hosts = new List<string>();
        Task.Run(() =>
        {
            while (true)
            {
                // Reads request header lines up to the blank line and records each Host value. The
                // loop never replies and runs until Stop makes the blocked accept throw.
                StreamReader request = new StreamReader(silent.AcceptTcpClient().GetStream());
                string line;
                while (!string.IsNullOrEmpty(line = request.ReadLine()))
                {
                    if (line.StartsWith("Host: "))
                    {
                        lock (hosts)
                        {
                            hosts.Add(line.Substring(6));
                        }
                    }
                }
            }
        });
        // The retry count is static, and it is zeroed so that earlier tests do not shift which
        // host comes next.
        GameMasterServer.retry = 0;
        g.Boot();
        g.Run(4.5f);
        // One request arrives in the first 4.5 s. By 14.5 s there are three, and the third goes to
        // the backup host.
        Assert.Single(hosts);
        g.Until(() => hosts.Count == 3, 10);
        Assert.Equal(new[] { "masterserver.example", "masterserver.example", "masterserver-backup.example" }, hosts);
        silent.Stop();
    }

    [Fact]
    public void AdsGoInOrderOfShortfallAndNeverToPremiumOwners()
    {
        using Game g = Loaded();
        PlayerPrefs.SetFloat("ad_count_admob", 6);
        PlayerPrefs.SetFloat("ad_count_amazon", 1);
        PlayerPrefs.SetFloat("ad_count_unity", 3);
        // Priority follows shortfall against the weights. For example, with weights of 40, 20, 20
        // and 20 over ten ads, the expected counts are 4, 2, 2 and 2. Against the actual 6, 1, 3
        // and 0, that gives shortfalls of -2, 1, -1 and 2, and sorting them in descending order
        // yields this list.
        Assert.Equal(new[] { "NoADS", "Amazon", "UnityADS", "AdMob" },
            ((IEnumerable)Call(AdHandler.instance, "CalculatePriorityList")).Cast<object>().Select(o => o.ToString()));
        AdHandler.instance.ShowDefaultAd();
        Assert.Equal(1f, PlayerPrefs.GetFloat("ad_count_no"));

        SoomlaStore.CompleteMarketPurchaseForTest("premium", "", "");
        AdHandler.instance.ShowDefaultAd();
        Assert.Equal(1f, PlayerPrefs.GetFloat("ad_count_no"));
        // After premium is owned, neither the counter nor the log moves, so there is one 'Showing
        // AD' line in total.
        Assert.Equal(1, g.Printed.Split("Showing AD").Length - 1);
    }

    [Fact]
    public void ExitAdsKeepToTheConfiguredFrequency()
    {
        using Game g = Loaded();
        PauseMenu menu = new GameObject("Pause").AddComponent<PauseMenu>();
        // At 1 shown and 1 skipped (J18's first exit) no ad shows; at 1 and 2 one does.
        PlayerPrefs.SetFloat("ad_count_noexit", 2);
        Assert.True(menu.ShowAd());
        Assert.Equal(2f, PlayerPrefs.GetFloat("ad_count_exit"));
    }

    [Fact]
    public void AutoSelectLoosensItsFiltersAndGivesUpWithTheInternetError()
    {
        using Game g = Loaded();
        GameMasterServer master = GameMasterServer.instance;
        master.serverList.Clear();
        master.serverList.AddRange(new[] { Server(1, 2), Server(2, 6, ping: 300), Server(3, 8, GameMode.Teams), Server(4, 9, version: 1),
            Server(5, 10), Server(6, 9, measured: false) });
        // Strict filters leave only server 1, because 2 has ping 300, 3 plays Teams, 4 is version
        // 1, 5 is full and 6 is unmeasured. Loosening admits 2 and then 3, and each time the
        // server with more players wins.
        Assert.Equal(1, master.AutoSelect(false, false, false).IP.Port);
        Assert.Equal(2, master.AutoSelect(false, true, false).IP.Port);
        Assert.Equal(3, master.AutoSelect(true, true, false).IP.Port);

        master.serverList.RemoveRange(0, 3);
        master.serverList.Add(Server(7, 0));
        // With only the version-1, full, unmeasured and empty servers left, only the third
        // argument admits a server: the empty one, port 7.
        Assert.Null(master.AutoSelect(true, true, false));
        Assert.Equal(7, master.AutoSelect(false, false, true).IP.Port);

        master.serverList.RemoveAt(3);
        // Removing port 7 leaves no eligible server. The coroutine keeps showing the connecting
        // text for 7.5 s, and the internet error appears within 1.5 s more.
        ConnectingMenu.instance.PrepareForConnection();
        ConnectingMenu.instance.StartCoroutine(ConnectingMenu.instance.AutoSelectServer());
        g.Run(7.5f);
        Assert.Equal(ConnectingMenu.instance.connectingToServerText, ConnectingMenu.instance.statusText.text);
        g.Until(() => ConnectingMenu.instance.statusText.text == ConnectingMenu.instance.InternetError, 1.5f);
    }

    [Fact]
    public void ServerRowsGoByPingWithFullServersAfterFreeOnes()
    {
        using Game g = Loaded();
        GameMasterServer.instance.serverList.Clear();
        GameMasterServer.instance.serverList.AddRange(new[] { Server(1, 1, ping: 80), Server(2, 10, ping: 30), Server(3, 2, ping: 30), Server(4, 0, ping: 10) });
        g.Do("tap Servers");
        g.Run(1.3f);

        Transform content = Find("Content").transform;
        // Rows are read in order of descending anchored y, skipping the NotFound placeholder. A
        // child without a ServerMenuEntry is recorded as port 0.
        int[] ports = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i)).Where(t => t.name != "NotFound")
            .OrderByDescending(t => t.GetComponent<RectTransform>().anchoredPosition.y)
            .Select(t => t.GetComponent<ServerMenuEntry>() == null ? 0 : t.GetComponent<ServerMenuEntry>().serverInfo.IP.Port).ToArray();
        Assert.Equal(new[] { 0, 4, 3, 2, 1 }, ports);
    }

    [Fact]
    public void MenuHistoryIgnoresTheTopMenuAndNeverPopsTheRoot()
    {
        using Game g = Loaded();
        MenuManager menus = MenuManager.instance;
        GameObject rate = MenuLogic.instance.rateUsMenu, update = GameMasterServer.instance.VersionUpdateMenu;
        menus.GoToMenu(rate);
        // Opening the menu that is already on top adds no second history entry.
        menus.GoToMenu(rate);
        g.Run(0.3f);
        menus.GoToMenu(update);
        g.Run(0.3f);
        Assert.Equal(new[] { "MainMenu", "RateUsMenu", "UpdateMenu" }, menus.navigationHistory.Select(m => m.name));
        Assert.False(rate.activeSelf);
        // The third menu in the history gets sorting order 3, and the menu beneath it is hidden.
        Assert.Equal(3, update.GetComponent<Canvas>().sortingOrder);

        menus.GoBack();
        g.Run(0.3f);
        Assert.True(rate.activeSelf);
        Assert.False(update.activeSelf);
        menus.GoBack();
        g.Run(0.3f);
        menus.GoBack();
        g.Run(0.3f);
        // Going back past the root leaves MainMenu as the only entry, active again.
        Assert.Equal("MainMenu", menus.navigationHistory.Single().name);
        Assert.True(Find("MainMenu").activeSelf);
    }
}
