using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Wraps a single native interstitial; create it once, load it, and check IsLoaded before
    /// ShowInterstitial.
    /// </summary>
    internal interface IGoogleMobileAdsInterstitialClient
    {
        // Initiates a Interstitial instance. Only called once.
        void CreateInterstitialAd(string adUnitId);

        // Loads an ad request.
        void LoadAd(AdRequest request);

        // Checks whether an interstitial ad is loaded.
        bool IsLoaded();

        // Shows the interstitial ad.
        void ShowInterstitial();

        // Destroys the interstitial ad.
        void DestroyInterstitial();
    }
}
