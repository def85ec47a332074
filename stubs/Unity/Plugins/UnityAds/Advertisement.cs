// Stand-in for Unity Ads' UnityEngine.Advertisements.Advertisement: ready once initialised, shows a blank ad.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static readonly BlankAd ad = new BlankAd();
        static bool initialized;

        public static bool isShowing
        {
            get
            {
                return ad.Showing;
            }
        }

        /// <summary>
        /// Both arguments are ignored and ads are ready at once, unlike Unity Ads, which fetches
        /// them asynchronously.
        /// </summary>
        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady()
        {
            return initialized && !ad.Showing;
        }

        public static void Show()
        {
            ad.Show("Unity Ads", null);
        }
    }
}
