// Stand-in for Google Mobile Ads (AdMob), an ad service: ads load and show at once (an interstitial fails to load
// without internet); a shown interstitial closes on the next frame; a shown reward video rewards, then closes.
using System;
using UnityEngine;

namespace GoogleMobileAds
{
	// The SDK's root namespace; AdHelper imports it and uses the types of GoogleMobileAds.Api.
	public static class MobileAds { }
}

namespace GoogleMobileAds.Api
{
	// What the service was asked to show, in order (the service's own record).
	public static class AdLog
	{
		public static readonly System.Collections.Generic.List<string> Entries = new System.Collections.Generic.List<string>();
		internal static void Add(string entry) { Entries.Add(entry); }
		internal static void Clear() { Entries.Clear(); }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

	public class Reward : EventArgs
	{
		public double Amount;
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
		public void LoadAd(AdRequest request) { AdLog.Add("banner shown"); }
	}

	public class InterstitialAd
	{
		bool mLoaded;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request)
		{
			mLoaded = Application.internetReachability != NetworkReachability.NotReachable;
			AdLog.Add(mLoaded ? "interstitial loaded" : "interstitial failed to load");
		}
		public bool IsLoaded() { return mLoaded; }
		public void Destroy() { mLoaded = false; OnAdClosed = null; }

		public void Show()
		{
			if (!mLoaded)
				return;
			mLoaded = false;
			AdLog.Add("interstitial shown");
			Engine.Post(() =>
			{
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}
	}

	public class RewardBasedVideoAd
	{
		bool mLoaded;
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;

		public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
		internal static void Reset() { Instance = new RewardBasedVideoAd(); AdLog.Clear(); }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Engine.Post(() =>
			{
				mLoaded = true;
				AdLog.Add("reward video loaded");
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Show()
		{
			if (!mLoaded)
				return;
			mLoaded = false;
			AdLog.Add("reward video shown");
			Engine.Post(() =>
			{
				OnAdRewarded?.Invoke(this, new Reward { Amount = 1 });
				Engine.Post(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
			});
		}
	}
}
