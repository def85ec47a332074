/*
 * Settings screen. Start sets each toggle from PlayerPrefs. Each handler stores its key as 1 or 0,
 * saves it and, when a MultiplayerManagerEnhanced instance exists, asks it to reload settings. The
 * sound handler instead applies AudioListener.volume directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour {

    public Toggle soundToggle;
    public Toggle showNamesToggle;
    public Toggle doubleTapDoggle;
    public Toggle useJoystickToggle;
    public Toggle showPingToggle;
    public Toggle rightSideJoystick;

	// Use this for initialization
	void Start ()
	{
	    // When a key is missing, sound and names default to on and the rest to off. use_joystick
	    // may already be 1 from MenuLogic's first-run setup.
	    soundToggle.isOn = PlayerPrefs.GetInt("Sound", 1) == 1 ? true : false;
	    showNamesToggle.isOn = PlayerPrefs.GetInt("show_names", 1) == 1 ? true : false;
	    doubleTapDoggle.isOn = PlayerPrefs.GetInt("double_tap_split", 0) == 1 ? true : false;
        useJoystickToggle.isOn = PlayerPrefs.GetInt("use_joystick", 0) == 1 ? true : false;
        showPingToggle.isOn = PlayerPrefs.GetInt("show_ping", 0) == 1 ? true : false;
	    rightSideJoystick.isOn = PlayerPrefs.GetInt("right_side_joystick", 0) == 1 ? true : false;

	}

    // Update is called once per frame
    void Update()
    {
    }

    public void SoundToggle(bool val)
    {
        // Uses the same key and volume rule as MenuLogic.Start and SoundButton, so all three read
        // one stored value.
        PlayerPrefs.SetInt("Sound", val ? 1 : 0);
        PlayerPrefs.Save();
        if (val)
        {
            AudioListener.volume = 1f;
        }
        else
        {
            AudioListener.volume = 0f;
        }
    } 
    public void ShowNamesToggle(bool val)
    {
        PlayerPrefs.SetInt("show_names", val ? 1 : 0);
        PlayerPrefs.Save();
        // Without a manager instance, only the saved value changes.
        if (MultiplayerManagerEnhanced.instance != null)
            MultiplayerManagerEnhanced.instance.ReloadSettings();
    }

    public void DoubleTapToggle(bool val)
    {
        PlayerPrefs.SetInt("double_tap_split", val ? 1 : 0);
        PlayerPrefs.Save();
        if (MultiplayerManagerEnhanced.instance != null)
            MultiplayerManagerEnhanced.instance.ReloadSettings();
    }

    public void UseJoystickToggle(bool val)
    {
        PlayerPrefs.SetInt("use_joystick", val ? 1 : 0);
        PlayerPrefs.Save();
        if (MultiplayerManagerEnhanced.instance != null)
            MultiplayerManagerEnhanced.instance.ReloadSettings();
    }

    public void ToggleShowPing(bool val)
    {
        PlayerPrefs.SetInt("show_ping", val ? 1 : 0);
        PlayerPrefs.Save();
        if (MultiplayerManagerEnhanced.instance != null)
            MultiplayerManagerEnhanced.instance.ReloadSettings();
    }

    public void ToggleRightSideJoystick(bool val)
    {
        PlayerPrefs.SetInt("right_side_joystick", val ? 1 : 0);
        PlayerPrefs.Save();
        if (MultiplayerManagerEnhanced.instance != null)
            MultiplayerManagerEnhanced.instance.ReloadSettings();
    }
}
