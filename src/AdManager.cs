/*
 * Keeps a single AdManager alive across scene loads and passes banner and interstitial requests to
 * the nested ADMob class, which holds the Google Mobile Ads banner and interstitial in static
 * fields. The first banner request builds and loads both ads. Later requests only show or hide
 * that banner. Each interstitial gets a closing handler that asks the shared AdManager to load a
 * new one.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public static AdManager shared;

	private bool bShowBanner_ = false;

	public bool bEnabled_ = true;

	private Texture2D pEditorBanner_;

	void Awake ()
	{
		// The first instance becomes shared and persists. Any later copy, such as one in a
		// reloaded scene, destroys itself at once.
		if (shared == null) {
			shared = this;
			DontDestroyOnLoad (gameObject);
		} else {
			DestroyImmediate (gameObject);
			return;
		}
	}

	void Start () {
		pEditorBanner_ = Resources.Load<Texture2D>("GUI/ad_banner");
	}

	public static void ShowBanner ()
	{
		ADMob.ShowBanner ();
	}

	public static void HideBanner ()
	{
		ADMob.HideBanner ();
	}

	public void RequestNewInterstitial ()
	{
		ADMob.InitInterstitial ();
	}

	void OnGUI ()
	{
	}

	public class ADMob
	{
		public static GoogleMobileAds.Api.InterstitialAd interstitial;
		public static GoogleMobileAds.Api.BannerView bannerView = null;

		/// <summary>
		/// Runs only while no banner exists. One request loads both the interstitial and the
		/// banner.
		/// </summary>
		public static void InitBanner ()
		{
			if (bannerView == null) {
				interstitial = new GoogleMobileAds.Api.InterstitialAd ("ca-app-pub-0000000000000000/0000000001");
				bannerView = new GoogleMobileAds.Api.BannerView ("ca-app-pub-0000000000000000/0000000002", GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
				// Create an empty ad request.
				GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder ()
					.AddTestDevice ("SIMULATOR")
					.AddTestDevice ("YOUR_TEST_DEVICE_ID")
					.Build ();

				// Load an interstitial ad
				interstitial.LoadAd (request);

				bannerView.LoadAd (request);

				bannerView.Show ();

				interstitial.AdClosing += (object sender, System.EventArgs e) => {
					AdManager.shared.RequestNewInterstitial ();
				};
			}
		}

		public static void ShowBanner ()
		{
			if(bannerView == null){
				InitBanner();
			} else {
				bannerView.Show ();
			}
			Debug.Log("Banner View : " + (bannerView == null));
		}

		public static void HideBanner ()
		{
			if (bannerView != null) {
				bannerView.Hide ();
			}
		}

		/// <summary>
		/// Replaces any previous interstitial and starts loading it. The closing handler starts the
		/// next load after each dismissal.
		/// </summary>
		public static void InitInterstitial ()
		{
			interstitial = new GoogleMobileAds.Api.InterstitialAd ("ca-app-pub-0000000000000000/0000000003");
			GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder ()
				.AddTestDevice ("SIMULATOR")
				.AddTestDevice ("YOUR_TEST_DEVICE_ID")
				.Build ();
			
			// Load an interstitial ad
			interstitial.LoadAd (request);
			
			interstitial.AdClosing += (object sender, System.EventArgs e) => {
				AdManager.shared.RequestNewInterstitial ();
			};
		}

		public static void ShowInterstitial ()
		{
			if (interstitial == null) {
				InitInterstitial ();
			}
			// Skips showing while the ad is still loading, for example one just created above.
			if (interstitial.IsLoaded ()) {
				interstitial.Show ();
			}
		}
	}
}
