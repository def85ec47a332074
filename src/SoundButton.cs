/*
 * Mute button: flips the stored "Sound" value, sets AudioListener.volume to 1 or 0, and swaps the
 * sprite of the child named "Img" between On and Mute.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour
{

    public Sprite Mute;
    public Sprite On;

    public Color WhenOn;
    public Color WhenMuted;

    /// <summary>
    /// Static, so all SoundButtons share one state, reloaded from PlayerPrefs in each Start.
    /// </summary>
    public static bool music;
    // Use this for initialization
    void Start()
    {
        music = (PlayerPrefs.GetInt("Sound", 1)) == 1 ? true : false;
        if (music)
            transform.Find("Img").GetComponent<Image>().sprite = On;
        else
            transform.Find("Img").GetComponent<Image>().sprite = Mute;

    }


    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeSound()
    {
        // Flips the shared value and stores it as 1 or 0 under the same key that Start reads.
        music = !music;
        PlayerPrefs.SetInt("Sound", music ? 1 : 0);
        if (music)
        {
            AudioListener.volume = 1f;
            transform.Find("Img").GetComponent<Image>().sprite = On;
        }
        else
        {
            AudioListener.volume = 0f;
            transform.Find("Img").GetComponent<Image>().sprite = Mute;
        }
    }
}
