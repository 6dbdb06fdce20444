using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Wraps a single native banner; CreateBannerView must run once before LoadAd, Show or Hide,
    /// and nothing should be called after DestroyBannerView.
    /// </summary>
    internal interface IGoogleMobileAdsBannerClient
    {
        // Instantiates a wrapper instance of BannerView. Called once only.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Loads an ad.
        void LoadAd(AdRequest request);

        // Shows the BannerView on the screen.
        void ShowBannerView();

        // Hides the BannerView from the screen.
        void HideBannerView();

        // Destroys the banner view. Typically called during onDestroy().
        void DestroyBannerView();
    }
}
