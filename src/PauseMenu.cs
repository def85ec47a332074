/*
 * Leaving a game from the pause menu ends the match, may show an ad based on stored counters, then
 * loads scene 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {

    public void GoToMenu()
    {
        MultiplayerManagerEnhanced.instance.EndGame();
        if (ShowAd())
        {
            AdHandler.instance.ShowDefaultAd();
        }
        Application.LoadLevel(0);

    }

    public bool ShowAd()
    {
        float adshow = PlayerPrefs.GetFloat("ad_count_exit", 1);
        float adnoshow = PlayerPrefs.GetFloat("ad_count_noexit", 1);
        // Both counters start at 1, so the first exit gives 50. For example, 2 shown and 6 skipped
        // gives 25, so with ExitAdFrequency 30 an ad shows and ad_count_exit becomes 3.
        float showadpercent = (adshow/(adshow + adnoshow))*100;
        if (showadpercent < GameMasterServer.instance.ExitAdFrequency)
        {
            Debug.Log("ShowAD");
            PlayerPrefs.SetFloat("ad_count_exit", adshow + 1);
            PlayerPrefs.Save();
            return true;
        }
        else
        {
            PlayerPrefs.SetFloat("ad_count_noexit", adnoshow + 1);
            PlayerPrefs.Save();
            return false;
        }
    }
}
