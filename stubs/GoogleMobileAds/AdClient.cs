// Stand-in for the ad SDK's Android platform client: no network; every ad loads at once and what
// the device would show is printed, one line per thing. An interstitial closes as soon as it shows.
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Banner and interstitial client reporting to its listener; use one instance per ad.
    /// </summary>
    internal class AdClient : IGoogleMobileAdsBannerClient, IGoogleMobileAdsInterstitialClient
    {
        private IAdListener mListener;
        private bool mIsLoaded = false;

        public AdClient(IAdListener aListener)
        {
            mListener = aListener;
        }

        public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        void IGoogleMobileAdsBannerClient.LoadAd(AdRequest request)
        {
            mListener.FireAdLoaded();
        }

        public void ShowBannerView()
        {
            Console.WriteLine("ad: banner shown");
        }

        public void HideBannerView()
        {
            Console.WriteLine("ad: banner hidden");
        }

        public void DestroyBannerView()
        {
        }

        public void CreateInterstitialAd(string adUnitId)
        {
        }

        void IGoogleMobileAdsInterstitialClient.LoadAd(AdRequest request)
        {
            mIsLoaded = true;
            Console.WriteLine("ad: interstitial loaded");
            mListener.FireAdLoaded();
        }

        public bool IsLoaded()
        {
            return mIsLoaded;
        }

        public void ShowInterstitial()
        {
            mIsLoaded = false;
            Console.WriteLine("ad: interstitial shown");
            mListener.FireAdOpened();
            Console.WriteLine("ad: interstitial closed");
            mListener.FireAdClosed();
        }

        public void DestroyInterstitial()
        {
            mIsLoaded = false;
        }
    }
}
