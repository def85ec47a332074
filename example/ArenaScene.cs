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
            float w = Screen.width, h = Screen.height;
            var camera = new GameObject("Main Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            camera.AddComponent<Camera2DFollow>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("GridSpawner").AddComponent<GridSpawner>().gridPrefab = Prefabs.GridTile;
            var menuManager = new GameObject("MenuManager").AddComponent<MenuManager>();
            Make.Darkening();

            // The HUD stays active under other menus: its PingCounter must keep counting.
            var hud = Make.Menu("HUD", false);
            var canvas = hud.GetComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 1;
            hud.AddComponent<CanvasScaler>().referenceResolution = new Vector2(w, h);
            hud.AddComponent<CameraZoomPinch>();
            var t = hud.transform;
            Make.Image("JoystickPanel", t, 0, 0, w, h).gameObject.AddComponent<JoystickPanel>();
            Make.Text("Score", t, 0, 580, "0").gameObject.AddComponent<ScoreText>();
            Make.Text("Leaderboard", t, 160, 420, "").gameObject.AddComponent<LeaderboardText>();
            var reconnecting = Make.Text("Reconnecting", t, 0, 300, "Reconnecting...").gameObject;
            reconnecting.SetActive(false);
            var ping = Make.Text("Ping", t, -250, 600, "").gameObject.AddComponent<PingCounter>();
            ping.connectingmenu = reconnecting;
            Make.Image("DirectionRing", t, 0, 0, 200, 200).gameObject.AddComponent<DirectionRing>();
            var links = hud.AddComponent<ElementLinks>();
            links.joystickTargetImage = Make.Image("JoystickTarget", t, 0, 0, 40, 40);
            links.buttonAttackLeft = Hold("SplitLeft", t, -250, -450, "Split");
            links.buttonAttackRight = Hold("SplitRight", t, 250, -450, "Split");
            links.joystickLeft = Joystick("JoystickLeft", t, -220, -420);
            links.joystickRight = Joystick("JoystickRight", t, 220, -420);
            Hold("Eject", t, 0, -560, "Send");

            var pauseMenu = Make.Submenu("PauseMenu", "Paused");
            Make.Button("Resume", pauseMenu.transform, 0, 150, 300, 120, menuManager.GoBack);
            Make.Button("Exit", pauseMenu.transform, 0, 0, 300, 120, pauseMenu.AddComponent<PauseMenu>().GoToMenu);
            var pause = Make.Button("Pause", t, 300, 580, 90, 90, () => menuManager.GoToMenu(pauseMenu));
            hud.AddComponent<BackMenu>().press = pause.gameObject;

            var gameOverMenu = Make.Submenu("GameOverMenu", "Game over");
            var gameOver = new GameObject("GameOver").AddComponent<GameOverMenu>();
            gameOver.menu = gameOverMenu;
            Make.Button("Restart", gameOverMenu.transform, 0, 150, 300, 120, gameOver.RestartGame);
            Make.Button("Menu", gameOverMenu.transform, 0, 0, 300, 120, gameOverMenu.AddComponent<PauseMenu>().GoToMenu);

            var lostMenu = Make.Submenu("ConnectionLostMenu", "Connection lost");
            Make.Button("Exit", lostMenu.transform, 0, 0, 300, 120, lostMenu.AddComponent<PauseMenu>().GoToMenu);
            ping.connectionLostMenu = lostMenu;

            menuManager.initialScreen = hud;
            menuManager.waitTransistionTime = 0.1f;
        }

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
            Make.Button("Knob", stick.transform, 0, 0, 100, 100, null);
            return stick.GetComponent<RectTransform>();
        }
    }
}
