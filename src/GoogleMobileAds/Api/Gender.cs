/*
 * Three-value gender enum; Unknown is declared first, so it is the zero default.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }
}
