namespace GoogleMobileAds.Api
{
    // Defines the positions for displaying an ad on the screen.
    public enum AdPosition
    {
        // Top center position on a screen.
        Top = 0,

        // Bottom center position on a screen.
        Bottom = 1
    }
}
