// Stand-in for the Amazon Mobile Ads plug-in's AmazonAdListener: its interstitial load events.
using System;

public static class AmazonAdListener
{
    public static event Action<string> InterstitialAdLoaded;

    // Loads never fail here, so nothing is kept.
    public static event Action<string> InterstitialFailedToLoadAd
    {
        add { }
        remove { }
    }

    internal static void RaiseInterstitialAdLoaded(string adType)
    {
        if (InterstitialAdLoaded != null)
        {
            InterstitialAdLoaded(adType);
        }
    }
}
