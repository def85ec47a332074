/*
 * Drives the main menu. On Start it restores the saved nickname and sound volume, turns on the
 * joystick for a first run and may queue the rate-us menu. Each frame it quits on Escape and,
 * about once a second, drops a selected premium skin that the store does not report as bought.
 * Play and connect requests run as coroutines hosted on ConnectingMenu.instance: they switch to
 * the connecting menu, show an ad, wait for it to close and then connect. Awake sets the static
 * instance so other scripts, such as server list rows, can call it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class MenuLogic : MonoBehaviour
{

    public static MenuLogic instance;
    public GameObject connectingMenu;
    public GameObject rateUsMenu;
    public GameObject nickField;
    private float checkPremiumElapsed;
    public bool escapesimulate = false;
    private bool leftApp;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start ()
    {
        SetupDefaultSettings();
        Time.timeScale = 1f;
        nickField.GetComponent<InputField>().text = PlayerPrefs.GetString("Nick", string.Empty);
	    // Rate-us needs all four: never rated, a saved highscore above 500, a game played this
	    // session and a session best above 250. For example, highscore 600 with a session best of
	    // 200 skips it.
	    if (PlayerPrefs.GetInt("rated", 0) == 0 && PlayerPrefs.GetInt("highscore", 0) > 500 && MultiplayerManagerEnhanced.hasPlayedInThisSession && MultiplayerManagerEnhanced.highscoreInThisSession > 250 )
	    {
            StartCoroutine(RateUsMenuDelay());
	    }
        // "Sound" defaults to 1, so a fresh install starts with full volume.
        bool music = (PlayerPrefs.GetInt("Sound", 1)) == 1 ? true : false;
        if (music)
        {
            AudioListener.volume = 1f;
        }
        else
        {
            AudioListener.volume = 0f;
        }
    
    }

    void SetupDefaultSettings()
    {
        // A saved highscore of 0 counts as a first run, and joystick control is then stored as on.
        // This overrides the default of 0 that SettingsMenu uses for the same key.
        if (PlayerPrefs.GetInt("highscore", 0) == 0)
        {
            PlayerPrefs.SetInt("use_joystick", 1);
            PlayerPrefs.Save();
        }
    }

    IEnumerator RateUsMenuDelay()
    {
        // WaitForSeconds runs on scaled time; Start has already set timeScale to 1, so this wait
        // does finish.
        yield return new WaitForSeconds(0.5f);
        MenuManager.instance.GoToMenu(rateUsMenu);
    }

    public void SaveNick()
    {
        PlayerPrefs.SetString("Nick", nickField.GetComponent<InputField>().text);
        PlayerPrefs.Save();
    }

	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        // The counter starts at 0, so the check runs on the first frame. Each time it drops below
        // zero it is reset to 1, which repeats the check about once a second.
        checkPremiumElapsed -= Time.deltaTime;
	    if (checkPremiumElapsed < 0)
	    {
	        checkPremiumElapsed = 1;
            // Selecting null returns the player to no skin when StoreLogic says premium is not
            // owned.
            if (Skin.instance.currentSkin != null && Skin.instance.currentSkin.premium && !StoreLogic.instance.IsPremiumBought())
                Skin.instance.SelectSkin(null);
	    }
	  
	}

    public void LoadLevel(int level)
    {
        // Frees memory and unused assets before loading the scene by its build index.
        GC.Collect();
        Resources.UnloadUnusedAssets();
        Application.LoadLevel(level);
    }

    public void BackPress()
    {
        // Only raises the flag; nothing in this class reads or clears it.
        escapesimulate = true;
    }

    public void AutoPlay()
    {
        // The coroutine is hosted on ConnectingMenu.instance, so its lifetime follows that object,
        // not this one.
        ConnectingMenu.instance.StartCoroutine(AutoPlayRoutine());
    }

    /// <summary>
    /// Order: open the connecting menu, prepare, wait 0.8 s, show an ad, wait 0.5 s, poll every 0.1
    /// s while the ad shows, then wait 0.5 s more. That is at least about 1.8 s before auto
    /// selection starts.
    /// </summary>
    IEnumerator AutoPlayRoutine()
    {
        MenuManager.instance.GoToMenu(connectingMenu);
        ConnectingMenu.instance.PrepareForConnection();
        yield return new WaitForSeconds(.8f);
        AdHandler.instance.ShowDefaultAd();
        yield return new WaitForSeconds(.5f);
        while (AdHandler.instance.IsShowing())
            yield return new WaitForSeconds(.1f);
        yield return new WaitForSeconds(.5f);
        ConnectingMenu.instance.StartCoroutine(ConnectingMenu.instance.AutoSelectServer());
    }

    public void ConnectTo(MasterServerEntry entry)
    {
        ConnectingMenu.instance.StartCoroutine(ConnectToRoutine(entry));
    }

    /// <summary>
    /// Same sequence as AutoPlayRoutine, but it ends by connecting straight to the entry's IP.
    /// </summary>
    IEnumerator ConnectToRoutine(MasterServerEntry entry)
    {
        MenuManager.instance.GoToMenu(connectingMenu);
        ConnectingMenu.instance.PrepareForConnection();
        yield return new WaitForSeconds(.8f);
        AdHandler.instance.ShowDefaultAd();
        yield return new WaitForSeconds(.5f);
        while (AdHandler.instance.IsShowing())
            yield return new WaitForSeconds(.1f);
        yield return new WaitForSeconds(.5f);
        ConnectingMenu.instance.ConnectToServer(entry.IP);
    }

    public void OpenUpdate()
    {
        Application.OpenURL("market://details?id=com.norvelix.agarmultiplayer");
    }

    public void OpenRateUs()
    {
        // Storing "rated" first means the Start check never offers the rate-us menu again.
        PlayerPrefs.SetInt("rated", 1);
        PlayerPrefs.Save();
        Application.OpenURL("market://details?id=com.norvelix.agarmultiplayer");
    }

    public void OpenFacebook()
    {
        StartCoroutine(OpenFacebookPage());
    }

    IEnumerator OpenFacebookPage()
    {
        // Tries the app first; if the app opens, OnApplicationPause sets leftApp and the browser
        // fallback is skipped. Cleared first, so a pause before this tap does not count.
        leftApp = false;
        Application.OpenURL("fb://page/000000000000000");
        // If the app link opened, the pause callback sets leftApp within this second; otherwise
        // the web page is opened instead.
        yield return new WaitForSeconds(1f);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/norvelixstudio");
        }
    }


    /// <summary>
    /// Raises leftApp on the pause callback; OpenFacebookPage reads it one second after opening the
    /// app link.
    /// </summary>
    void OnApplicationPause()
    {
        leftApp = true;
    }
}
