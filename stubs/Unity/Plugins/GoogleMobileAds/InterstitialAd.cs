// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.InterstitialAd: every load succeeds, a shown ad is used up.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        readonly BlankAd ad = new BlankAd();
        bool loaded;

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// In this stub the ad loads at once and the load never fails, unlike Google Mobile Ads,
        /// where loading is asynchronous and can fail.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            if (OnAdOpening != null)
            {
                OnAdOpening(this, EventArgs.Empty);
            }
            ad.Show("AdMob", () =>
            {
                if (OnAdClosed != null)
                {
                    OnAdClosed(this, EventArgs.Empty);
                }
            });
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
