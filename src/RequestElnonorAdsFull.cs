using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

/// <summary>
/// Plain singleton driving the banner and the interstitial through the ad clients, whose listener
/// it is. _mClosedAd is raised when the interstitial closes, or at once when none is loaded.
/// </summary>
public class RequestElnonorAdsFull : IAdListener, GoogleCallBack
{
    private const string BANNER_AD_UNIT_ID = "banner-ad-unit";
    private const string INTERSTITIAL_AD_UNIT_ID = "interstitial-ad-unit";

    public delegate void ClosedAdDelegate();
    public static event ClosedAdDelegate _mClosedAd;

    private static RequestElnonorAdsFull mInstance = null;
    private IGoogleMobileAdsBannerClient mBanner;
    private IGoogleMobileAdsInterstitialClient mInterstitial;

    public static RequestElnonorAdsFull GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new RequestElnonorAdsFull();
        }
        return mInstance;
    }

    private RequestElnonorAdsFull()
    {
        mBanner = new AdClient(this);
        mInterstitial = new AdClient(this);
        mInterstitial.CreateInterstitialAd(INTERSTITIAL_AD_UNIT_ID);
        mInterstitial.LoadAd(new AdRequest());
    }

    /// <summary>
    /// Shows a fresh banner at the top of the screen, or at the bottom when aIsTop is false.
    /// </summary>
    public void ShowBannerAds(bool aIsTop)
    {
        mBanner.DestroyBannerView();
        mBanner.CreateBannerView(BANNER_AD_UNIT_ID, AdSize.Banner, aIsTop ? AdPosition.Top : AdPosition.Bottom);
        mBanner.LoadAd(new AdRequest());
        mBanner.ShowBannerView();
    }

    public void ShowBannerAds()
    {
        ShowBannerAds(false);
    }

    public void HideBannerAd()
    {
        mBanner.HideBannerView();
    }

    public void ShowInterstitial()
    {
        if (mInterstitial.IsLoaded())
        {
            mInterstitial.ShowInterstitial();
        }
        else
        {
            closedCallBack();
        }
    }

    public void closedCallBack()
    {
        if (_mClosedAd != null)
        {
            _mClosedAd();
        }
    }

    /// <summary>
    /// Loads the next interstitial, then tells the listeners.
    /// </summary>
    public void FireAdClosed()
    {
        mInterstitial.LoadAd(new AdRequest());
        closedCallBack();
    }

    public void FireAdLoaded()
    {
    }

    public void FireAdFailedToLoad(string message)
    {
    }

    public void FireAdOpened()
    {
    }

    public void FireAdClosing()
    {
    }

    public void FireAdLeftApplication()
    {
    }
}
