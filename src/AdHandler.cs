/*
 * Runs one persistent ad controller that picks between three interstitial networks and a "no ad"
 * option. Each frame, Update asks AdMob or Amazon for a new interstitial while that network has
 * none loaded, at most once every 15 seconds per network. Amazon's loaded state comes from
 * listener events, and AdMob's on-screen state comes from its open and close events. ShowDefaultAd
 * ranks the four options from server weights and PlayerPrefs show counters, then tries them in
 * order until one shows. Each successful ShowAd raises its counter, and that changes the next
 * ranking.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdHandler : MonoBehaviour {

    public static AdHandler instance;
    public static GoogleMobileAds.Api.InterstitialAd admobInterstitial;
    public static GoogleMobileAds.Api.AdRequest admobRequest;

    private bool showingAdMob;
    private float checkElapsed;
    private float admobElapsed;
    private float amazonElapsed;
    private bool amazonAdLoaded;
    private float lastAdShowTime;

    /// <summary>
    /// Keeps a single instance: a second copy destroys its own GameObject at once, so only the
    /// first one survives scene loads.
    /// </summary>
    void Awake()
    {
        if (instance != null)
            DestroyImmediate(gameObject);
        else
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

    /// <summary>
    /// Initialises both SDKs and hooks up the listeners. admobInterstitial is static, so the object
    /// created here is the one Update, ShowAd and OnApplicationQuit all use.
    /// </summary>
    void Start () {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        AmazonAds.init("YOUR_AMAZON_APP_KEY", false, false, false);

        AmazonAdListener.InterstitialAdLoaded += AmazonAdListener_InterstitialAdLoaded;
        AmazonAdListener.InterstitialFailedToLoadAd += AmazonAdListener_InterstitialFailedToLoadAd;

        admobInterstitial = new GoogleMobileAds.Api.InterstitialAd("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
        admobInterstitial.OnAdOpening += admobInterstitial_AdOpened;
        admobInterstitial.OnAdClosed += admobInterstitial_AdClosed;
    }

    /// <summary>
    /// Clears the flag that IsShowing reads for AdMob, because AdMob is checked through this
    /// event-driven flag rather than through a query.
    /// </summary>
    void admobInterstitial_AdClosed(object sender, System.EventArgs e)
    {
        showingAdMob = false;
    }

    void admobInterstitial_AdOpened(object sender, System.EventArgs e)
    {
        Debug.Log("AdMob Showing!");
        showingAdMob = true;
    }

    void Update () {
        UpdateAdmob();
        UpdateAmazon();
    }

    /// <summary>
    /// The timer counts down every frame, even while an ad is loaded. Starting from 0, the first
    /// frame goes negative, so a request is sent and the timer is reset to 15. If no loaded event
    /// arrives within 15 seconds, the request is sent again.
    /// </summary>
    void UpdateAmazon()
    {
        amazonElapsed -= Time.deltaTime;
        
        if (!amazonAdLoaded)
        {
            if (amazonElapsed <= 0f)
            {
                amazonElapsed = 15f;
                AmazonAds.loadInterstitialAd(10000);
            }
        }
    }

    /// <summary>
    /// Works like UpdateAmazon, but it polls IsLoaded instead of a flag and builds a fresh
    /// AdRequest for each attempt.
    /// </summary>
    void UpdateAdmob()
    {
        if (admobInterstitial != null)
        {
            admobElapsed -= Time.deltaTime;
            
            if(!admobInterstitial.IsLoaded())
            {
                if(admobElapsed <= 0f)
                {
                    admobElapsed = 15f;
                    admobRequest = new GoogleMobileAds.Api.AdRequest.Builder().Build();
                    admobInterstitial.LoadAd(admobRequest);
                }
            }
        }
    }

    void OnDestroy()
    {

    }

    /// <summary>
    /// Reports true while any of the three networks has an ad on screen.
    /// </summary>
    public bool IsShowing()
    {
        if (Advertisement.isShowing ||
            AmazonAds.isShowing() ||
            showingAdMob)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Premium buyers return before any ranking happens. The loop stops at the first ShowAd that
    /// succeeds. NoADS is always in the list and always succeeds, so the loop tries at most four
    /// options.
    /// </summary>
    public void ShowDefaultAd()
    {
        if (StoreLogic.instance.IsPremiumBought())
        {
            return;
        }

        List<AdType> priorityList = CalculatePriorityList();

        foreach(AdType type in priorityList)
        {
           bool result = ShowAd(type);

           if (result)
           {
               lastAdShowTime = Time.realtimeSinceStartup + 100f;
               break;
           }
        }

    }

    /// <summary>
    /// NoADS counts a skipped slot as a show, so it takes part in the same share balancing as the
    /// real networks.
    /// </summary>
    enum AdType
    {
        AdMob,
        Amazon,
        UnityADS,
        NoADS
    }

    /// <summary>
    /// Returns true only when the chosen network has an ad ready. The counter is raised and saved
    /// before Show is called, and the counters are stored as floats.
    /// </summary>
    bool ShowAd(AdType type)
    {
        Debug.LogFormat("Showing AD: {0}", type);
        switch (type)
        {
            case AdType.NoADS:

                float noAdCount = PlayerPrefs.GetFloat("ad_count_no", 0f);
                PlayerPrefs.SetFloat("ad_count_no", noAdCount + 1);
                PlayerPrefs.Save();

                return true;

            case AdType.AdMob:
                if (admobInterstitial != null &&
                    admobInterstitial.IsLoaded())
                {
                    float adMobCount = PlayerPrefs.GetFloat("ad_count_admob", 0f);
                    PlayerPrefs.SetFloat("ad_count_admob", adMobCount + 1);
                    PlayerPrefs.Save();

                    admobInterstitial.Show();
                    return true;
                }
                break;

            case AdType.UnityADS:
                if (Advertisement.IsReady())
                {
                    float unityCount = PlayerPrefs.GetFloat("ad_count_unity", 0f);
                    PlayerPrefs.SetFloat("ad_count_unity", unityCount + 1);
                    PlayerPrefs.Save();

                    Advertisement.Show();
                    return true;
                }
                break;

            case AdType.Amazon:
                if (amazonAdLoaded)
                {
                    float amazonCount = PlayerPrefs.GetFloat("ad_count_amazon", 0f);
                    PlayerPrefs.SetFloat("ad_count_amazon", amazonCount + 1);
                    PlayerPrefs.Save();

                    AmazonAds.showInterstitialAd();
                    // Amazon has no loaded query here, so the flag is cleared by hand and
                    // UpdateAmazon starts requesting the next ad.
                    amazonAdLoaded = false;                    
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Builds an order by weighted drawing without replacement. Each weight is divided by the sum,
    /// then one option is drawn, removed, and the drawing repeats. If all weights are zero, the
    /// order is a plain shuffle made by sorting on random keys.
    /// </summary>
    List<AdType> CalculatePriorityListFixedRandomized()
    {
        float admob = GameMasterServer.instance.AdMob;
        float amazon = GameMasterServer.instance.Amazon;
        float unity = GameMasterServer.instance.Unity;
        float none = GameMasterServer.instance.NoAds;

        float sum = admob + amazon + unity + none;

        if (sum == 0f)
        {
            List<AdType> adList = new List<AdType>();
            adList.Add(AdType.AdMob);
            adList.Add(AdType.UnityADS);
            adList.Add(AdType.Amazon);
            adList.Add(AdType.NoADS);
            return (
                adList
                .OrderBy(el => Random.Range(0f, 100f))
                ).ToList();
                
        }

        Dictionary<AdType, float> percentageDict = new Dictionary<AdType, float>();
        percentageDict.Add(AdType.AdMob, admob / sum);
        percentageDict.Add(AdType.Amazon, amazon / sum);
        percentageDict.Add(AdType.UnityADS, unity / sum);
        percentageDict.Add(AdType.NoADS, none / sum);

        List<AdType> list = new List<AdType>();

        while (percentageDict.Count > 0)
        {
            AdType type = GetRandomBasedOnPercentage(percentageDict);
            percentageDict.Remove(type);
            list.Add(type);
        }

        return list;
    }

    /// <summary>
    /// Walks the entries with a running total and draws a fresh Random.Range(0, sum) at each entry.
    /// It returns the first entry whose running total is at least that draw. If the total is zero,
    /// or the walk ends with no pick, it returns a random key.
    /// </summary>
    AdType GetRandomBasedOnPercentage(Dictionary<AdType, float> list)
    {
        float sum = 0f;

        foreach (KeyValuePair<AdType, float> t in list)
        {
            sum += t.Value;
        }

        if (sum == 0f)
        {
            return (
                list
                .Select(el => el.Key)
                .OrderBy(el => UnityEngine.Random.Range(0f, 100f))
                ).First();          
        }

        float chance = 0;
        foreach (KeyValuePair<AdType, float> t in list)
        {
            chance += t.Value;
            if (UnityEngine.Random.Range(0f, sum) <= chance) return t.Key;
        }

        return (
                list
                .Select(el => el.Key)
                .OrderBy(el => UnityEngine.Random.Range(0f, 100f))
                ).First();
    }

    /// <summary>
    /// Scores each option as its weight minus its share of all past shows, in percent. For example,
    /// with weights 50/20/20/10 and counts AdMob 6, Amazon 1, Unity 2, None 1 (total 10), the
    /// scores are −10, 10, 0 and 0. That ranks Amazon first, then Unity and NoADS, with AdMob last.
    /// OrderByDescending is stable, so ties keep insertion order and UnityADS comes before NoADS.
    /// </summary>
    List<AdType> CalculatePriorityList()
    {
        float admob = GameMasterServer.instance.AdMob;
        float amazon = GameMasterServer.instance.Amazon;
        float unity = GameMasterServer.instance.Unity;
        float none = GameMasterServer.instance.NoAds;

        float admobShowing = PlayerPrefs.GetFloat("ad_count_admob", 0f);
        float amazonShowing = PlayerPrefs.GetFloat("ad_count_amazon", 0f);
        float unityShowing = PlayerPrefs.GetFloat("ad_count_unity", 0f);
        float noneShowing = PlayerPrefs.GetFloat("ad_count_no", 0f);
      

        float allShowing = admobShowing + amazonShowing + unityShowing + noneShowing;

        // Avoids dividing by zero. With no history, every share is 0, so the order follows the
        // weights alone.
        if (allShowing == 0f) allShowing = 1f;

        Dictionary<AdType, float> percentageDict = new Dictionary<AdType, float>();
        percentageDict.Add(AdType.AdMob, admob - (admobShowing / allShowing) * 100f);
        percentageDict.Add(AdType.Amazon, amazon - (amazonShowing / allShowing) * 100f);
        percentageDict.Add(AdType.UnityADS, unity - (unityShowing / allShowing) * 100f);
        percentageDict.Add(AdType.NoADS, none - (noneShowing / allShowing) * 100f);

        List<AdType> output = percentageDict
            .OrderByDescending(el => el.Value)
            .Select(el => el.Key).ToList();

        return output;
    }

    /// <summary>
    /// Releases the shared AdMob interstitial when the app quits.
    /// </summary>
    void OnApplicationQuit()
    {
        if(admobInterstitial != null)
            admobInterstitial.Destroy();
    }

    /// <summary>
    /// A failed load leaves the flag false, so UpdateAmazon retries once its 15-second timer runs
    /// out.
    /// </summary>
    void AmazonAdListener_InterstitialFailedToLoadAd(string obj)
    {
        Debug.Log("AmazonAd Failed To Load");
        amazonAdLoaded = false;
    }

    void AmazonAdListener_InterstitialAdLoaded(string obj)
    {
        Debug.Log("AmazonAd Loaded!");
        amazonAdLoaded = true;
    }
}
