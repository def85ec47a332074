// Stand-in for the Amazon Mobile Ads plug-in's AmazonAds: every load succeeds at once, a shown ad is used up.
public static class AmazonAds
{
    static readonly BlankAd ad = new BlankAd();
    static bool loaded;

    public static void init(string appKey, bool testing, bool logging, bool geoLocation)
    {
    }

    public static void loadInterstitialAd(int timeout)
    {
        loaded = true;
        AmazonAdListener.RaiseInterstitialAdLoaded("interstitial");
    }

    public static bool isShowing()
    {
        return ad.Showing;
    }

    public static void showInterstitialAd()
    {
        if (!loaded)
        {
            return;
        }
        loaded = false;
        ad.Show("Amazon", null);
    }
}
