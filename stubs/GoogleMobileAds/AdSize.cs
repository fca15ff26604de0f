// Stand-in for the ad SDK's AdSize: only the standard banner size, which the stand-in client ignores.
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Size of a banner ad.
    /// </summary>
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }
}
