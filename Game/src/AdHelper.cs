using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;

public class AdHelper : MonoBehaviour
{
	private bool mIsAdmobInterstitialReady = false;
	private bool mIsChartboostInterstitialReady = false;

	private const string ADMOB_IOS_BANNER_ID = "YOUR_ADMOB_IOS_BANNER_ID"; 
	private const string ADMOB_IOS_INTER_ID = "YOUR_ADMOB_IOS_INTER_ID";  

	private const string ADMOB_ANDROID_BANNER_ID = "YOUR_ADMOB_ANDROID_BANNER_ID";
	private const string ADMOB_ANDROID_INTER_ID = "YOUR_ADMOB_ANDROID_INTER_ID";
	private const string ADMOB_ANDROID_REWARD_ID = "YOUR_ADMOB_ANDROID_REWARD_ID"; 
	private const string ADMOB_ANDROID_NATIVE_ID = "YOUR_ADMOB_ANDROID_NATIVE_ID";

	private GameObject mCallback;
	public static AdHelper myInstance;
	private int mInterAdCount = 0;

	private BannerView bannerView;
	private InterstitialAd interstitial;
	private RewardBasedVideoAd rewardAds;

	public static event Action onRewardChips = delegate  {};
	public static event Action onRewardAdsReady = delegate {  };

	public bool mIsRewardAdReady = false;
	private bool mIsCallbackSent = false;
	private bool mIsShowBannerOnLoad = true;

	void Awake()
	{
		if (myInstance == null) 
		{
			myInstance = this;
			DontDestroyOnLoad (this.gameObject);
		} 
		else 
		{
			Destroy (this.gameObject);
		}
	}

	void Start () 
	{
		RequestBanner();
		RequestInterstitial ();
		RequestRewardVideoAds();
	}

	private void RequestBanner()
	{
		#if UNITY_EDITOR
			string adUnitId = "unused";
		#elif UNITY_ANDROID
			string adUnitId = ADMOB_ANDROID_BANNER_ID;
		#elif UNITY_IPHONE
			string adUnitId = ADMOB_IOS_BANNER_ID;
		#else
			string adUnitId = "unexpected_platform";
		#endif

		AdSize  bannerSize  = AdSize.Banner; 

		// Create a 320x50 banner at the bottom of the screen.
		bannerView = new BannerView(adUnitId, bannerSize, AdPosition.Bottom);
		bannerView.LoadAd (createAdRequest());
	}

	public void RequestInterstitial()
	{

		#if UNITY_EDITOR
			string adUnitId = "unused";
		#elif UNITY_ANDROID
			string adUnitId = ADMOB_ANDROID_INTER_ID;
		#elif UNITY_IPHONE
			string adUnitId = ADMOB_IOS_INTER_ID; 
		#else
			string adUnitId = "unexpected_platform";
		#endif

		// Initialize an InterstitialAd.
		if (interstitial != null)
			interstitial.Destroy();
		interstitial = new InterstitialAd(adUnitId);
		interstitial.OnAdClosed += HandleInterstitialClosed;

		interstitial.LoadAd (createAdRequest());
	} 

	public void RequestRewardVideoAds()
	{
		rewardAds = RewardBasedVideoAd.Instance; 

		if (rewardAds != null) 
		{
			rewardAds.OnAdClosed += onRewardAdsClosed;
			rewardAds.OnAdLoaded += onRewardAdLoaded;
			rewardAds.OnAdRewarded += onRewarded;

			loadRewardedAds ();
		}
	}

	private void loadRewardedAds()
	{
		if (rewardAds != null) 
		{
			#if UNITY_EDITOR
			string adUnitId = "unused";
			#elif UNITY_ANDROID
			string adUnitId = ADMOB_ANDROID_REWARD_ID;
			#elif UNITY_IPHONE
			string adUnitId = "unexpected_platform";
			#else
			string adUnitId = "unexpected_platform";
			#endif
			rewardAds.LoadAd (createAdRequest(),adUnitId);
		}
	}

	public void ShowRewardAds()
	{
		if (rewardAds != null) 
		{
			mIsCallbackSent = false;
			mIsRewardAdReady = false;
			rewardAds.Show();
		}
	}

	public void onRewardAdsClosed(object sender,EventArgs args)
	{
		Debug.Log ("reward ad closed");
		loadRewardedAds ();
	}

	public void onRewardAdLoaded(object sender,EventArgs args)
	{
		Debug.Log ("reward ad loaded");
		mIsRewardAdReady = true;

		if (onRewardAdsReady != null) 
		{
			onRewardAdsReady ();
		}
	}

	public  void  onRewarded(object sender,Reward reward)
	{
		Debug.Log ("on rewarded: " + reward.Amount);

		if (onRewardChips != null && !mIsCallbackSent) 
		{
			mIsCallbackSent = true;
			onRewardChips ();
		}
	}

	private AdRequest createAdRequest() {
		return new AdRequest.Builder()
			.Build();
	}


	public void ShowInterstitial() 
	{
		if (this.interstitial != null && interstitial.IsLoaded()) 
		{
			this.interstitial.Show();
		} 
		else
		{
			RequestInterstitial();
		}
	}


	public void HandleAdLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleAdLoaded event received.");
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print ("HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	public void HandleAdOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleAdOpened event received");
	}

	void HandleAdClosing(object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleAdClosing event received");
	}

	public void HandleAdClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleAdClosed event received");
	}

	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print ("HandleAdLeftApplication event received");
	}




	#region Interstitial callback handlers

	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLoaded event received.");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print(
			"HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialOpened event received");
	}

	void HandleInterstitialClosing(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosing event received");

	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosed event received");
		RequestInterstitial();
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLeftApplication event received");
	}

	#endregion

	public  bool isIPad()
	{
		return false;
	}
}
