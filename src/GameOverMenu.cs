/*
 * Publishes its menu object through a static field in Awake. On restart, it asks the multiplayer
 * manager to restart and then closes the menu with MenuManager.GoBack.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameOverMenu : MonoBehaviour {
    public static GameObject gameOverMenu;

    public GameObject menu;

    void Awake()
    {
        gameOverMenu = menu;
    }

    public void RestartGame()
    {
        MultiplayerManagerEnhanced.instance.RestartGame();
        MenuManager.instance.GoBack();
    }
}
