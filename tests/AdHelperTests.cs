/*
 * Checks that the ad helper requests a banner, an interstitial and a reward video at start, pays a
 * reward once per video and replaces shown or failed ads. The counters are hooked to the static
 * events before the component is added, so the first ready signal is caught. Running 0.2 seconds
 * lets Start and its replies finish before each test. Dispose unhooks them, because static events
 * would otherwise keep counting in later tests.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdHelperTests : SceneTest
{
	readonly AdHelper mAds;
	int mReady, mRewards;

	public AdHelperTests()
	{
		AdHelper.onRewardAdsReady += OnReady;
		AdHelper.onRewardChips += OnReward;
		mAds = new GameObject("AdHelper").AddComponent<AdHelper>();
		Engine.Run(0.2f);
	}

	void OnReady() { mReady++; }
	void OnReward() { mRewards++; }

	public override void Dispose()
	{
		AdHelper.onRewardAdsReady -= OnReady;
		AdHelper.onRewardChips -= OnReward;
		base.Dispose();
	}

	[Fact]
	public void AtStartTheBannerInterstitialAndRewardVideoAreRequested()
	{
		Assert.Equal(new[] { "banner shown", "interstitial loaded", "reward video loaded" }, AdLog.Entries);
		Assert.True(mAds.mIsRewardAdReady);
		Assert.Equal(1, mReady);
	}

	[Fact]
	public void ARewardVideoRewardsOnceAndTheNextOneLoadsAfterItCloses()
	{
		mAds.ShowRewardAds();
		Assert.False(mAds.mIsRewardAdReady);
		Engine.Run(0.2f);
		Assert.Equal(1, mRewards);
		Assert.True(mAds.mIsRewardAdReady);
		Assert.Equal(2, mReady);
		mAds.ShowRewardAds();
		Engine.Run(0.2f);
		Assert.Equal(2, mRewards);
	}

	[Fact]
	public void AShownOrFailedInterstitialIsReplaced()
	{
		mAds.ShowInterstitial();
		Engine.Run(0.2f);
		// The first three entries are the start-up requests, so the entries for this show begin at
		// index 3.
		Assert.Equal(new[] { "interstitial shown", "interstitial loaded" }, AdLog.Entries.GetRange(3, 2));

		// One that failed to load is requested again when one is wanted.
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		// With GAME_OFFLINE set to 1 the network reads as unreachable, so the request and the next
		// show are expected to fail to load.
		mAds.RequestInterstitial();
		mAds.ShowInterstitial();
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		mAds.ShowInterstitial();
		mAds.ShowInterstitial();
		// Index 5 follows the three start-up entries and the two from the first show.
		Assert.Equal(new[] { "interstitial failed to load", "interstitial failed to load", "interstitial loaded", "interstitial shown" }, AdLog.Entries.GetRange(5, 4));
	}
}
