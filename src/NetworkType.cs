/*
 * Shows a mobile-data warning menu at most once per run, half a second after the object starts. It
 * does so only when the device reaches the internet over a carrier network and the player has not
 * opted out, and the opt-out is kept in player prefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class NetworkType : MonoBehaviour
{

    enum NetworkTypes
    {
        CarrierMobile,
        Other,
        NoAccess
    }

    public GameObject mobileDataWarningMenu;
    /// <summary>
    /// Static, so the warning stays suppressed across scene reloads and new instances until the run
    /// ends.
    /// </summary>
    static bool shownInThisSession = false;

	void Start () {
        StartCoroutine(ShowWarning());
	}

    void Update()
    {
    }

    IEnumerator ShowWarning()
    {
        yield return new WaitForSeconds(0.5f);
        if(!shownInThisSession && PlayerPrefs.GetInt("hidedatawarning",0) == 0 && IsMobileData())
        {
            shownInThisSession = true;
            MenuManager.instance.GoToMenu(mobileDataWarningMenu);
        }
    }

    /// <summary>
    /// A local area network counts as Other, and anything else, including no reachability, falls to
    /// NoAccess.
    /// </summary>
    NetworkTypes GetInternetConnectionType()
    {
        if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return NetworkTypes.CarrierMobile;
        }
        else if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return NetworkTypes.Other;
        }
        return NetworkTypes.NoAccess;
    }

    bool IsMobileData()
    {
        if(GetInternetConnectionType() == NetworkTypes.CarrierMobile)
        {
            return true;
        }
        return false;
    }

    public void DisableWarning()
    {
        PlayerPrefs.SetInt("hidedatawarning", 1);
    }

}
