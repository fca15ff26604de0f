using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform interstitial operations; create the ad, load it, then show it only once IsLoaded
    /// returns true.
    /// </summary>
    interface IGoogleMobileAdsInterstitialClient
    {

        /// <summary>
        /// Creates an interstitial ad with the specified ad unit ID.
        /// </summary>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        /// Loads an ad.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Returns true if an ad has been loaded and is ready to be displayed
        /// </summary>
        bool IsLoaded();

        /// <summary>
        /// Shows an interstitial ad.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Releases all resources associated with an interstitial ad.
        /// </summary>
        void DestroyInterstitial();
    }
}
