// Scene 1, the arena, as the editor's scene file holds it.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace Example
{
    public static class ArenaScene
    {
        public static void Build()
        {
            // Screen size is read once, and the overlay and HUD are sized and placed in these
            // pixels. Prefabs.Build must already have run, because GridTile is read from its
            // static fields.
            float w = Screen.width, h = Screen.height;
            var camera = new GameObject("Main Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            camera.AddComponent<Camera2DFollow>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("GridSpawner").AddComponent<GridSpawner>().gridPrefab = Prefabs.GridTile;
            var menuManager = new GameObject("MenuManager").AddComponent<MenuManager>();
            Make.Darkening();

            // Always active, under the menus: the PingCounter keeps counting, the controls that
            // ElementLinks sets up stay reachable when the settings reload them during a match, and
            // the BackMenu (press = Pause, which answers only while the HUD shows) gets the resume.
            var overlay = Make.Ui("Overlay", null, w / 2, h / 2, w, h);
            overlay.AddComponent<Canvas>();
            var o = overlay.transform;
            // The reconnecting label starts hidden and is handed to PingCounter as connectingmenu,
            // so showing it is left to that counter.
            var reconnecting = Make.Text("Reconnecting", o, 0, 300, "Reconnecting...").gameObject;
            reconnecting.SetActive(false);
            var ping = Make.Text("Ping", o, -250, 600, "").gameObject.AddComponent<PingCounter>();
            ping.connectingmenu = reconnecting;
            // ElementLinks on the overlay holds the joystick target image, both Split hold buttons
            // and both joysticks; Hold and Joystick return the RectTransforms these fields take.
            var links = overlay.AddComponent<ElementLinks>();
            links.joystickTargetImage = Make.Image("JoystickTarget", o, 0, 0, 40, 40);
            links.buttonAttackLeft = Hold("SplitLeft", o, -250, -450, "Split");
            links.buttonAttackRight = Hold("SplitRight", o, 250, -450, "Split");
            links.joystickLeft = Joystick("JoystickLeft", o, -220, -420);
            links.joystickRight = Joystick("JoystickRight", o, 220, -420);

            // The HUD is a full-screen menu that hides when closed. With sortingOrder 1 it draws
            // over the overlay canvas, which stays at the default order 0.
            var hud = Make.Menu("HUD", true);
            var canvas = hud.GetComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 1;
            hud.AddComponent<CanvasScaler>().referenceResolution = new Vector2(w, h);
            hud.AddComponent<CameraZoomPinch>();
            var t = hud.transform;
            // The full-screen panel is the first HUD child, so it is drawn beneath the score,
            // leaderboard, ring and buttons added after it.
            Make.Image("JoystickPanel", t, 0, 0, w, h).gameObject.AddComponent<JoystickPanel>();
            Make.Text("Score", t, 0, 580, "0").gameObject.AddComponent<ScoreText>();
            Make.Text("Leaderboard", t, 160, 420, "").gameObject.AddComponent<LeaderboardText>();
            Make.Image("DirectionRing", t, 0, 0, 200, 200).gameObject.AddComponent<DirectionRing>();
            // Like the Split buttons, Eject has no click listener and reports only through its
            // ButtonHandler, under the name Send.
            Hold("Eject", t, 0, -560, "Send");

            // This is a fresh settings menu for this scene, built by the same code the menu scene
            // uses.
            var settingsMenu = MenuScene.SettingsMenu();
            var pauseMenu = Make.Submenu("PauseMenu", "Paused");
            Make.Button("Resume", pauseMenu.transform, 0, 150, 300, 120, menuManager.GoBack);
            Make.Button("Settings", pauseMenu.transform, 0, 0, 300, 120, () => menuManager.GoToMenu(settingsMenu));
            // Each Exit or Menu button calls a PauseMenu added to its own submenu. The
            // AddComponent runs while the argument is built, so the component exists before the
            // listener is registered.
            Make.Button("Exit", pauseMenu.transform, 0, -150, 300, 120, pauseMenu.AddComponent<PauseMenu>().GoToMenu);
            var pause = Make.Button("Pause", t, 300, 580, 90, 90, () => menuManager.GoToMenu(pauseMenu));
            overlay.AddComponent<BackMenu>().press = pause.gameObject;

            var gameOverMenu = Make.Submenu("GameOverMenu", "Game over");
            // GameOverMenu sits on its own active object rather than on gameOverMenu, which
            // Submenu left inactive, so it gets its Unity callbacks while that menu is hidden; it
            // reaches the menu through its menu field.
            var gameOver = new GameObject("GameOver").AddComponent<GameOverMenu>();
            gameOver.menu = gameOverMenu;
            Make.Button("Restart", gameOverMenu.transform, 0, 150, 300, 120, gameOver.RestartGame);
            Make.Button("Menu", gameOverMenu.transform, 0, 0, 300, 120, gameOverMenu.AddComponent<PauseMenu>().GoToMenu);

            var lostMenu = Make.Submenu("ConnectionLostMenu", "Connection lost");
            Make.Button("Exit", lostMenu.transform, 0, 0, 300, 120, lostMenu.AddComponent<PauseMenu>().GoToMenu);
            // PingCounter now holds both connection views: the reconnecting label and this
            // lost-connection menu.
            ping.connectionLostMenu = lostMenu;

            // The HUD, not a menu, is the first screen MenuManager is given.
            menuManager.initialScreen = hud;
            menuManager.waitTransistionTime = 0.1f;
        }

        /// <summary>
        /// Builds a 150-pixel square button with no click listener; its ButtonHandler carries the
        /// virtual button name passed in.
        /// </summary>
        static RectTransform Hold(string name, Transform parent, float x, float y, string virtualButton)
        {
            var button = Make.Button(name, parent, x, y, 150, 150, null);
            button.gameObject.AddComponent<ButtonHandler>().Name = virtualButton;
            return button.GetComponent<RectTransform>();
        }

        // The knob is the joystick's Button, which ElementLinks finds with GetComponentInChildren.
        static RectTransform Joystick(string name, Transform parent, float x, float y)
        {
            var stick = Make.Image(name, parent, x, y, 250, 250);
            // The 100-pixel knob starts centred in the 250-pixel base.
            Make.Button("Knob", stick.transform, 0, 0, 100, 100, null);
            return stick.GetComponent<RectTransform>();
        }
    }
}
