// Stand-in for the ad SDK's AdRequest: carries no targeting, as the stand-in client loads ads at once.
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// A request for one ad.
    /// </summary>
    public class AdRequest
    {
    }
}
