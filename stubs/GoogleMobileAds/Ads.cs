// Stand-in for the Google Mobile Ads plug-in (BannerView, InterstitialAd, AdRequest, AdSize): no ad
// is ever filled or shown.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		private readonly int iWidth_;
		private readonly int iHeight_;

		public AdSize(int width, int height)
		{
			iWidth_ = width;
			iHeight_ = height;
		}

		public static readonly AdSize SmartBanner = new AdSize(-1, -2);
	}

	public class AdRequest
	{
		private readonly List<string> pTestDevices_;

		private AdRequest(List<string> pTestDevices) { pTestDevices_ = pTestDevices; }

		public class Builder
		{
			private readonly List<string> pTestDevices_ = new List<string>();

			public Builder AddTestDevice(string deviceId)
			{
				pTestDevices_.Add(deviceId);
				return this;
			}

			public AdRequest Build() { return new AdRequest(pTestDevices_); }
		}
	}

	/// Each call is printed, so what the game asks of the banner can be read; nothing is shown.
	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { UnityEngine.Debug.Log("Ads: banner " + adUnitId + " at the " + position); }

		public void LoadAd(AdRequest request) { UnityEngine.Debug.Log("Ads: banner load (no ad is filled)"); }
		public void Show() { UnityEngine.Debug.Log("Ads: banner show"); }
		public void Hide() { UnityEngine.Debug.Log("Ads: banner hide"); }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdClosing;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { }

		/// No ad is ever filled here.
		public bool IsLoaded() { return false; }

		public void Show()
		{
			if (AdClosing != null) AdClosing(this, EventArgs.Empty);
		}
	}
}
