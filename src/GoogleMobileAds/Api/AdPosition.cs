namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Screen edge where a banner is placed; only top and bottom are offered.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Display ad at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// Display ad at the bottom of the screen.
        /// </summary>
        Bottom,
    }
}
