// The start: what the Unity editor holds (prefabs, the build's scenes), made in code.
//
// Boot.Start() builds the prefabs (Prefabs.Build), registers scene 0 = MenuScene.Build and
// scene 1 = ArenaScene.Build, and loads scene 0 on the first frame, before the console's first
// command. Art is blank placeholders; UI positions are screen pixels (default 720x1280).
//
// Play reaches the arena after about 8-12 s (connecting menu, ad break, server pick).
// Names for the device console (tap / type / slide / show NAME):
// Menu scene, main menu (MainMenu): NickField (type NickField NAME), Play, Servers, Skins, Settings,
//   SoundButton, GameModeSlider (slide to 0 = Teams, 1 = FFA), Facebook, Hint (cloud hint, after 2 s).
// Every submenu: Close (Escape submits it; in the menu scene Escape also quits, as MenuLogic does).
// ServerMenu: AutoRow(Clone) (auto select), ServerRow(Clone) (first server row; texts ServerName,
//   ServerPing, ServerPlayers, ServerMode), ServerList (scrollbar), NotFound.
// SettingsMenu: SoundToggle, ShowNamesToggle, DoubleTapToggle, JoystickToggle, ShowPingToggle,
//   RightSideToggle.
// SkinsMenu: Skin0 (default), Skin1..Skin5 (skin ids 1-5), PremiumSkin0, PremiumSkin1 (ids 6, 7;
//   id 8 is hidden), Buy, Restore.
// ConnectingMenu: Cancel; text Status, image LoadCircle. RateUsMenu: Rate. UpdateMenu: Update.
//   DataWarningMenu: DontShowAgain.
// Arena scene, HUD: JoystickPanel (touch / drag / release), Eject, Pause; texts Score, Leaderboard.
//   Always under the menus: Knob (stick, joystick on), SplitLeft, SplitRight; texts Ping, Reconnecting.
// PauseMenu: Resume, Settings (the SettingsMenu above), Exit, Close. GameOverMenu: Restart, Menu,
//   Close. ConnectionLostMenu: Exit, Close.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Boot
    {
        public static void Start()
        {
            Prefabs.Build();
            SceneManager.AddScene(0, MenuScene.Build);
            SceneManager.AddScene(1, ArenaScene.Build);
            Application.LoadLevel(0);
        }
    }
}
