using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform banner operations; a view must be created before it is loaded, shown or hidden.
    /// </summary>
    interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        /// Creates a banner view with the specified size and position.
        /// </summary>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

		/// <summary>
		/// Loads the ad with the specified ad request.
		/// </summary>
        void LoadAd(AdRequest request);
		
		/// <summary>
		/// Shows the banner view.
		/// </summary>
        void ShowBannerView();

		/// <summary>
		/// Hides the banner view.
		/// </summary>
        void HideBannerView();

		/// <summary>
		/// Destroys the banner view.
		/// </summary>
        void DestroyBannerView();
    }
}
