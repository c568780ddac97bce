/*
 * Drives the title and lobby screen. On Start it finds the sound and ad helpers, then takes one of
 * three paths: refresh profile, coins and XP for a session already logged in through
 * PlayFabManager, replay a saved login, or show the play-type layout so the player can choose one.
 * Static events from PlayFabManager, Currency, ProfileSelector, RoomSelector, AdHelper and
 * Leaderboard are subscribed in OnEnable and routed to handlers that update the UI. The
 * isShowingProfile and isShowingJoinDlg flags record which overlay is open, so the back key closes
 * the right one. Scene loads first set static fields on Constants and then call LoadSceneAsync.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using TMPro;
using System;

public class TitleScene : MonoBehaviour
{
	/// <summary>
	/// Sound indices: BTN and LEVELUP are passed to SoundManager.playSfx, and BGSOUND_LOBBY_JAZZ is
	/// passed to SoundManager.playBG.
	/// </summary>
	private const int BTN = 0;
	private const int LEVELUP = 5;
	private const int BGSOUND_LOBBY_JAZZ = 0;

	public static bool mUpdateProfile = true;
	private SoundManager mSoundMgr;
	private AdHelper mAdHelper;
	private Leaderboard mLeaderboard;
	private RoomSelector mRoomSelector;

	public GameObject mVideoAdBtn;

	public GameObject mProfileObj;
	public RawImage mProfileImage;
	public Text mProfileName;
	public GameObject mTitleLayout;
	public GameObject mProfileGuestLayout;
	public GameObject mProfileFBLayout;
	public GameObject mLeaderboardLayout;

	public TextMeshProUGUI mXPText;
	public TextMeshProUGUI mCoinsText;
	public TextMeshProUGUI mXPRemainingText;

	public GameObject mPlayTypeLayout;
	public GameObject mRoomTypeLayout;

	[HideInInspector]
	public bool isShowingProfile = false;

	public GameObject mVideoAdAnim;
	public GameObject mLeaderboardBtn;

	/// <summary>
	/// Set only when no saved login exists, so the profile selector opens once after the first
	/// setup completes.
	/// </summary>
	bool mIsShowProfile = false;
    /// <summary>
    /// True while the earn-coins or private-room dialog chain is open; a back press then closes it
    /// with DialogBox.HideDialogEx.
    /// </summary>
    bool isShowingJoinDlg = false;

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable; otherwise the static events
    /// would keep referencing this component after it is disabled.
    /// </summary>
    private void OnEnable()
	{
		PlayFabManager.OnLoginCallback += onPlayfablogin;
		PlayFabManager.OnPlayfabSetupCompleteCallback += onPlayfabSetupComplete;
		PlayFabManager.onPlayerNameUpdatedEvent += onPlayerNameUpdated;
		PlayFabManager.OnPlayerXPModifiedEvent += onXpUpdated;
		Currency.OnPlayerCoinsUpdatedEvent += onCurrencyUpdated;

		ProfileSelector.onProfileUpdated += onPlayerChangedProfile;

		RoomSelector.onRoomTypeSelected += onPlayerSelectedRoom;
		RoomSelector.onWatchVideoRequest += onPlayerWantToWatchVideo;
		RoomSelector.onRoomTypeScreenHidden += onRoomSelectionHidden;

		AdHelper.onRewardAdsReady += onRewardVideoAdsReady;
		AdHelper.onRewardChips += onRewardForVideoWatched;

		Leaderboard.onLeaderboardReady += onLeaderboardFetched;
		Leaderboard.onLeaderboardHidden += onLeaderboardHide;
    }


	private void OnDisable()
    {
		PlayFabManager.OnLoginCallback -= onPlayfablogin;
		PlayFabManager.OnPlayfabSetupCompleteCallback -= onPlayfabSetupComplete;
		PlayFabManager.onPlayerNameUpdatedEvent -= onPlayerNameUpdated;
		PlayFabManager.OnPlayerXPModifiedEvent -= onXpUpdated;
		Currency.OnPlayerCoinsUpdatedEvent -= onCurrencyUpdated;

		ProfileSelector.onProfileUpdated -= onPlayerChangedProfile;

		RoomSelector.onRoomTypeSelected -= onPlayerSelectedRoom;
		RoomSelector.onWatchVideoRequest -= onPlayerWantToWatchVideo;

		AdHelper.onRewardAdsReady -= onRewardVideoAdsReady;
		AdHelper.onRewardChips -= onRewardForVideoWatched;

		Leaderboard.onLeaderboardReady -= onLeaderboardFetched;
		Leaderboard.onLeaderboardHidden -= onLeaderboardHide;

		RoomSelector.onRoomTypeScreenHidden -= onRoomSelectionHidden;
    }

    // Use this for initialization
    void Start () {
		// The helpers are found by object name; if an object is absent, its field stays null.
		GameObject go = GameObject.Find("SoundMgr");
		if (go != null)
		{
			mSoundMgr = go.GetComponent<SoundManager>();
		}

		GameObject ah = GameObject.Find("AdHelper");
		if (ah != null)
		{
			mAdHelper = ah.GetComponent<AdHelper>();
		}

		// The leaderboard button starts dimmed and untappable; onPlayfabSetupComplete or
		// onLeaderboardFetched enables it.
		disableLeaderboardBtn();

		mLeaderboard = mLeaderboardLayout.GetComponent<Leaderboard>();
		mRoomSelector = mRoomTypeLayout.GetComponent<RoomSelector>();

		playBG();
		// With a live session no login is started, and setup completion is run directly through
		// onPlayfabSetupComplete.
		if(PlayFabManager.instance.loggedInToCurrentSession)
		{
			mTitleLayout.SetActive(true);
            int currentLevel = PlayFabManager.instance.playerLevel;
			// Constants.PRVS_LEVEL holds the level recorded by the last setup. This check must run
			// before onPlayfabSetupComplete overwrites it, or a level-up would never be detected.
			if (currentLevel > Constants.PRVS_LEVEL)
			{
				isShowingProfile = true;
				mSoundMgr.playSfx(LEVELUP);
				DialogBox.showSparks();
				DialogBox.Show("Level Up!", "Congrats!!\n\n You leveled up!", "OK", (ok) => {}, false, null, false, false, 2);
			}

			onPlayfabSetupComplete();
			updateCoinsAndXP();

			// With zero or fewer coins, the earn-coins offer appears one second later;
			// showEarnMoneyDlg shows nothing unless a reward ad is ready.
			if(PlayFabManager.instance.currency.totalCoins <= 0)
			{
				this.Invoke("showEarnMoneyDlg", 1f);
			}
		}
		else
		{
			// Not logged in this session: session XP resets, and a saved login type is replayed.
			// Otherwise the play-type layout is shown, and mIsShowProfile makes setup open the
			// profile selector afterwards.
			Constants.CUR_SESSION_XP = 0;

			if (PreferenceManager.isLoggedIn)
			{
				PlayFabManager.instance.Login(PreferenceManager.loginType);
			}
			else
            {
				Debug.Log("not logged in");
                mIsShowProfile = true;
                mPlayTypeLayout.SetActive(true);
            }
		}

		// A non-empty saved "ProfileName" preference overrides the shown name; the same override
		// follows the playerName assignment in onPlayfabSetupComplete and onPlayerChangedProfile.
		mProfileName.text = PlayerPrefs.GetString("ProfileName") != string.Empty ? PlayerPrefs.GetString("ProfileName").ToUpper() : mProfileName.text;
    }

    private void LoadUnityAds ()
    {
    }

	// Update is called once per frame
	void Update () {
		// Unity also reports the Android back button as KeyCode.Escape.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			onBackPressed();
		}
	}

	/// <summary>
	/// Closes one layer per press, in priority order: the join or earn-coins dialog, any other
	/// dialog, open overlays (only in a logged-in session), and finally the quit prompt.
	/// </summary>
	public void onBackPressed ()
	{
		Debug.Log("***** " + isShowingProfile);

        if(isShowingJoinDlg)
        {
            isShowingJoinDlg = false;
            DialogBox.HideDialogEx();
        }
		else if(DialogBox.showingDialog)
		{
			Debug.Log("***** 2" + isShowingProfile);
			DialogBox.CloseDialog();
		}
		else if(isShowingProfile && PlayFabManager.instance.loggedInToCurrentSession)
		{
			Debug.Log("***** 3" + isShowingProfile);
			mPlayTypeLayout.SetActive(false);

			mRoomSelector.hide();

			mProfileFBLayout.GetComponent<ProfileSelector>().hide(PreferenceManager.loginType);
			mProfileGuestLayout.GetComponent<ProfileSelector>().hide(PreferenceManager.loginType);

			mLeaderboard.hideLeaderboard();

			isShowingProfile = false;

			checkVideoAds();
		}
		else
		{
			Debug.Log("***** 4" + isShowingProfile);
			showQuitOnlyDlg();
		}
	}

	/// <summary>
	/// Raised when the room selector closes itself, so the next back press is not spent on it.
	/// </summary>
	void onRoomSelectionHidden()
    {
		isShowingProfile = false;
    }

	public void ShowRewardedAd()
	{
	}

	/// <summary>
	/// Only logs the outcome of an ad show; coins are granted in onRewardForVideoWatched.
	/// </summary>
	void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
	{
		switch (result)
		{
		case UnityEngine.Advertisements.ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}

	/// <summary>
	/// Yes quits the application; No clears isShowingProfile so back presses go to normal handling
	/// again.
	/// </summary>
	void showQuitOnlyDlg()
	{
		isShowingProfile = true;
		string msg = "Are you sure you want to quit?";
		DialogBox.Show("Quit", msg, "Yes", "No", (yes) => {
			if(yes)
			{
				Application.Quit();
			}
			else
			{
				isShowingProfile = false;
			}
		},false);
	}

	/// <summary>
	/// Runs through Invoke from Start. Choosing Yes starts the reward ad; choosing No clears
	/// isShowingJoinDlg.
	/// </summary>
	void showEarnMoneyDlg()
    {
		if(mAdHelper.mIsRewardAdReady)
        {
            isShowingJoinDlg = true;
            DialogBox.Show("Earn Coins!", "You can earn <color=" + Constants.SPECIALWORD_COLOR + ">" + Constants.REWARD_COINS + "</color> coins by watching video ads!\n\nWould you like to watch now?", "Yes", "No", (yes) => {
                if (yes)
                {
                    onWatchVideoAd();
                }
                else
                {
                    isShowingJoinDlg = false;
                }
            }, false);
        }
    }

	/// <summary>
	/// true plays the lobby track, false stops background sound.
	/// </summary>
	void onBgSoundStateChanged(bool val)
	{
		if(val)
		{
			mSoundMgr.playBG(BGSOUND_LOBBY_JAZZ);
		}
		else
		{
			mSoundMgr.stopBGSound();
		}
	}

	void playBG()
    {
		onBgSoundStateChanged(PreferenceManager.isSoundEnabled);
	}

	/// <summary>
	/// The loading screen shown here is hidden by onPlayfabSetupComplete.
	/// </summary>
	public void onLoginViaFacebook()
    {
		mSoundMgr.playSfx(BTN);
		DialogBox.ShowLoadingScreen("Logging in to Facebook....");
		mPlayTypeLayout.SetActive(false);
		mTitleLayout.SetActive(true);
		PlayFabManager.instance.Login(LoginType.Facebook);
	}

	/// <summary>
	/// Guest login shows no loading screen; onPlayfablogin switches the layouts.
	/// </summary>
	public void onLoginAsGuest()
	{
		mSoundMgr.playSfx(BTN);
		PlayFabManager.instance.Login(LoginType.Guest);
    }

	/// <summary>
	/// Runs for every login result, success or failure, and only swaps layouts; profile data waits
	/// for the setup-complete event.
	/// </summary>
	void onPlayfablogin(bool success, LoginType loginType, bool isNewAccount, PlayFab.PlayFabError error)
    {
		mPlayTypeLayout.SetActive(false);
		mTitleLayout.SetActive(true);
	}

	/// <summary>
	/// Called by PlayFabManager's setup event and directly from Start. The profile picture loads
	/// asynchronously and stays hidden if no sprite returns. Name, level and XP labels are then
	/// filled, PRVS_LEVEL is stored for the next level-up check, the daily bonus is checked, and
	/// the ad and leaderboard buttons are enabled.
	/// </summary>
	void onPlayfabSetupComplete()
    {
		Debug.Log("SETUP COMPLETE....");
		DialogBox.HideLoadingScreen();
		isShowingProfile = false;

		PlayFabManager.instance.GetProfileSprite((sprite) =>
        {
			if(sprite != null)
            {
				mProfileImage.texture = sprite.texture;
				mProfileObj.SetActive(true);
            }
        });

		mProfileName.text = PlayFabManager.instance.playerName.ToUpper();
		mProfileName.text = PlayerPrefs.GetString("ProfileName") != string.Empty ? PlayerPrefs.GetString("ProfileName").ToUpper() : mProfileName.text;
		mXPText.text = "Level  " + PlayFabManager.instance.playerLevel;
		Constants.PRVS_LEVEL = PlayFabManager.instance.playerLevel;
		mXPRemainingText.text = "XP: " + PlayFabManager.instance.playerXP + "/" + PlayFabManager.instance.playerLevelUpXp;
		mXPRemainingText.transform.parent.gameObject.SetActive(true);
        
		DailyRewardCheck();

		checkVideoAds();
		enableLeaderboardBtn();

		if(mIsShowProfile)
        {
			// Cleared before opening the selector, so later setup events do not reopen it.
			mIsShowProfile = false;

			if (PreferenceManager.loginType == LoginType.Facebook)
			{
				mProfileFBLayout.GetComponent<ProfileSelector>().show(LoginType.Facebook);
			}
			else
			{
				mProfileGuestLayout.GetComponent<ProfileSelector>().show(LoginType.Guest);
			}
			isShowingProfile = true;
		}
	}

	/// <summary>
	/// to is the new total, which is also mirrored into PreferenceManager.coins.
	/// </summary>
	void onCurrencyUpdated(int from, int to)
	{
		Debug.Log("Coins: " + from + " to " + to);
		mCoinsText.text = to.ToString();
		PreferenceManager.coins = to;
	}

	void onXpUpdated(int xp)
	{
		Debug.Log("xp: " + xp);
		Constants.PRVS_XP = xp;
	}

	void onPlayerNameUpdated(string name)
	{
		Debug.Log("playerName: " + name);
		mProfileName.text = name.ToUpper();
	}

	/// <summary>
	/// Repeats the picture and name refresh from setup, without touching XP or coins.
	/// </summary>
	void onPlayerChangedProfile()
    {
		PlayFabManager.instance.GetProfileSprite((sprite) =>
		{
			if (sprite != null)
			{
				mProfileImage.texture = sprite.texture;
				mProfileObj.SetActive(true);
			}
		});

		mProfileName.text = PlayFabManager.instance.playerName.ToUpper();
		mProfileName.text = PlayerPrefs.GetString("ProfileName") != string.Empty ? PlayerPrefs.GetString("ProfileName").ToUpper() : mProfileName.text;
        Debug.Log("PP: " + PlayFabManager.instance.guestAvatarIndex);
    }

	/// <summary>
	/// Rewrites the coin, level and XP labels from PlayFabManager; XP reads "XP: current / needed".
	/// </summary>
	void updateCoinsAndXP()
    {
		
		mCoinsText.text = PlayFabManager.instance.currency.totalCoins.ToString();
		mXPText.text = "Level " + PlayFabManager.instance.playerLevel;
		mXPRemainingText.text = "XP: " + PlayFabManager.instance.playerXP + " / " + PlayFabManager.instance.playerLevelUpXp;
		mXPRemainingText.transform.parent.gameObject.SetActive(true);
		
	}

	/// <summary>
	/// The local game scene loads directly, with playWithFriends false and no loading screen.
	/// </summary>
	public void onPlayOffline()
    {
		mSoundMgr.playSfx(BTN);
		Constants.playWithFriends = false;
		SceneManager.LoadSceneAsync("GameScene_local");
	}

	public void onPlayOnline()
    {
		mSoundMgr.playSfx(BTN);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            DialogBox.Show("No Internet", "Check your internet connection", "OK", (ok) => { }, false, null, false, false, 2);
        }
        else
        {
            // Picking a room raises onRoomTypeSelected, which leads to onPlayerSelectedRoom.
            mRoomSelector.show();
            isShowingProfile = true;
        }
    }

	public void onPlayWithFriends()
    {
		mSoundMgr.playSfx(BTN);
		isShowingJoinDlg = true;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            DialogBox.Show("No Internet", "Check your internet connection", "OK", (ok) => { }, false, null, false, false, 2);
        }
        else
        {
            // Create clears PRIVATE_ROOM_CODE, while Join stores the typed code there; both paths
            // set playWithFriends before loading GameScene.
            DialogBox.Show("Private Room", "What would you like to do?", "Create", "Join", (create) =>
            {
                if (create)
                {
                    DialogBox.ShowLoadingScreen("Loading...");
                    Constants.PRIVATE_ROOM_CODE = string.Empty;
                    Constants.playWithFriends = true;
                    Constants.mIsFakePlayer = false;
                    SceneManager.LoadSceneAsync("GameScene");
                }
                else
                {
                    showJoinRoomDlg();
                }
            }, false);
        }
	}

	/// <summary>
	/// The typed value is read with DialogBox.getEditFieldValue. Only a code of exactly 4
	/// characters loads GameScene. Any other length, including empty, shows an alert whose OK
	/// reopens this dialog, repeating until a valid code or Close.
	/// </summary>
	void showJoinRoomDlg()
	{
		Debug.Log("on join...");
		DialogBox.Show("Private Room", "Enter Room Code", "Join", "Close", (join) =>
		{
			if (join)
			{
				Constants.PRIVATE_ROOM_CODE = DialogBox.getEditFieldValue();
				if(Constants.PRIVATE_ROOM_CODE.Length == 4)
				{
					DialogBox.ShowLoadingScreen("Loading...");
					Constants.playWithFriends = true;
					Constants.mIsFakePlayer = false;
					SceneManager.LoadSceneAsync("GameScene");
				}
				else
				{
					DialogBox.Show("Alert", "Please enter proper room code", "OK", (ok) => {
						showJoinRoomDlg();
					}, false, null, false, false, 2);
				}
			}
		}, true);
	}

	/// <summary>
	/// Same reachability test that the button handlers perform inline.
	/// </summary>
	static public bool isInternetAvailable()
	{
		return ( Application.internetReachability != NetworkReachability.NotReachable);
	}

	/// <summary>
	/// Opens the selector that matches the saved login type.
	/// </summary>
	public void onProfilePicTap()
	{
		mSoundMgr.playSfx(BTN);
		if (PreferenceManager.loginType == LoginType.Facebook)
		{
			mProfileFBLayout.GetComponent<ProfileSelector>().show(LoginType.Facebook);
		}
		else
		{
			mProfileGuestLayout.GetComponent<ProfileSelector>().show(LoginType.Guest);
		}
		isShowingProfile = true;
	}


	public void onPlayerSelectedRoom(Constants.YAHTZEE_ROOMS roomType)
    {
		mRoomTypeLayout.SetActive(false);

		Constants.ROOM_TYPE = roomType;
		// The fee is the enum's integer value divided by 3 with truncation: a value of 300 costs
		// 100 coins, 100 costs 33. It is deducted from both the local and the PlayFab balance
		// before the scene loads.
		int fees = (int)roomType / 3;
		PreferenceManager.coins -= fees;
		PlayFabManager.instance.currency.SubtractCoins(fees);
		Constants.playWithFriends = false;
		Constants.mIsFakePlayer = false;
		DialogBox.ShowLoadingScreen("Loading...");
		SceneManager.LoadSceneAsync("GameScene");
	}

	void onRewardVideoAdsReady()
    {
		enablevideoAdBtn();
    }

	/// <summary>
	/// Syncs the button with AdHelper's readiness flag.
	/// </summary>
	void checkVideoAds()
    {
		if(mAdHelper.mIsRewardAdReady)
        {
			enablevideoAdBtn();
		}
		else
        {
			disableVideoAdBtn();
        }
	}

	/// <summary>
	/// The reward is added to both balances, confirmed by a dialog and shown on the labels; the
	/// reward sound plays 0.5 s later through Invoke.
	/// </summary>
	void onRewardForVideoWatched()
    {
		PreferenceManager.coins += Constants.REWARD_COINS;
		PlayFabManager.instance.currency.AddCoins(Constants.REWARD_COINS);
		DialogBox.Show("Congrats!!", "You earned <color=" + Constants.SPECIALWORD_COLOR + ">" + Constants.REWARD_COINS + "</color> coins", "OK", (ok) => { }, false, null, false, false, 2);
		updateCoinsAndXP();
		this.Invoke("invokeRewardSfx", 0.5f);
	}

	void invokeRewardSfx()
    {
		mSoundMgr.playSfx(LEVELUP);
	}

	public void onWatchVideoAds()
    {
		mSoundMgr.playSfx(BTN);
		onWatchVideoAd();
	}

	void onWatchVideoAd()
    {
		mAdHelper.ShowRewardAds();
		// The button stays dimmed until AdHelper raises onRewardAdsReady or checkVideoAds finds an
		// ad ready.
		disableVideoAdBtn();
	}
	/// <summary>
	/// Enabled look: full alpha on the child "avatar" image and "name" text, with raycastTarget on
	/// so the avatar takes taps. Any exception from toggling the animation object is ignored.
	/// </summary>
	void enablevideoAdBtn()
    {
		RawImage mAvatarImage = mVideoAdBtn.transform.Find("avatar").GetComponent<RawImage>();
		Text mPlayerName = mVideoAdBtn.transform.Find("name").GetComponent<Text>();

		mAvatarImage.color = new Color(mAvatarImage.color.r, mAvatarImage.color.g, mAvatarImage.color.b, 1);
		mPlayerName.color = new Color(mPlayerName.color.r, mPlayerName.color.g, mPlayerName.color.b, 1);
		mAvatarImage.raycastTarget = true;

		try {
			mVideoAdAnim.SetActive(true);
		}
		catch(Exception) {
		}
	}

	/// <summary>
	/// Disabled look: alpha 0.35 and raycastTarget off, so taps on the avatar are ignored.
	/// </summary>
	void disableVideoAdBtn()
    {
		RawImage mAvatarImage = mVideoAdBtn.transform.Find("avatar").GetComponent<RawImage>();
		Text mPlayerName = mVideoAdBtn.transform.Find("name").GetComponent<Text>();

		mAvatarImage.color = new Color(mAvatarImage.color.r, mAvatarImage.color.g, mAvatarImage.color.b, 0.35f);
		mPlayerName.color = new Color(mPlayerName.color.r, mPlayerName.color.g, mPlayerName.color.b, 0.35f);
		mAvatarImage.raycastTarget = false;

		try {
			mVideoAdAnim.SetActive(false);
		}
		catch(Exception) {
		}
	}

	void onPlayerWantToWatchVideo()
    {
		onWatchVideoAd();
    }

	void DailyRewardCheck()
	{
		string rewardDate = PreferenceManager.playDate;
		// On the first check the current time becomes the reference date, and no bonus is given.
		if (string.IsNullOrEmpty(rewardDate))
		{
			rewardDate = System.Convert.ToString(System.DateTime.Now, System.Globalization.CultureInfo.InvariantCulture);
			PreferenceManager.playDate = rewardDate;
		}

		// The date is written and parsed with the invariant culture, so the stored string
		// round-trips whatever the device locale.
		System.DateTime olderDate = System.Convert.ToDateTime(rewardDate, System.Globalization.CultureInfo.InvariantCulture);
		System.DateTime newDate = System.DateTime.Now;

		// Days counts whole 24-hour spans. With a stored time of 10:00 yesterday, a check at 09:59
		// today gives 0 and no bonus; at 10:00 it gives 1.
		if (newDate.Subtract(olderDate).Days >= 1)
		{
			// Give reward
			string fullDate = System.Convert.ToString(newDate, System.Globalization.CultureInfo.InvariantCulture);
			// The new date is saved immediately, but coins are added only when the dialog's OK is
			// pressed.
			PreferenceManager.playDate = fullDate;
			mSoundMgr.playSfx(LEVELUP);
			DialogBox.Show("Daily Bonus", "You got a daily bonus of <color=" + Constants.SPECIALWORD_COLOR + ">" + Constants.DAILY_BONUS_COINS + "</color> coins!!", "OK", (ok) => {
				PreferenceManager.coins += Constants.DAILY_BONUS_COINS;
				PlayFabManager.instance.currency.AddCoins(Constants.DAILY_BONUS_COINS);
			}, false, null, false, false, 2);
		}
	}

	/// <summary>
	/// The leaderboard dims the video-ad button while shown, so its state is restored here.
	/// </summary>
	void onLeaderboardHide()
    {
		checkVideoAds();
    }

	void onLeaderboardFetched()
    {
		enableLeaderboardBtn();
	}

	/// <summary>
	/// Same styling as the video-ad button, without the animation.
	/// </summary>
	void enableLeaderboardBtn()
    {
		RawImage mAvatarImage = mLeaderboardBtn.transform.Find("avatar").GetComponent<RawImage>();
		Text mPlayerName = mLeaderboardBtn.transform.Find("name").GetComponent<Text>();

		mAvatarImage.color = new Color(mAvatarImage.color.r, mAvatarImage.color.g, mAvatarImage.color.b, 1);
		mPlayerName.color = new Color(mPlayerName.color.r, mPlayerName.color.g, mPlayerName.color.b, 1);
		mAvatarImage.raycastTarget = true;
	}

	void disableLeaderboardBtn()
    {
		RawImage mAvatarImage = mLeaderboardBtn.transform.Find("avatar").GetComponent<RawImage>();
		Text mPlayerName = mLeaderboardBtn.transform.Find("name").GetComponent<Text>();

		mAvatarImage.color = new Color(mAvatarImage.color.r, mAvatarImage.color.g, mAvatarImage.color.b, 0.35f);
		mPlayerName.color = new Color(mPlayerName.color.r, mPlayerName.color.g, mPlayerName.color.b, 0.35f);
		mAvatarImage.raycastTarget = false;
	}

	public void onShowLeaderboard()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            DialogBox.Show("No Internet", "Check your internet connection", "OK", (ok) => { }, false, null, false, false, 2);
        }
        else
        {
            mSoundMgr.playSfx(BTN);
            // The video-ad button stays dimmed while the leaderboard is up; onLeaderboardHide
            // restores it.
            disableVideoAdBtn();
            isShowingProfile = true;
            mLeaderboard.showLevelLeaderboard();
        }
    }
}
