// Scene 0, the menu, as the editor's scene file holds it.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class MenuScene
    {
        public static void Build()
        {
            // Prefabs.Build must run first: Cell, MatchManager, ServerRow and AutoRow are read
            // from its static fields below, and instantiating a null Cell would throw.
            float w = Screen.width, h = Screen.height;
            var camera = new GameObject("Main Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            camera.AddComponent<MenuCamera>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("LimitFrameRate").AddComponent<LimitFrameRate>();
            new GameObject("ScreenshotCapturer").AddComponent<ScreenshotCapturer>();
            new GameObject("AdHandler").AddComponent<AdHandler>();
            new GameObject("StoreLogic").AddComponent<StoreLogic>();
            var skin = new GameObject("Skin").AddComponent<Skin>();
            // Creates eight blank 256-pixel textures. ListFromTex must leave at least eight
            // entries in skins, or the index 7 below throws.
            skin.text = new Texture2D[8];
            for (int i = 0; i < skin.text.Length; i++)
            {
                skin.text[i] = new Texture2D(256, 256);
            }
            skin.ListFromTex();
            // Indices 5 and 6 become premium, 6 also gets a white border, and 7 is hidden;
            // SkinsMenu reads these flags to lay out its slots.
            skin.skins[5].premium = true;
            skin.skins[6].premium = true;
            skin.skins[6].whiteBorder = true;
            skin.skins[7].hidden = true;

            // These components exist before the menus are built, because button listeners such as
            // menuLogic.OpenRateUs bind to their instances and a null target would throw.
            var menuManager = new GameObject("MenuManager").AddComponent<MenuManager>();
            var menuLogic = new GameObject("MenuLogic").AddComponent<MenuLogic>();
            var connecting = new GameObject("Connection").AddComponent<ConnectingMenu>();
            var master = new GameObject("GameMasterServer").AddComponent<GameMasterServer>();
            var network = new GameObject("NetworkType").AddComponent<NetworkType>();
            Make.Darkening();
            new GameObject("EntityBackgroundSpawner").AddComponent<EntityBackgroundSpawner>().entityPrefab = Prefabs.Cell;
            Scenery();

            var serverMenu = ServerMenu();
            var settingsMenu = SettingsMenu();
            var skinsMenu = SkinsMenu(skin);

            // This submenu has no title and its close button reads Cancel. CancelConnecting is
            // that button's first listener, so it runs before the close.
            var connectingMenu = Make.Submenu("ConnectingMenu", null, "Cancel", connecting.CancelConnecting);
            // A full-screen Dim image sits under the status text, and MenuDarkening gets it with
            // alpha 0.6.
            var dim = Make.Image("Dim", connectingMenu.transform, 0, 0, w, h);
            var darkening = connectingMenu.AddComponent<MenuDarkening>();
            darkening.darkeningImage = dim;
            darkening.darkeningAlpha = 0.6f;
            connecting.statusText = Make.Text("Status", connectingMenu.transform, 0, 120, "");
            connecting.LoadCircle = Make.Image("LoadCircle", connectingMenu.transform, 0, -60, 120, 120).gameObject;
            connecting.LoadCircle.AddComponent<Animator>();
            connecting.finidngServerText = "Finding a server...";
            connecting.connectingToServerText = "Connecting to server...";
            connecting.serverFull = "The server is full.";
            connecting.VersionMismatch = "Version mismatch: please update the game.";
            connecting.Refused = "The server refused the connection.";
            connecting.Unknown = "Unknown error.";
            connecting.InternetError = "No server found: check your internet connection.";
            connecting.ErrorImage = Make.Sprite(120, 120, 100, "Error");
            connecting.LoadImaage = Make.Sprite(120, 120, 100, "Loading");
            // ConnectingMenu gets the match manager template, which lies under the inactive prefab
            // root.
            connecting.multiplayerManagerPrefab = Prefabs.MatchManager;

            // Three prompt submenus, each with one action button; they are handed to MenuLogic,
            // GameMasterServer and NetworkType at the end of Build.
            var rateUsMenu = Make.Submenu("RateUsMenu", "Enjoying the game? Rate us!");
            Make.Button("Rate", rateUsMenu.transform, 0, 0, 300, 120, menuLogic.OpenRateUs);
            var updateMenu = Make.Submenu("UpdateMenu", "A new version is available.");
            Make.Button("Update", updateMenu.transform, 0, 0, 300, 120, menuLogic.OpenUpdate);
            var warningMenu = Make.Submenu("DataWarningMenu", "You are on mobile data.");
            Make.Button("DontShowAgain", warningMenu.transform, 0, 0, 300, 120, network.DisableWarning);

            var main = Make.Menu("MainMenu", true);
            var canvas = main.GetComponent<Canvas>();
            // sortingOrder 1 draws the main menu above the canvases left at the default order 0.
            canvas.overrideSorting = true;
            canvas.sortingOrder = 1;
            var m = main.transform;
            // The nick field is an Image with an InputField. Its edited string is dropped, so
            // SaveNick gets no argument; MenuLogic is given the field as nickField at the end.
            var nick = Make.Image("NickField", m, 0, 330, 500, 80).gameObject;
            nick.AddComponent<InputField>().onEndEdit.AddListener(_ => menuLogic.SaveNick());
            // The main-menu buttons pass animated true, so each one gets an Animator and a
            // ButtonAnimator.
            Make.Button("Play", m, 0, 170, 400, 130, menuLogic.AutoPlay, true);
            Make.Button("Servers", m, -200, 0, 160, 120, () => menuManager.GoToMenu(serverMenu), true);
            var skins = Make.Button("Skins", m, 0, 0, 160, 120, () => menuManager.GoToMenu(skinsMenu), true);
            // The preview is a clone of the Cell template. With no parent it is active, unlike the
            // template under the inactive root.
            var preview = Object.Instantiate(Prefabs.Cell);
            preview.type = EntityType.Player;
            preview.showOnTop = true;
            preview.newSize = 1.2f;
            preview.color = new Color32(241, 152, 36, 255);
            preview.entityRenderer.ignoreWorld = true;
            skins.gameObject.AddComponent<EntitySkinButton>().previewEntity = preview;
            Make.Button("Settings", m, 200, 0, 160, 120, () => menuManager.GoToMenu(settingsMenu), true);
            // SoundButton holds the two icons and its click calls ChangeSound; the Img child is a
            // 64-pixel image inside the 100-pixel button.
            var sound = Make.Button("SoundButton", m, -280, -560, 100, 100, null, true);
            var soundButton = sound.gameObject.AddComponent<SoundButton>();
            soundButton.On = Make.Sprite(64, 64, 100, "SoundOn");
            soundButton.Mute = Make.Sprite(64, 64, 100, "SoundMute");
            Make.Image("Img", sound.transform, 0, 0, 64, 64);
            sound.onClick.AddListener(soundButton.ChangeSound);
            // The mode slider is an Image with a Scrollbar, and every change of the scroll value,
            // a float, goes to GameModeSlider.ChangeValue.
            var slider = Make.Image("GameModeSlider", m, 0, -180, 300, 60).gameObject;
            var mode = slider.AddComponent<GameModeSlider>();
            mode.scroll = slider.AddComponent<Scrollbar>();
            mode.scroll.onValueChanged.AddListener(mode.ChangeValue);
            Make.Button("Facebook", m, 280, -560, 100, 100, menuLogic.OpenFacebook, true);

            var cloud = Make.Ui("CloudHint", m, 150, 260, 300, 200).AddComponent<CloudAnim>();
            var parts = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // The four cloud parts grow along a diagonal: i = 0 gives cl1 at (-90, -60) sized
                // 40 by 30, and i = 3 gives cl4 at (90, 60) sized 100 by 75. All start inactive
                // for CloudAnim.
                parts[i] = Make.Image("cl" + (i + 1), cloud.transform, -90 + 60 * i, -60 + 40 * i, 40 + 20 * i, 30 + 15 * i).gameObject;
                parts[i].SetActive(false);
            }
            cloud.cl1 = parts[0];
            cloud.cl2 = parts[1];
            cloud.cl3 = parts[2];
            cloud.cl4 = parts[3];
            // The hint is a child of cl4, so it shows only while cl4 is active; tapping it calls
            // HideAnimator.
            var hint = Make.Ui("Hint", parts[3].transform, 0, 0, 300, 120);
            hint.AddComponent<SimpleRectSelection>();
            hint.AddComponent<Button>().onClick.AddListener(cloud.HideAnimator);
            hint.AddComponent<CanvasGroup>();
            hint.AddComponent<CanvasGroupAlphaFromRenderer>();
            Make.Text("HintText", hint.transform, 0, 0, "Type a name and tap Play!");

            // The wiring is done last, once every menu it refers to exists.
            menuManager.initialScreen = main;
            menuManager.waitTransistionTime = 0.1f;
            menuLogic.connectingMenu = connectingMenu;
            menuLogic.rateUsMenu = rateUsMenu;
            menuLogic.nickField = nick;
            master.VersionUpdateMenu = updateMenu;
            network.mobileDataWarningMenu = warningMenu;
        }

        static void Scenery()
        {
            var background = new GameObject("Background");
            // At z 10 the background is farther from the camera at z -10 than the title at 0 and
            // the sprites at 1. Its 512-pixel sprite at 100 pixels per unit is 5.12 units, which
            // becomes 20.48 after the scale of 4.
            background.transform.position = new Vector3(7.68f, 7.68f, 10);
            background.transform.localScale = new Vector3(4, 4, 1);
            background.AddComponent<SpriteRenderer>().sprite = Make.Sprite(512, 512);
            var scrolling = background.AddComponent<ScrollingBackground>();
            scrolling.gridX = 4;
            scrolling.gridY = 4;

            var title = new GameObject("Title");
            title.transform.position = new Vector3(0, 3.3f, 0);
            title.AddComponent<TextMesh>().text = "CELLS";
            title.AddComponent<TextOutline2>().pixelSize = 0.03f;

            var pulse = new GameObject("PulseSprite");
            pulse.transform.position = new Vector3(0, 1.3f, 1);
            pulse.AddComponent<SpriteRenderer>().sprite = Make.Sprite(300, 150);
            pulse.AddComponent<Pulse>();
            var outline = new GameObject("OutlineSprite");
            outline.transform.position = new Vector3(0, 1.3f, 1);
            outline.AddComponent<SpriteRenderer>().sprite = Make.Sprite(300, 150);
            outline.AddComponent<Outline>();
        }

        static GameObject ServerMenu()
        {
            var menu = Make.Submenu("ServerMenu", "Servers");
            // The list content starts inactive with zero height near the top of the menu, and
            // ServerMenu holds it as Content.
            var content = Make.Ui("Content", menu.transform, 0, 380, 640, 0);
            content.SetActive(false);
            menu.AddComponent<ServerMenu>().Content = content;
            var list = content.AddComponent<ServerContent>();
            list.MenuEntry = Prefabs.ServerRow;
            list.AutoEntry = Prefabs.AutoRow;
            list.elementsize = 120;
            list.offset = 10;
            // The NotFound label is a child of the content, so it is inactive whenever the content
            // is.
            list.NotFoundText = Make.Text("NotFound", content.transform, 0, -70, "No servers found.").gameObject;
            // A 900-pixel vertical Scrollbar at the right edge runs BottomToTop, with ServerList
            // on the same object.
            var bar = Make.Image("ServerList", menu.transform, 335, -100, 30, 900).gameObject;
            bar.AddComponent<Scrollbar>().direction = Scrollbar.Direction.BottomToTop;
            bar.AddComponent<ServerList>();
            return menu;
        }

        /// <summary>
        /// This method is public because ArenaScene also calls it; every call builds a new menu.
        /// </summary>
        public static GameObject SettingsMenu()
        {
            var menu = Make.Submenu("SettingsMenu", "Settings");
            var settings = menu.AddComponent<SettingsMenu>();
            // Rows 0 to 5 are filled in order. Each Toggle's bool goes to the SettingsMenu method
            // given, and the toggle is kept in the matching field.
            settings.soundToggle = Toggle(menu, "Sound", 0, settings.SoundToggle);
            settings.showNamesToggle = Toggle(menu, "ShowNames", 1, settings.ShowNamesToggle);
            settings.doubleTapDoggle = Toggle(menu, "DoubleTap", 2, settings.DoubleTapToggle);
            settings.useJoystickToggle = Toggle(menu, "Joystick", 3, settings.UseJoystickToggle);
            settings.showPingToggle = Toggle(menu, "ShowPing", 4, settings.ToggleShowPing);
            settings.rightSideJoystick = Toggle(menu, "RightSide", 5, settings.ToggleRightSideJoystick);
            return menu;
        }

        static Toggle Toggle(GameObject menu, string name, int row, UnityEngine.Events.UnityAction<bool> changed)
        {
            // Rows are 110 pixels apart starting from y 300, so row 0 is at 300 and row 5 at -250;
            // labels sit at x -100 and boxes at x 220.
            float y = 300 - 110 * row;
            Make.Text(name + "Label", menu.transform, -100, y, name);
            var toggle = Make.Image(name + "Toggle", menu.transform, 220, y, 90, 90).gameObject.AddComponent<Toggle>();
            toggle.onValueChanged.AddListener(changed);
            return toggle;
        }

        static GameObject SkinsMenu(Skin skin)
        {
            var menu = Make.Submenu("SkinsMenu", "Skins");
            // SkinContent collects every slot in entries, in the order Slot creates them.
            var content = menu.AddComponent<SkinContent>();
            // Premium slots go under this PremiumSkins container, which BuyPremiumButton also gets
            // below.
            var paid = Make.Ui("PremiumSkins", menu.transform, 0, -170, 640, 200);
            // normal starts at 1 because Skin0 is made before the loop and comes from none of
            // skin.skins.
            int normal = 1, premium = 0;
            Slot(content, "Skin0", menu.transform, -200, 300, false);
            foreach (var data in skin.skins)
            {
                if (data.hidden)
                {
                    continue;
                }
                if (data.premium)
                {
                    // premium++ and normal++ increment after their value is used, so the first
                    // premium slot is PremiumSkin0 at x -150 and the next is at 150.
                    Slot(content, "PremiumSkin" + premium, paid.transform, -150 + 300 * premium++, 0, true);
                }
                else
                {
                    // Slots fill three per row. With five plain skins, normal 1 and 2 sit at (0,
                    // 300) and (200, 300), then 3, 4 and 5 at (-200, 120), (0, 120) and (200,
                    // 120).
                    Slot(content, "Skin" + normal, menu.transform, -200 + 200 * (normal % 3), 300 - 180 * (normal++ / 3), false);
                }
            }
            // These lambdas read StoreLogic.instance only when clicked, not while the menu is
            // built.
            var buy = Make.Button("Buy", menu.transform, -150, -420, 260, 110, () => StoreLogic.instance.BuyPremium());
            var restore = Make.Button("Restore", menu.transform, 150, -420, 260, 110, () => StoreLogic.instance.RestorePurchases());
            var premiumButtons = menu.AddComponent<BuyPremiumButton>();
            premiumButtons.paidSkinsContainer = paid.GetComponent<RectTransform>();
            premiumButtons.paidSkinsButton = buy.gameObject;
            premiumButtons.paidSkinsRestoreButton = restore.gameObject;
            return menu;
        }

        static void Slot(SkinContent content, string name, Transform parent, float x, float y, bool premium)
        {
            // Makes a 160-pixel button whose SkinEntry gets the Cell template and isPremium.
            // Clicking it calls SkinSelected, and the entry is appended to content.entries.
            var button = Make.Button(name, parent, x, y, 160, 160, null);
            var entry = button.gameObject.AddComponent<SkinEntry>();
            entry.entityPrefab = Prefabs.Cell;
            entry.isPremium = premium;
            button.onClick.AddListener(entry.SkinSelected);
            content.entries.Add(entry);
        }
    }
}
