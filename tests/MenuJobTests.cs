/*
 * Runs each menu-side job end to end. Preferences and environment variables are set before the
 * menu scene boots; then scripted taps, slides and key presses are issued while the loop runs. The
 * tests assert on scene objects, saved preferences and the lines the game printed. Several tests
 * reset the player loop and boot again in the same Game, so that a preference saved in the first
 * run can be seen to change the second. Find, Text and TopMenu come from the statically imported
 * Game.
 */
using System;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>The menu-side jobs of JOBS.md, each run from the example's scenes as a user drives them.</summary>
public class MenuJobTests
{
    [Fact]
    public void J01_GameStart()
    {
        using Game g = new Game();
        // These are set before Boot so that startup reads them. Volume is forced to 1 first, so
        // the 0 seen later can only come from the saved Sound preference.
        PlayerPrefs.SetString("Nick", "Ann");
        PlayerPrefs.SetInt("Sound", 0);
        AudioListener.volume = 1f;
        g.Boot();
        g.Run(0.5f);

        Assert.True(AdHandler.instance && StoreLogic.instance && Skin.instance && GameMasterServer.instance && MenuLogic.instance);
        Assert.Equal("MainMenu", TopMenu);
        Assert.Equal("Ann", Find("NickField").GetComponent<InputField>().text);
        // No joystick preference was set, and GetInt without a default gives 0, so this 1 was
        // written during startup.
        Assert.Equal(1, PlayerPrefs.GetInt("use_joystick"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(295f / 70f * (379f / 590f) / (720f / 1280f), Camera.main.orthographicSize, 3);
        Entity[] background = UnityEngine.Object.FindObjectsOfType<Entity>();
        Assert.Equal(100, background.Count(e => e.type == EntityType.Point));
        Assert.InRange(background.Count(e => e.type == EntityType.Virus), 1, 20);
    }

    [Fact]
    public void J02_Nickname()
    {
        using Game g = Game.Boot();
        g.Do("type NickField Bob");
        Assert.Equal("Bob", PlayerPrefs.GetString("Nick"));

        g.Join();
        Assert.Contains("'Bob' (skin 0) plays cell", g.Printed);

        PlayerLoop.Reset();
        // Reset followed by Boot starts the scene afresh, so the field can only show 'Bob' if the
        // value came back from the saved preference.
        g.Boot();
        g.Run(0.2f);
        Assert.Equal("Bob", Find("NickField").GetComponent<InputField>().text);
    }

    [Fact]
    public void J03_Settings()
    {
        using Game g = Game.Boot();
        g.Do("tap Settings");
        g.Until(() => TopMenu == "SettingsMenu" && Find("SoundToggle") != null);
        // One tap on each toggle flips every one from its default: sound 1, show_names 1,
        // double_tap_split 0, use_joystick 1, show_ping 0 and right_side_joystick 0 become the
        // values checked below.
        g.Do("tap SoundToggle", "tap ShowNamesToggle", "tap DoubleTapToggle", "tap JoystickToggle", "tap ShowPingToggle", "tap RightSideToggle");

        Assert.Equal(0f, AudioListener.volume);
        // A default of -1 makes an unsaved key fail the check instead of passing as 0.
        Assert.Equal(new[] { 0, 0, 1, 0, 1, 1 }, new[] { "Sound", "show_names", "double_tap_split", "use_joystick", "show_ping", "right_side_joystick" }
            .Select(key => PlayerPrefs.GetInt(key, -1)));
        // The preference file named by the PLAYERPREFS variable must already hold the new key, so
        // the toggles have been written to disk by this point.
        Assert.Contains("show_ping", File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS")));
    }

    [Fact]
    public void J04_SoundButton()
    {
        using Game g = Game.Boot();
        SoundButton button = Find("SoundButton").GetComponent<SoundButton>();
        g.Do("tap SoundButton");

        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
        Assert.Same(button.Mute, Find("Img").GetComponent<Image>().sprite);
        g.Do("tap SoundButton");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Same(button.On, Find("Img").GetComponent<Image>().sprite);
    }

    [Fact]
    public void J05_GameModeSlider()
    {
        using Game g = Game.Boot();
        Scrollbar slider = Find("GameModeSlider").GetComponent<Scrollbar>();
        g.Do("slide GameModeSlider 0.3");
        // Released at 0.3, the scrollbar snaps down to 0, which is Teams. Released at 0.6, it
        // snaps up to 1 and saves gamemode 1. Each snap happens within one second.
        g.Until(() => slider.value == 0f, 1);
        Assert.Equal(GameMode.Teams, GameModeSlider.GetCurrentMode());

        g.Do("slide GameModeSlider 0.6");
        g.Until(() => slider.value == 1f, 1);
        Assert.Equal(1, PlayerPrefs.GetInt("gamemode"));
    }

    [Fact]
    public void J06_MasterServer()
    {
        using Game g = new Game();
        // Raising LatestVersion in the served XML from 2 to 3 makes the download report a newer
        // version and open the update menu.
        File.WriteAllText(g.Xml, File.ReadAllText(g.Xml).Replace("<LatestVersion>2<", "<LatestVersion>3<"));
        PlayerPrefs.SetFloat("ad_count_admob", 7);
        // The flag is static, so it keeps its value from earlier tests run in the same process.
        GameMasterServer.VersionInfoShown = false;
        g.Boot();
        g.Until(() => GameMasterServer.instance.downloaded && TopMenu == "UpdateMenu");

        Assert.Equal(new[] { 40f, 20f, 20f, 20f, 50f }, new[] { GameMasterServer.instance.AdMob, GameMasterServer.instance.Amazon,
            GameMasterServer.instance.Unity, GameMasterServer.instance.NoAds, GameMasterServer.instance.ExitAdFrequency });
        // The first download resets the ad counter from 7 to 0 and saves the timestamp 1 read from
        // the data.
        Assert.Equal(0f, PlayerPrefs.GetFloat("ad_count_admob"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("timestamp"));
        MasterServerEntry server = GameMasterServer.instance.serverList.Single();
        g.Until(() => server.DetailsReceived && server.PingMeasured);
        Assert.Equal(("Local", 10, GameMode.FFA), (server.Name, server.Slots, server.Mode));

        PlayerPrefs.SetFloat("ad_count_admob", 7);
        PlayerLoop.Reset();
        g.Boot();
        g.Until(() => GameMasterServer.instance.downloaded);
        // After Reset and a second boot, the same download, with timestamp already 1, leaves the
        // counter at 7.
        Assert.Equal(7f, PlayerPrefs.GetFloat("ad_count_admob"));
    }

    [Fact]
    public void J07_ServerList()
    {
        using Game g = Game.Boot();
        g.Run(1.5f);
        g.Do("tap Servers");
        g.Run(0.5f);
        Assert.Null(Find("Content"));
        g.Run(0.7f);

        // The list starts scrolled to value 1. Its row shows the local server's name, a measured
        // ping, 0 of 10 players and FFA.
        Assert.Equal(1f, Find("ServerList").GetComponent<Scrollbar>().value);
        g.Until(() => Find("ServerRow(Clone)") != null);
        Assert.Equal("Local", Text("ServerName"));
        Assert.Matches("^Ping: [0-9]+$", Text("ServerPing"));
        Assert.Equal("0/10", Text("ServerPlayers"));
        Assert.Equal("FFA", Text("ServerMode"));
    }

    [Fact]
    public void J08_AutoPlay()
    {
        using Game g = Game.Boot();
        g.Do("tap Play");
        g.Until(() => TopMenu == "ConnectingMenu");
        // The ad shows while connecting, before the match manager exists and connects within 20 s.
        g.Until(() => g.Printed.Contains("Ad shown: AdMob"));
        g.Until(() => MultiplayerManagerEnhanced.instance != null
            && MultiplayerManagerEnhanced.instance.connectionStatus == MultiplayerManagerEnhanced.ConnectionStatus.Connected, 20);
        g.Until(() => ScoreText.instance != null, 2);
    }

    [Fact]
    public void J09_JoinChosenServer()
    {
        using Game g = Game.Boot();
        g.Do("tap Play");
        g.Until(() => g.Printed.Contains("Ad shown"));
        g.Do("tap Cancel", "tap Servers");
        g.Until(() => Find("ServerRow(Clone)") != null);
        g.Do("tap ServerRow(Clone)");
        // Splitting on 'Ad shown' into three pieces means two ads so far: one for Play and one for
        // the chosen server.
        g.Until(() => TopMenu == "ConnectingMenu" && g.Printed.Split("Ad shown").Length == 3);
        g.Run(1.6f);
        // 1.6 s after the second ad the match manager still does not exist, so the join waits
        // before connecting.
        Assert.Null(MultiplayerManagerEnhanced.instance);
        g.Until(() => MultiplayerManagerEnhanced.instance != null
            && MultiplayerManagerEnhanced.instance.connectionStatus == MultiplayerManagerEnhanced.ConnectionStatus.Connected, 5);
        Assert.DoesNotContain("AutoSelect", g.Printed);
    }

    [Fact]
    public void J10_HandshakeAndErrors()
    {
        using Game g = Game.Boot("--version", "3");
        ConnectingMenu connecting = ConnectingMenu.instance;
        g.Do("tap Servers");
        g.Until(() => Find("ServerRow(Clone)") != null);
        g.Do("tap ServerRow(Clone)");
        g.Until(() => connecting.statusText.text == connecting.VersionMismatch, 15);

        // On failure the load circle switches to the error sprite, its animator stops at speed 0,
        // and no match manager is spawned.
        Assert.Same(connecting.ErrorImage, connecting.LoadCircle.GetComponent<Image>().sprite);
        Assert.Equal(0f, connecting.LoadCircle.GetComponent<Animator>().speed);
        Assert.Contains("VersionError", g.Printed);
        Assert.Null(Find("MatchManager(Clone)"));
        g.Do("tap Cancel");
        // Three pieces around the request line mean the list was fetched twice: once at boot and
        // again on returning to the server menu.
        g.Until(() => TopMenu == "ServerMenu" && g.Printed.Split("GET /masterserver.xml").Length == 3, 6);
    }

    [Fact]
    public void J19_Skins()
    {
        using Game g = Game.Boot();
        g.Do("tap Skins");
        g.Until(() => Find("Skin2") != null);
        g.Run(0.2f);
        SkinEntry[] slots = UnityEngine.Object.FindObjectsOfType<SkinEntry>();
        Assert.Null(Find("Skin0").GetComponent<SkinEntry>().skinData);
        Assert.DoesNotContain("Missing Skin Slot", g.Printed);
        Assert.All(slots, s => Assert.Equal(s.isPremium, s.skinData != null && s.skinData.premium));

        SkinData premium = Find("PremiumSkin0").GetComponent<SkinEntry>().skinData;
        g.Do("tap PremiumSkin0");
        // Without a purchase, tapping a premium skin starts a store purchase that fails, and the
        // saved skin stays at 0.
        Assert.Contains("Store: purchase of premium not paid", g.Printed);
        Assert.Equal(0, PlayerPrefs.GetInt("skin"));

        int chosen = Find("Skin2").GetComponent<SkinEntry>().skinData.id;
        g.Do("tap Skin2");
        Assert.Equal(chosen, PlayerPrefs.GetInt("skin"));
        g.Until(() => TopMenu == "MainMenu");
        g.Run(0.2f);
        // Choosing Skin2 saves its id, returns to the main menu and shows that id on the preview
        // entity of the skins button.
        Assert.Equal(chosen, Find("Skins").GetComponent<EntitySkinButton>().previewEntity.skinId);

        Skin.instance.SelectSkin(premium);
        // A premium skin selected in code rather than through a slot is cleared back to no skin
        // within 3 s.
        g.Until(() => Skin.instance.currentSkin == null, 3);
    }

    [Fact]
    public void J20_Store()
    {
        using Game g = Game.Boot();
        g.Do("tap Skins");
        g.Until(() => Find("Buy") != null);
        g.Do("tap Buy", "tap Restore");
        Assert.Contains("Store: purchase of premium not paid", g.Printed);
        Assert.Contains("nothing to restore", g.Printed);
        Assert.False(StoreLogic.instance.IsPremiumBought());

        // With the server disposed, a completed market purchase counts as bought and hides both
        // store buttons.
        g.Server.Dispose();
        SoomlaStore.CompleteMarketPurchaseForTest("premium", "{\"productId\":\"premium\"}", "signature");
        g.Until(() => Find("Restore") == null && Find("Buy") == null);
        Assert.True(StoreLogic.instance.IsPremiumBought());

        g.StartServer(0);
        SoomlaStore.CompleteMarketPurchaseForTest("premium", "{\"productId\":\"premium\"}", "signature");
        // With a server running again, the same purchase goes to the verification script.
        // Afterwards premium reads as not bought, Buy returns and block_premium is 1.
        g.Until(() => g.Printed.Contains("verify-googleplay.php") && Find("Buy") != null);
        Assert.False(StoreLogic.instance.IsPremiumBought());
        Assert.Equal(1, PlayerPrefs.GetInt("block_premium"));
    }

    [Fact]
    public void J21_Ads()
    {
        using Game g = Game.Boot();
        g.Until(() => GameMasterServer.instance.downloaded);
        g.Run(0.2f);
        // Once the master server data is in, the interstitial has loaded. Showing the default ad
        // picks it and counts one view.
        Assert.True(AdHandler.admobInterstitial.IsLoaded());

        AdHandler.instance.ShowDefaultAd();
        Assert.Contains("Ad shown: AdMob", g.Printed);
        Assert.True(AdHandler.instance.IsShowing());
        Assert.Equal(1f, PlayerPrefs.GetFloat("ad_count_admob"));
    }

    [Fact]
    public void J22_MenuNavigation()
    {
        using Game g = Game.Boot();
        GameObject main = Find("MainMenu");
        g.Do("tap Settings");
        g.Until(() => !main.activeSelf);
        // History keeps the root MainMenu under the opened SettingsMenu, and a darkening image
        // fades in past alpha 0.4.
        Assert.Equal(new[] { "MainMenu", "SettingsMenu" }, MenuManager.instance.navigationHistory.Select(m => m.name));
        g.Until(() => UnityEngine.Object.FindObjectsOfType<DarkeningImage>().Single().color.a > 0.4f, 1);

        g.Do("pause");
        // Pause pops the top menu: MainMenu shows again, and SettingsMenu is gone from the scene
        // rather than merely hidden.
        g.Until(() => main.activeSelf && Find("SettingsMenu") == null);
        Assert.Equal("MainMenu", TopMenu);

        // In the menu scene Escape closes the top menu and MenuLogic quits the game.
        g.Do("tap Skins");
        g.Until(() => Find("SkinsMenu") != null);
        g.Do("key Escape");
        Assert.Equal("MainMenu", TopMenu);
        Assert.True(MenuLogic.instance == null);
    }

    [Fact]
    public void J23_MobileDataWarning()
    {
        // Setting CARRIER before boot brings up the data warning. The finally block clears the
        // variable so that later tests boot without it.
        Environment.SetEnvironmentVariable("CARRIER", "1");
        try
        {
            using Game g = Game.Boot();
            g.Run(0.3f);
            Assert.Equal("MainMenu", TopMenu);
            // The warning is not up at 0.3 s but opens within the following second.
            g.Until(() => TopMenu == "DataWarningMenu", 1);
            g.Do("tap DontShowAgain");
            Assert.Equal(1, PlayerPrefs.GetInt("hidedatawarning"));

            PlayerLoop.Reset();
            g.Boot();
            g.Run(1);
            // With hidedatawarning saved, a fresh boot stays on the main menu for a full second.
            Assert.Equal("MainMenu", TopMenu);
        }
        finally
        {
            Environment.SetEnvironmentVariable("CARRIER", null);
        }
    }

    [Fact]
    public void J24_Links()
    {
        using Game g = Game.Boot();
        g.Do("pause", "resume", "tap Facebook");
        // The app-scheme link is printed at once, and the web page follows within 3 s.
        Assert.Contains("fb://page/", g.Printed);
        g.Until(() => g.Printed.Contains("https://www.facebook.com/"), 3);

        MenuManager.instance.GoToMenu(MenuLogic.instance.rateUsMenu);
        g.Until(() => Find("Rate") != null);
        g.Do("tap Rate");
        Assert.Equal(1, PlayerPrefs.GetInt("rated"));
        Assert.Contains("market://details?id=", g.Printed);
    }

    [Fact]
    public void J25_MenuVisuals()
    {
        using Game g = Game.Boot();
        g.Run(1.5f);
        Assert.Null(Find("cl1"));
        // cl4's fade over the Hint ends at about 2.7 s of game time; after it only the copy sets the group's alpha.
        g.Until(() => Find("Hint") != null && Find("Hint").GetComponent<CanvasRenderer>().GetAlpha() == 1, 5);
        Assert.True(Find("cl1").GetComponent<Image>().canvasRenderer.GetAlpha() > 0);
        Find("Hint").GetComponent<CanvasRenderer>().SetAlpha(0.25f);
        PlayerLoop.Frame();
        // The CanvasGroup takes the renderer's alpha on the next frame.
        Assert.Equal(0.25f, Find("Hint").GetComponent<CanvasGroup>().alpha);

        Transform title = Find("Title").transform;
        Assert.Equal(16, title.childCount);
        Assert.Equal("CELLS", title.GetChild(3).GetComponent<TextMesh>().text);
        GameObject label = new GameObject("Label", typeof(TextMesh));
        label.GetComponent<TextMesh>().text = "Score";
        label.AddComponent<TextOutline>().outlineColor = Color.black;
        PlayerLoop.Frame();
        // Adding TextOutline to a new label creates at least eight children within one frame; the
        // eighth copies the text and takes the outline colour.
        Assert.Equal("Score", label.transform.GetChild(7).GetComponent<TextMesh>().text);
        Assert.Equal(Color.black, label.transform.GetChild(7).GetComponent<TextMesh>().color);
        Assert.True(Find("Background").transform.childCount > 1);
        Vector3 scale = Find("PulseSprite").transform.localScale;
        float alpha = Find("OutlineSprite").GetComponent<SpriteRenderer>().color.a;
        g.Run(0.3f);
        Assert.NotEqual(scale, Find("PulseSprite").transform.localScale);
        Assert.NotEqual(alpha, Find("OutlineSprite").GetComponent<SpriteRenderer>().color.a);

        g.Do("tap Hint");
        Assert.Equal(1, PlayerPrefs.GetInt("HideHint"));
        PlayerLoop.Reset();
        g.Boot();
        g.Run(2.5f);
        // Tapping the Hint saves HideHint, so after a fresh boot no cloud hint appears within 2.5
        // s.
        Assert.Null(Find("CloudHint"));
    }

    [Fact]
    public void J26_Screenshot()
    {
        using Game g = Game.Boot();
        g.Do("key F5");
        // Exactly one screenshot must match, so the file is deleted afterwards to leave none for
        // the next run.
        string shot = Assert.Single(Directory.GetFiles(".", "Screenshot_720x1280_*.png"));
        Assert.Matches(@"Screenshot_720x1280_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", shot);
        File.Delete(shot);
    }

    [Fact]
    public void J27_PublicCalls()
    {
        using Game g = Game.Boot();
        DirectionRing ring = new GameObject("Ring").AddComponent<DirectionRing>();
        ring.transform.localEulerAngles = new Vector3(0, 0, 350);
        // Going from 350 degrees to 10, the short way is 20 degrees through 0. After one frame z
        // must therefore lie above 350 or below 10, never around 180.
        ring.SetDirection(new Vector2(Mathf.Cos(10 * Mathf.Deg2Rad), Mathf.Sin(10 * Mathf.Deg2Rad)));
        PlayerLoop.Frame();
        float z = ring.transform.localEulerAngles.z;
        Assert.True(z > 350 || z < 10, "turned the long way: " + z);
        g.Until(() => Mathf.Abs(ring.transform.localEulerAngles.z - 10f) < 0.005f, 1);

        Skin skin = Skin.instance;
        int count = skin.skins.Count;
        skin.text = skin.text.Append(new Texture2D(8, 8)).ToArray();
        skin.ListFromTex();
        Assert.Equal(count + 1, skin.skins.Count);
        // A texture appended to text becomes a skin with the next id, count + 1, and GetNextID
        // then gives count + 2.
        Assert.Equal(count + 1, skin.skins.Last().id);
        Assert.Equal(count + 2, skin.GetNextID());
        skin.RandomizeList();
        // Randomizing changes only the order: once sorted, the ids are still 1 through count + 1.
        Assert.Equal(Enumerable.Range(1, count + 1), skin.skins.Select(s => s.id).OrderBy(id => id));

        DarkeningImage dark = new GameObject("Dark").AddComponent<DarkeningImage>();
        dark.color = new Color(0, 0, 0, 0.4f);
        // The darkening image blocks raycasts only from alpha 0.5 up; at 0.4, clicks pass through.
        Assert.False(dark.IsRaycastLocationValid(Vector2.zero, null));
        dark.color = new Color(0, 0, 0, 0.5f);
        Assert.True(dark.IsRaycastLocationValid(Vector2.zero, null));
        Assert.InRange(GameMasterServer.instance.UnixTimeNow() - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -1, 1);

        MenuLogic.instance.LoadLevel(0);
        GameObject oldMain = Find("MainMenu");
        g.Run(0.1f);
        // Reloading level 0 destroys the old MainMenu, which UnityEngine.Object's bool conversion
        // reports as false, and a new MainMenu takes its place.
        Assert.False(oldMain);
        Assert.NotNull(Find("MainMenu"));
    }
}
