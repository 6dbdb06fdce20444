using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Listener for ad events.
    internal interface IAdListener
    {
        // A ad has properly loaded.
        void FireAdLoaded();

        // A ad has failed to load.
        void FireAdFailedToLoad(string message);

        // A ad click produced it to open.
        void FireAdOpened();

        // A ad did request to close itself.
        void FireAdClosing();

        // A ad did close itself.
        void FireAdClosed();

        // The user did click in a ad which did take it outside of the application.
        void FireAdLeftApplication();
    }
}
