/*
 * Keeps one persistent PlayFab client session for the game. It logs the player in either as a
 * guest, keyed on the device identifier, or through Facebook, and then loads currency, display
 * name and stored user data. It also serves leaderboards, friends, stats, events and avatar
 * sprites. Every login outcome goes through the static OnLoginCallback, which OnLoginEvent
 * handles: a new account first posts default user data and waits for the "finalDefaultData" write
 * before it fetches combined account info, while an existing account fetches after a two-second
 * delay. Most server calls do nothing unless the device is online and loggedInToCurrentSession is
 * true, and the level, XP and win-count setters push each change to PlayFab user data at once.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;

public class PlayFabManager : MonoBehaviour
{

	/// <summary>
	/// Singleton assigned in Awake; any later copy of this component destroys its own GameObject,
	/// so only the first survives scene loads.
	/// </summary>
	public static PlayFabManager instance = null;

	/// <summary>
	/// Event to trigger when Player XP is modified
	/// </summary>
	public static event Action<int> OnPlayerXPModifiedEvent;

	/// <summary>
	/// Event to trigger when player name is modified.
	/// </summary>
	public static event PlayerNameUpdatedEvent onPlayerNameUpdatedEvent;

	/// <summary>
	/// Callback to be triggered when Login is success or fail.
	/// </summary>
	public static event LoginCallback OnLoginCallback;

	/// <summary>
	/// Callback to be triggered when the player data has been fetched after login.
	/// </summary>
	public static event PlayfabSetupCompleteCallback OnPlayfabSetupCompleteCallback;

	/// <summary>
	/// In-house event to check if user default data was posted during A/C creation.
	/// </summary>
	private static event FinishedInitialUserDataPostCallback OnFinishedInitialUserDataPostCallback;

	/// <summary>
	/// Cache of user data records from the last GetPlayerCombinedInfo result; GetUserDataValue
	/// reads from it, and each fetch replaces it wholesale instead of merging.
	/// </summary>
	private Dictionary<string, UserDataRecord> completeUserData = new Dictionary<string, UserDataRecord>();
	/// <summary>
	/// Every assignment raises onPlayerNameUpdatedEvent with the new value, even when it equals the
	/// old one.
	/// </summary>
	public string playerName {
		get { return _playerName; }
		set {
			_playerName = value;

				if (onPlayerNameUpdatedEvent != null) {
					onPlayerNameUpdatedEvent(_playerName);
				}
			}
		}

	#region Player Data
	/// <summary>
	/// Filled from the login result; GetCombinedAccountInfo sends it as the PlayFabId, and
	/// GetProfileSprite uses it for guests.
	/// </summary>
	public string playFabID;
	[HideInInspector]
	public bool loggedInToCurrentSession = false;
	[HideInInspector]
	public Currency currency = null;
	[HideInInspector]
	public string guestname;
	[HideInInspector]
	public string profileURL;
	private string _playerName = "Player";
	/// <summary>
	/// -1 means unset; Awake replaces it with a random index from 1 to 9, because the int overload
	/// of Random.Range excludes 10. It indexes mAvatars, so that array needs an entry at every
	/// index in use.
	/// </summary>
	public int guestAvatarIndex = -1;
	public Sprite[] mAvatars;
	/// <summary>
	/// The loader writes these backing fields directly, so values read from the server are not
	/// posted straight back.
	/// </summary>
	private int pLevel = 0;
	private int pWinCount = 0;

	/// <summary>
	/// Starts at 1000, the same value posted for new accounts and the fallback used when a loaded
	/// value parses to 0.
	/// </summary>
	private int pLevelUpXp = 1000;
	public int playerLevel
	{
		get
		{
			return pLevel;
		}
		set
		{
			pLevel = value;
			// Stored as public user data (the false flag); the write is skipped when offline or
			// not logged in, but the local value still changes.
			UpdateUserData ("level", pLevel.ToString(), false);
		}
	}

	public int playerLevelUpXp
	{
		get
		{
			return pLevelUpXp;
		}
		set
		{
			pLevelUpXp = value;
			UpdateUserData ("levelUpXp", pLevelUpXp.ToString (), false);
		}
	}

	public int playerWinCount
	{
		get
		{
			return pWinCount;
		}
		set
		{
			pWinCount = value;
			UpdateUserData ("winCount", pWinCount.ToString(), false);
		}
	}


	private int _xp = 0;
	public int playerXP{
		get
		{
			return _xp;
		}
		set
		{
			// Negative results clamp to 0, so 50 XP minus 80 stores 0. The value is then stored as
			// private user data and announced through OnPlayerXPModifiedEvent. Loading from the
			// server also assigns through this setter, so each fetch re-posts the XP and fires the
			// event.
			_xp = value;
			if(_xp < 0)
				_xp = 0;
			Debug.Log ("Player XP Modified : " + _xp);
			UpdateUserData ("playerXP", _xp.ToString (), true);

			if (OnPlayerXPModifiedEvent != null)
				OnPlayerXPModifiedEvent (_xp);
		}
	}
		
	private int updateUserDataRetryCount = 3;
	#endregion
	private bool isNewAccount = false;

	/// <summary>
	/// Raised only by UpdateUserData when the "finalDefaultData" write completes, which marks the
	/// end of the default-data batch.
	/// </summary>
	private delegate void FinishedInitialUserDataPostCallback(bool success);
	public delegate void LoginCallback(bool success, LoginType type, bool isNewAccount, PlayFabError error);
	public delegate void PlayerNameUpdatedEvent(string name);
	public delegate void PlayfabSetupCompleteCallback();

	/// <summary>
	/// Callbacks to facilitate Getting the full laeaderboards.
	/// </summary>
	public delegate void GetLeaderboardCallback(bool success,string leaderboardName, List<PlayerLeaderboardEntry> leaderboardAroundPlayer);
	public delegate void GetFriendsLeaderboardCallback(bool success, List<PlayerLeaderboardEntry> leaderboardAroundPlayer);
	public delegate void GetFriendsCallback(bool success, List<FriendInfo> friends);

	/// <summary>
	/// The login event is static, so the handler is attached here and detached in OnDisable; only
	/// an enabled instance reacts to login results.
	/// </summary>
	protected void OnEnable()
	{
		OnLoginCallback += OnLoginEvent;
	}

	protected void OnDisable()
	{
		OnLoginCallback -= OnLoginEvent;
	}

	/// <summary>
	/// The guest avatar is rolled before the singleton check. The first instance then becomes
	/// instance and persists across scene loads.
	/// </summary>
	void Awake ()
	{
		if (guestAvatarIndex == -1) {
			guestAvatarIndex = UnityEngine.Random.Range (1,10);
		}
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		}

		else if(instance != this)
		{
			Destroy(this.gameObject);
		}
	}

	void Start ()
	{

	}

	#region Login Methods

	/// <summary>
	/// Entry point for logging in. When offline it shows a dialog and returns without trying;
	/// LoginType.None and unknown values do nothing. Results arrive later through OnLoginCallback.
	/// </summary>
	public void Login (LoginType loginType)
	{
		if (!Game.isConnectedToInternet) {
			DialogBox.Show ("No Internet", "Check your internet connection", "OK",delegate(bool ok) {
				Debug.Log ("Close");
			});
			return;
		}
		switch (loginType) {
		case LoginType.None:
			break;
		case LoginType.Facebook:
			LoginToFacebook();
			break;
		case LoginType.Guest:
			LoginAsGuest ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Handles every login outcome, including the failure that GetCombinedAccountInfo's error path
	/// raises with LoginType.None.
	/// </summary>
	private void OnLoginEvent (bool success, LoginType type, bool isNewAccount, PlayFabError error)
	{
		Debug.Log ("OnLoginEvent : " + success + " LoginType " + type + " isNewAccount " + isNewAccount);
		if (success) {
			// Must be set before SetDefaultValuesForNewAccount or GetCombinedAccountInfo runs,
			// since both return early while it is false.
			this.loggedInToCurrentSession = true;
			PreferenceManager.loginType = type;
			PreferenceManager.isLoggedIn = true;
			this.isNewAccount = isNewAccount;
			// A new account posts defaults first and fetches account info only after the final
			// default write reports success. An existing account fetches after a 2-second Invoke;
			// Invoke finds the method by its name string, so renaming GetCombinedAccountInfo would
			// break this call without a compile error.
			if (isNewAccount) {
				SetDefaultValuesForNewAccount ();
			}
			else
				Invoke ("GetCombinedAccountInfo", 2);
			
			// Shown after the fetch is scheduled; the failure branch below and
			// HandleConnectionError hide it when it is up.
			DialogBox.ShowLoadingScreen ("Please wait. Fetching user data.");
			switch (type) {
			case LoginType.None:
				break;
			case LoginType.Facebook:
				break;
			case LoginType.Guest:
				break;
			default:
				break;
			}
		} else {
			this.loggedInToCurrentSession = false;
			if (DialogBox.showingLoadingScreen) {
				DialogBox.HideLoadingScreen ();
			}

			// The player dismisses the alert, and then the active scene reloads asynchronously to
			// start over.
			DialogBox.Show("Alert", "Login Failed. Please try again.", "OK", delegate(bool ok) {
				SceneManager.LoadSceneAsync (SceneManager.GetActiveScene ().buildIndex);
			});

			// Each failure caller in this class passes the PlayFabError, and its fields are read
			// here and below.
			if (error.ErrorMessage.Contains ("Cannot resolve")) {
				Debug.Log ("Not able to connect to playfab");
			}

			string errorMessage = string.Empty;
			// Maps the error to a readable message, which is only logged. The order matters:
			// InvalidParams is split by which field appears in ErrorDetails, with Password tested
			// first. Because && binds tighter than ||, the second test reads as (InvalidParams and
			// Username) or InvalidUsername.
			if (error.Error == PlayFabErrorCode.InvalidParams && error.ErrorDetails.ContainsKey ("Password")) {
				errorMessage = "Invalid Password";
			} else if (error.Error == PlayFabErrorCode.InvalidParams && error.ErrorDetails.ContainsKey ("Username") || error.Error == PlayFabErrorCode.InvalidUsername) {
				errorMessage = "Invalid Username";
			} else if (error.Error == PlayFabErrorCode.AccountNotFound ) {
				errorMessage = "Account Not Found, you must have a linked PlayFab account. Start by registering a new account or using your device id";
			} else if (error.Error == PlayFabErrorCode.AccountBanned ) {
				errorMessage = "Account Banned";
			} else if (error.Error == PlayFabErrorCode.InvalidUsernameOrPassword) {
				errorMessage = "Invalid Username or Password";
			} else {
				errorMessage = string.Format ("Error {0}: {1}", error.HttpCode, error.ErrorMessage);
			}
			Debug.Log ("OnLoginError : " + errorMessage);
		}
	}

	/// <summary>
	/// Posts the starting values for a new account. The completion handler subscribes before any
	/// write so it can catch the "finalDefaultData" response. Keys with no explicit flag default to
	/// private data, while level, winCount and guestAvatarID are public. The writes go out one
	/// after another without waiting, and "finalDefaultData" is issued last.
	/// </summary>
	void SetDefaultValuesForNewAccount ()
	{
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			OnFinishedInitialUserDataPostCallback += OnFinishedInitialUserDataPost;
			this.UpdateUserData ("adsRemoved", "false");
			this.UpdateUserData ("level", "0", false);
			this.UpdateUserData ("levelUpXp", "1000", true);
			this.UpdateUserData ("winCount", "0", false);
			this.UpdateUserData ("AppVersion", Application.version);
			// Goes through the playerXP setter, so it also writes playerXP and fires
			// OnPlayerXPModifiedEvent with the current XP plus 0.
			this.UpdatePlayerXP (0);
			if (PreferenceManager.loginType == LoginType.Guest) {
				Debug.Log ("****** avid: "+guestAvatarIndex);
				// Only guests store their rolled avatar index; other login types load a Facebook
				// picture in GetProfileSprite instead.
				this.UpdateUserData ("guestAvatarID", guestAvatarIndex.ToString (), false);
			}
			this.UpdateUserData ("finalDefaultData", "true");
		}
	}

	/// <summary>
	/// On success it unsubscribes itself, so a later "finalDefaultData" write does not start
	/// another fetch. On failure it stays subscribed and only logs, and account info is not
	/// fetched.
	/// </summary>
	private void OnFinishedInitialUserDataPost (bool success)
	{
		if (success) {
			OnFinishedInitialUserDataPostCallback -= OnFinishedInitialUserDataPost;
			GetCombinedAccountInfo ();
		} else {
			Debug.LogError ("OnFinishedInitialUserDataPost Failed");
		}
	}

	#endregion

	#region Get Account Data

	/// <summary>
	/// Loads currency, account info, title data, user data, profile and statistics for playFabID in
	/// one request. Success fills currency, name and the cached user data, then raises
	/// OnPlayfabSetupCompleteCallback. Failure reports a failed login through OnLoginCallback, so
	/// OnLoginEvent shows its alert, and then checks for ServiceUnavailable.
	/// </summary>
	private void GetCombinedAccountInfo ()
	{
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			Debug.Log ("GetAccountInfo");

			GetPlayerCombinedInfoRequest request = new GetPlayerCombinedInfoRequest ();
			GetPlayerCombinedInfoRequestParams Params = new GetPlayerCombinedInfoRequestParams ();
			Params.GetUserVirtualCurrency = true;
			Params.GetUserAccountInfo = true;
			Params.GetTitleData = true;
			Params.GetUserData = true;
			Params.GetPlayerProfile = true;
			Params.GetPlayerStatistics = true;
			request.PlayFabId = playFabID;
			request.InfoRequestParameters = Params;

			PlayFabClientAPI.GetPlayerCombinedInfo (request, (result) =>
				{
					int virtualCoins = 0;
					// When the map exists but lacks the key, TryGetValue leaves virtualCoins at 0,
					// giving a Currency of 0 coins. If the whole map is missing, currency keeps
					// its previous value.
					if (result.InfoResultPayload.UserVirtualCurrency != null) {
						Debug.Log ("Virtual Currency Entry Found.");
						result.InfoResultPayload.UserVirtualCurrency.TryGetValue ("CN", out virtualCoins);
						Debug.Log ("OnGetCombinedAccountInfoSuccess : virtualCoins = " + virtualCoins);
						currency = new Currency (virtualCoins);
						// Must run after currency is assigned, because GiveFacebookReward calls
						// AddCoins on it.
						GiveFacebookReward ();
					} else {
						Debug.LogError ("Virtual Currency Entry Not Found.");
					}

					// The server display name replaces the local one only when it is non-empty;
					// otherwise playerName keeps its current value.
					if (!string.IsNullOrEmpty (result.InfoResultPayload.AccountInfo.TitleInfo.DisplayName)) {
						playerName = result.InfoResultPayload.AccountInfo.TitleInfo.DisplayName;
					} 
					Debug.Log("GetAccountInfo playerName "+ playerName);

					// If the name is still empty, the locally saved preference name is sent as the
					// display name.
					if (string.IsNullOrEmpty (playerName)) {
						UpdateUserTitleDisplayName (PreferenceManager.playerName);
					}

					#region UserData
					// Replaces the cache. GetUserDataValue returns null for absent keys, so each
					// lookup below checks for null before reading Value.
					completeUserData = result.InfoResultPayload.UserData;

					#region Achievements
					if (GetUserDataValue ("achievements") != null) {
						string ach = GetUserDataValue ("achievements").Value;
					}
					#endregion

					#region Ads Data
					if (GetUserDataValue ("adsRemoved") != null) {
						string adsData = GetUserDataValue ("adsRemoved").Value;
						bool adsRemoved;
						Boolean.TryParse (adsData, out adsRemoved);
					}
					#endregion

					#region Player Data
					if (GetUserDataValue ("guestAvatarID") != null) {
						string id = GetUserDataValue ("guestAvatarID").Value;
						// TryParse always writes its out argument, so a value that fails to parse
						// sets guestAvatarIndex to 0.
						int.TryParse (id, out guestAvatarIndex);
					}
					if (GetUserDataValue ("playerXP") != null) {
						string xp = GetUserDataValue ("playerXP").Value;
						int xpInt;
						int.TryParse (xp, out xpInt);
						// Assigned through the setter, which clamps the value, re-posts playerXP
						// and fires OnPlayerXPModifiedEvent.
						playerXP = xpInt;
						Debug.Log("GetAccountInfo playerXP "+ playerXP);
					}
					if (GetUserDataValue ("level") != null) {
						string level = GetUserDataValue ("level").Value;
						// Parsed straight into the backing field, so the level is not written
						// back; a value that fails to parse becomes 0.
						int.TryParse (level, out pLevel);
						Debug.Log ("GetAccountInfo pLevel " + pLevel);
					}

					if (GetUserDataValue ("levelUpXp") != null) {
						string levelxp = GetUserDataValue ("levelUpXp").Value;
						int.TryParse (levelxp, out pLevelUpXp);
						// A zero, whether stored or from a failed parse, falls back to 1000; for
						// example, "abc" parses to 0 and becomes 1000.
						if (pLevelUpXp == 0) {
							pLevelUpXp = 1000;
						}
						Debug.Log ("GetAccountInfo pLevelUpXp " + pLevelUpXp);
					}

					if (GetUserDataValue ("winCount") != null) {
						string wincount = GetUserDataValue ("winCount").Value;
						int.TryParse (wincount, out pWinCount);
						Debug.Log ("GetAccountInfo pWinCount " + pWinCount);
					}

					#endregion

					#endregion

					// Raised only on success, after all the cached values above are in place.
					if (OnPlayfabSetupCompleteCallback != null) {
						OnPlayfabSetupCompleteCallback ();
					}
				}, (error) =>
				{
					Debug.LogError ("OnGetCombinedAccountInfoError " + error.Error);
					if (OnLoginCallback != null)
						OnLoginCallback (false, LoginType.None, false, error);
					HandleConnectionError(error);
				}, null, null);
		}
	}

	/// <summary>
	/// Adds 1000 coins only when the account is new and the stored login type is Facebook;
	/// isNewAccount is set in OnLoginEvent.
	/// </summary>
	private void GiveFacebookReward()
	{
		if (isNewAccount) {
			if (PreferenceManager.loginType == LoginType.Facebook) {
				currency.AddCoins (1000);
			}
		}
	}
	/// <summary>
	/// Only ServiceUnavailable is handled here: the loading screen is hidden and the scene reloads
	/// once the dialog is dismissed. Other error codes pass through with no action.
	/// </summary>
	private void HandleConnectionError (PlayFabError error)
	{
		if (error.Error == PlayFabErrorCode.ServiceUnavailable) {
			if (DialogBox.showingLoadingScreen) {
				DialogBox.HideLoadingScreen ();
			}

			DialogBox.Show("Network Error", "Could not connect to the server.", "OK",delegate(bool yes) {
				SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
			});
			return;
		}
	}
	#endregion

	#region GetLeaderboard

	/// <summary>
	/// Requests entries around the player for the named statistic, with display name and avatar URL
	/// in each profile. When offline or not logged in nothing happens and the callback is never
	/// called. On error the callback gets false and a null list.
	/// </summary>
	public void GetLeaderboardAroundCurrentUser (string leaderboardName, int maxResultsCount, GetLeaderboardCallback callback)
	{
		Debug.Log ("GetLeaderboardAroundCurrentUser");

		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			PlayFab.ClientModels.GetLeaderboardAroundPlayerRequest request = new PlayFab.ClientModels.GetLeaderboardAroundPlayerRequest ();
			request.MaxResultsCount = maxResultsCount;
			request.StatisticName = leaderboardName;
			PlayFab.ClientModels.PlayerProfileViewConstraints ProfileConstraints = new PlayFab.ClientModels.PlayerProfileViewConstraints ();
			ProfileConstraints.ShowDisplayName = true;
			ProfileConstraints.ShowAvatarUrl = true;
			request.ProfileConstraints = ProfileConstraints;
			PlayFab.PlayFabClientAPI.GetLeaderboardAroundPlayer (request, result => {
				Debug.Log("GetLeaderboardAroundCurrentUserSuccess count : " + result.Leaderboard.Count);
				if (callback != null)
					callback (true, leaderboardName, result.Leaderboard);
			}, error => {
				Debug.LogError("GetLeaderboardAroundCurrentUserSuccessFailed "+ error.ErrorMessage);
				if (callback != null)
					callback (false, leaderboardName, null);
			}, null);
		}
	}

	/// <summary>
	/// Sends the same request with the same callback contract as GetLeaderboardAroundCurrentUser;
	/// only the log text differs.
	/// </summary>
	public void GetMyPlayerLeaderboard (string leaderboardName, int maxResultsCount, GetLeaderboardCallback callback)
	{
		Debug.Log ("Get My Player Leaderboard");

		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			PlayFab.ClientModels.GetLeaderboardAroundPlayerRequest request = new PlayFab.ClientModels.GetLeaderboardAroundPlayerRequest ();
			request.MaxResultsCount = maxResultsCount;
			request.StatisticName = leaderboardName;
			PlayFab.ClientModels.PlayerProfileViewConstraints ProfileConstraints = new PlayFab.ClientModels.PlayerProfileViewConstraints ();
			ProfileConstraints.ShowDisplayName = true;
			ProfileConstraints.ShowAvatarUrl = true;
			request.ProfileConstraints = ProfileConstraints;
			PlayFab.PlayFabClientAPI.GetLeaderboardAroundPlayer (request, result => {
				Debug.Log("GetLeaderboardAroundCurrentUserSuccess count : " + result.Leaderboard.Count);
				if (callback != null)
					callback (true, leaderboardName, result.Leaderboard);
			}, error => {
				Debug.LogError("GetLeaderboardAroundCurrentUserSuccessFailed "+ error.ErrorMessage);
				if (callback != null)
					callback (false, leaderboardName, null);
			}, null);
		}
	}

	/// <summary>
	/// Reads from the top of the statistic instead of around the player, with the same callback
	/// contract as the other leaderboard methods.
	/// </summary>
	public void GetTopPlayersLeaderboard (string leaderboardName, int maxResultsCount, GetLeaderboardCallback callback)
	{
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			Debug.Log("GetTopPlayersLeaderboard "+leaderboardName);
			GetLeaderboardRequest request = new GetLeaderboardRequest ();
			request.MaxResultsCount = maxResultsCount;
			request.StatisticName = leaderboardName;
			PlayerProfileViewConstraints ProfileConstraints = new PlayerProfileViewConstraints ();
			ProfileConstraints.ShowDisplayName = true;
			ProfileConstraints.ShowAvatarUrl = true;
			request.ProfileConstraints = ProfileConstraints;
			PlayFab.PlayFabClientAPI.GetLeaderboard (request, result => {
				Debug.Log ("GetLeaderboardAroundCurrentUserSuccess : " + result.Leaderboard.Count);
				if (callback != null)
					callback (true, leaderboardName, result.Leaderboard);
			}, error => {
				Debug.LogError ("GetTopPlayersLeaderboardError " + error.ErrorMessage + " " + error.GenerateErrorReport ());
				if (callback != null)
					callback (false, leaderboardName, null);
			}, null);
		}
	}

	/// <summary>
	/// Limits the entries around the player to the player's friends, Facebook friends included.
	/// </summary>
	public void GetFriendsLeaderboardAroundCurrentUser (string leaderboardName, int maxResultsCount, GetLeaderboardCallback callback)
	{
		Debug.Log ("GetFriendsLeaderboardAroundCurrentUser");

		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			GetFriendLeaderboardAroundPlayerRequest request = new GetFriendLeaderboardAroundPlayerRequest ();
			request.IncludeFacebookFriends = true;
			request.MaxResultsCount = maxResultsCount;
			request.StatisticName = leaderboardName;
			PlayFab.ClientModels.PlayerProfileViewConstraints ProfileConstraints = new PlayFab.ClientModels.PlayerProfileViewConstraints ();
			ProfileConstraints.ShowDisplayName = true;
			ProfileConstraints.ShowAvatarUrl = true;
			request.ProfileConstraints = ProfileConstraints;
			PlayFab.PlayFabClientAPI.GetFriendLeaderboardAroundPlayer (request, result => {
				Debug.Log("GetLeaderboardAroundCurrentUserSuccess count : " + result.Leaderboard.Count);
				if (callback != null)
					callback (true, leaderboardName, result.Leaderboard);
			}, error => {
				Debug.LogError("GetLeaderboardAroundCurrentUserSuccessFailed "+ error.ErrorMessage);
				if (callback != null)
					callback (false, leaderboardName, null);
			}, null);
		}
	}
	#endregion // GetLeaderboard

	#region FBLOGIN

	/// <summary>
	/// Facebook login path: it initializes the SDK when needed and then goes through
	/// OnInitComplete, which ends in LoginToPlayFabWithFacebook.
	/// </summary>
	private void LoginToFacebook()
	{
		DialogBox.ShowLoadingScreen ("Please wait. Logging into Facebook...");

		if (FB.IsInitialized) {
			// Signal an app activation App Event
			OnInitComplete ();
		} else {
			FB.Init( OnInitComplete, OnHideUnity );
		}
	}

	/// <summary>
	/// Reached either directly or as FB.Init's callback. If a Facebook session already exists, its
	/// token goes straight to PlayFab and the permission prompt is skipped.
	/// </summary>
	private void OnInitComplete ()
	{
		FB.ActivateApp();
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		if (!FB.IsLoggedIn) {
			FacebookLoginWithReadPermissions ();
		} else {
			LoginToPlayFabWithFacebook(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
		}
	}
	private void OnHideUnity (bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	/// <summary>
	/// Asks only for public_profile. An error, or a result that still leaves the player logged out,
	/// shows an alert whose dismissal reloads the active scene.
	/// </summary>
	private void FacebookLoginWithReadPermissions ()
	{
		Debug.Log ("CallFBLogin");
		FB.LogInWithReadPermissions (new List<string> () { "public_profile" },
			(result) => {
				Debug.Log("LoginCallback : " + result.RawResult);

				if (result.Error != null) {
					DialogBox.Show("Alert", "Something Went wrong", "OK", FBLoginErrorDialogCallback);
				}
				else if (!FB.IsLoggedIn) {
					DialogBox.Show("Alert", "Something Went wrong", "OK", FBLoginErrorDialogCallback);

				} else {
					LoginToPlayFabWithFacebook(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
				}
			});
	}

	/// <summary>
	/// Shared by the login and link flows; dismissing the alert reloads the active scene
	/// synchronously.
	/// </summary>
	private void FBLoginErrorDialogCallback (bool response)
	{
		Debug.Log ("LoginErrorDialogCallback : Reload Scene ");
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
	}
	/// <summary>
	/// Logs into PlayFab with the Facebook token, creating an account when none exists, and asks
	/// for account info and profile in the response. On success it records the IDs and names,
	/// raises OnLoginCallback with NewlyCreated, stores facebookID as public data and sets the
	/// display name from the Facebook full name.
	/// </summary>
	private void LoginToPlayFabWithFacebook (string token)
	{
		Debug.Log ("LoginToPlayFabWithFacebook");
		LoginWithFacebookRequest request = new LoginWithFacebookRequest ();
		request.AccessToken = token;
		request.TitleId = PlayFabSettings.TitleId;
		request.CreateAccount = true;
		request.LoginTitlePlayerAccountEntity = true;
		GetPlayerCombinedInfoRequestParams param = new GetPlayerCombinedInfoRequestParams ();
		param.GetUserAccountInfo = true;
		param.GetPlayerProfile = true;
		request.InfoRequestParameters = param;

		PlayFab.PlayFabClientAPI.LoginWithFacebook (request, (result) => {

			Debug.Log("OnLoginWithFBResultSuccess : " + result.PlayFabId + "name : " + result.InfoResultPayload.AccountInfo.FacebookInfo.FullName);
			Debug.Log ("OnLoginResult : " + result.PlayFabId);
			Debug.Log ("OnLoginResult FBID  : " + result.InfoResultPayload.AccountInfo.FacebookInfo.FacebookId);
			playFabID = result.PlayFabId;
			string OriginalPlayerName = result.InfoResultPayload.AccountInfo.FacebookInfo.FullName;
			if (result.InfoResultPayload.PlayerProfile != null && !string.IsNullOrEmpty (result.InfoResultPayload.PlayerProfile.AvatarUrl)) {
				profileURL = result.InfoResultPayload.PlayerProfile.AvatarUrl;
			}

			FacebookManager.instance.GetProfileInfo ();

			PreferenceManager.loginType = LoginType.Facebook;
			EntityTokenResponse entityToken = result.EntityToken;
			FacebookManager.instance.facebookFullName = result.InfoResultPayload.AccountInfo.FacebookInfo.FullName;
			FacebookManager.instance.facebookID = result.InfoResultPayload.AccountInfo.FacebookInfo.FacebookId;
			PlayerPrefs.SetString ("ProfileName", FacebookManager.instance.facebookFullName);
			// OnLoginEvent runs synchronously here and sets loggedInToCurrentSession, which the
			// UpdateUserData and UpdateUserTitleDisplayName calls below need; moved above this
			// call, they would silently do nothing.
			if(OnLoginCallback != null)
				OnLoginCallback(true, LoginType.Facebook, result.NewlyCreated, null);
			UpdateUserData ("facebookID", result.InfoResultPayload.AccountInfo.FacebookInfo.FacebookId, false);

			UpdateUserTitleDisplayName (OriginalPlayerName);
		}, (error) => {
			Debug.LogError("OnLoginError " + error.ErrorMessage);
			if(OnLoginCallback != null)
				OnLoginCallback(false, LoginType.None, false, error);
		}, null, null);
	}

	/// <summary>
	/// Links a Facebook login to the PlayFab account currently logged in, initializing the SDK and
	/// logging into Facebook first when needed.
	/// </summary>
	public void LinkFacebookToGuestAccount ()
	{
		Debug.Log ("LinkFacebookToGuestAccount");
		DialogBox.ShowLoadingScreen ("Please wait. Logging into Facebook...");

		if (FB.IsInitialized) {
			LinkFacebookToGuestAccountInitComplete ();
		} else {
			FB.Init( LinkFacebookToGuestAccountInitComplete, OnHideUnity );
		}
	}

	/// <summary>
	/// Skips the Facebook permission prompt when a Facebook session already exists and links
	/// straight away.
	/// </summary>
	private void LinkFacebookToGuestAccountInitComplete ()
	{
		Debug.Log ("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		if (!FB.IsLoggedIn) {
			LoginToFbAndLinkToGuestAccount ();
		} else {
			LinkFacebookAccount ();
		}
	}

	/// <summary>
	/// Unlike the login path, both failure branches hide the loading screen before showing the
	/// alert.
	/// </summary>
	private void LoginToFbAndLinkToGuestAccount ()
	{		
		FB.LogInWithReadPermissions (new List<string> () { "public_profile" },
			(result) => {
				Debug.Log("LinkFBCallback : " + result.RawResult);

				if (result.Error != null) {
					DialogBox.HideLoadingScreen ();
					DialogBox.Show("Alert", "Something Went wrong", "OK", FBLoginErrorDialogCallback);
				}
				else if (!FB.IsLoggedIn) {
					DialogBox.HideLoadingScreen ();
					DialogBox.Show("Alert", "Something Went wrong", "OK", FBLoginErrorDialogCallback);

				} else {
					LinkFacebookAccount ();
				}
			});
	}

	/// <summary>
	/// Sends the current Facebook access token. On success the stored login type switches to
	/// Facebook and profile info is refreshed. On failure the loading screen is hidden, and a
	/// dialog appears only for the three listed codes; InvalidParams and any other code show
	/// nothing.
	/// </summary>
	private void LinkFacebookAccount ()
	{
		Debug.Log ("LinkFacebookAccount :---------- " );
		PlayFabClientAPI.LinkFacebookAccount (new LinkFacebookAccountRequest {
			AccessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString
		}, (result) => {
			Debug.Log("LinkFacebookToGuestAccountSuccess :  " + result.CustomData);
			DialogBox.HideLoadingScreen ();
			DialogBox.Show("Success", "Account linked succesfully", "OK", LinkedAccountAlreadyClaimedCallback);
			PreferenceManager.loginType = LoginType.Facebook;
			FacebookManager.instance.GetProfileInfo ();
		}, (error) => {
			Debug.Log("LinkFacebookToGuestAccountError :  " + error.Error);
			DialogBox.HideLoadingScreen ();

			switch (error.Error)
			{
			case PlayFabErrorCode.InvalidParams:
				break;
			case PlayFabErrorCode.InvalidFacebookToken:
				DialogBox.Show("Alert", "Invalid Facebook Login", "OK", LinkedAccountAlreadyClaimedCallback);
				break;
			case PlayFabErrorCode.LinkedAccountAlreadyClaimed:
				DialogBox.Show("Alert", "Account is already claimed!", "OK", LinkedAccountAlreadyClaimedCallback);
				break;
			case PlayFabErrorCode.AccountAlreadyLinked:
				DialogBox.Show("Alert", "Account is already Linked", "OK", AccountAlreadyLinkedCallback);
				break;
			}

		}, null, null);
	}

	/// <summary>
	/// Once the dialog closes, an account that is already linked is treated as a Facebook login.
	/// </summary>
	private void AccountAlreadyLinkedCallback (bool yes)
	{
		PreferenceManager.loginType = LoginType.Facebook;
	}

	/// <summary>
	/// Dismissal handler that does nothing, so the dialog simply closes.
	/// </summary>
	private void LinkedAccountAlreadyClaimedCallback (bool yes)
	{
	}

	#endregion // FBLOGIN


	#region CommonAccountMethods
	/// <summary>
	/// Sets the title display name to the first whitespace-separated word of name, so "Red Fox"
	/// becomes "Red". Only after the server accepts it does playerName change (raising
	/// onPlayerNameUpdatedEvent) and get saved to PlayerPrefs; guests also save it in
	/// PreferenceManager.
	/// </summary>
	public void UpdateUserTitleDisplayName (string name)
	{
		Debug.Log ("" + Game.isConnectedToInternet + " " + loggedInToCurrentSession);
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			PlayFab.ClientModels.UpdateUserTitleDisplayNameRequest request = new PlayFab.ClientModels.UpdateUserTitleDisplayNameRequest ();
			Debug.Log ("Updating User Display name : "  + name.Split ()[0]);
			request.DisplayName = name.Split () [0] ;
			PlayFab.PlayFabClientAPI.UpdateUserTitleDisplayName (request, result => {
				Debug.Log ("UpdateUserTitleDisplayNameCallBackSuccess : " + result.DisplayName);
				playerName = name.Split()[0];
				PlayerPrefs.SetString ("ProfileName", playerName);
				if (PreferenceManager.loginType == LoginType.Guest) {
					PreferenceManager.playerName = playerName;
				}
			}, error => {
				Debug.LogError ("UpdateUserTitleDisplayNameCallBackError : " + error.ErrorMessage + " request.DisplayName " + request.DisplayName);
			}, null, null);
		}
	}

	/// <summary>
	/// Sets the profile avatar URL under the same online and login gate as the other calls; the
	/// result is only logged.
	/// </summary>
	public void UpdateUserAvatarURL (string url)
	{
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			PlayFab.ClientModels.UpdateAvatarUrlRequest request = new PlayFab.ClientModels.UpdateAvatarUrlRequest ();
			request.ImageUrl = url;
			PlayFab.PlayFabClientAPI.UpdateAvatarUrl (request, result => {
					Debug.Log ("UpdateUserAvatarURL success : " + result.CustomData);
				}, error => {
					Debug.LogError ("UpdateUserAvatarURL Error : " + error.ErrorMessage);
		}, null, null);
		}
	}
	#endregion

	#region Login As Guest
	/// <summary>
	/// Guest login keyed on SystemInfo.deviceUniqueIdentifier, creating the account on first use,
	/// so the same device always reaches the same account. OnLoginCallback runs before the
	/// display-name update, so loggedInToCurrentSession is already true for it. Failures also go
	/// through HandleConnectionError.
	/// </summary>
	private void LoginAsGuest()
	{
		DialogBox.ShowLoadingScreen ("Please wait. Logging in...");
		Debug.Log ("LoginAsGuest");
		GetPlayerCombinedInfoRequestParams param = new GetPlayerCombinedInfoRequestParams ();
		param.GetUserAccountInfo = true;
		var request = new LoginWithCustomIDRequest { TitleId = PlayFabSettings.TitleId, CreateAccount = true,
			InfoRequestParameters = param,
			CustomId = SystemInfo.deviceUniqueIdentifier};

		PlayFabClientAPI.LoginWithCustomID(request, (result)=>
			{
				playFabID = result.PlayFabId;
				Debug.Log("Got PlayFabID: " + playFabID);

				if(OnLoginCallback != null)
					OnLoginCallback(true, LoginType.Guest, result.NewlyCreated, null);
				
				PreferenceManager.loginType = LoginType.Guest;
				UpdateUserTitleDisplayName (PreferenceManager.playerName);
			}, (error)=>
			{
				if(OnLoginCallback != null)
					OnLoginCallback(false, LoginType.None, false, error);
				HandleConnectionError (error);
			}, null, null);
	}
	#endregion
	#region Friends List
	/// <summary>
	/// Returns friends, Facebook friends included, with display names and avatar URLs. On error the
	/// callback gets false and null; when offline or not logged in it is never called.
	/// </summary>
	public void GetFriendsList (GetFriendsCallback callback)
	{
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			Debug.Log ("GetFriendsList");
			GetFriendsListRequest request = new GetFriendsListRequest ();
			request.IncludeFacebookFriends = true;
			PlayFab.ClientModels.PlayerProfileViewConstraints ProfileConstraints = new PlayFab.ClientModels.PlayerProfileViewConstraints ();
			ProfileConstraints.ShowDisplayName = true;
			ProfileConstraints.ShowAvatarUrl = true;
			request.ProfileConstraints = ProfileConstraints;
			PlayFab.PlayFabClientAPI.GetFriendsList (request, (result) => {
				if(callback != null)
					callback(true, result.Friends);
			}, (error) => {
				if(callback != null)
					callback(false, null);
				Debug.Log("GetFriendsListError : " + error.ErrorMessage);
			},null,null);
		}
	}
	#endregion

	#region Update User Data

	/// <summary>
	/// Every user-data write goes through here and is dropped when offline or not logged in. The
	/// UpdateUserData class sends the request. Its completion is forwarded only for the
	/// "finalDefaultData" key, which is how SetDefaultValuesForNewAccount learns that its batch is
	/// done.
	/// </summary>
	public void UpdateUserData (string key, string value, bool isPrivateUserData = true)
	{
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			new UpdateUserData (key, value, isPrivateUserData, (success) => {
				if (key == "finalDefaultData" && OnFinishedInitialUserDataPostCallback != null)
					OnFinishedInitialUserDataPostCallback (success);
			});
		}
	}

	/// <summary>
	/// Reads only the cache from the last combined-info fetch and returns null for an unknown key
	/// or before any fetch.
	/// </summary>
	public UserDataRecord GetUserDataValue (string key)
	{
		UserDataRecord tempValue;
		completeUserData.TryGetValue (key, out tempValue);
		return tempValue;
	}
	#endregion Update User Data


	#region TitleData
	/// <summary>
	/// Reads one user-data key for any player ID, not just the current one. The callback gets false
	/// and null when the request fails or returns no data at all.
	/// </summary>
	public void GetPlayerTitleData (string playfabId, string key, Action<bool, string> callback)
	{
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			Debug.Log ("GetPlayerTitleData***************** " + playfabId +" key " +key + " ");
			PlayFabClientAPI.GetUserData (new GetUserDataRequest () {
				PlayFabId = playfabId,
				Keys = new List<string> () { key }
			}, result => {
				if (result.Data == null || result.Data.Count == 0) {
					Debug.Log ("No user data available: Key - " + key);
					if (callback != null)
						callback (false, null);
				} else {
					UserDataRecord data;
					result.Data.TryGetValue (key, out data);
					if (callback != null)
						callback (true, data.Value);
					Debug.Log ("GetPlayerTitleData available " + key + " data.Value " + data.Value);
				}
			}, error => {
				Debug.Log ("Got error retrieving user data:");
				Debug.Log (error.ErrorMessage);
				if (callback != null)
					callback (false, null);
			}, null, null);
		}
	}
	#endregion

	#region Update Stats

	/// <summary>
	/// Adds or subtracts amount through the playerXP setter; for example, subtracting 120 from 100
	/// gives -20, which the setter clamps to 0.
	/// </summary>
	public void UpdatePlayerXP (int amount, bool increase = true)
	{
		Debug.Log ("playerXP : " + playerXP + " UpdatePlayerXP : " + amount);
		playerXP = increase ? playerXP + amount : playerXP - amount;
	}

	/// <summary>
	/// Sends one statistic value under the given name; the leaderboard methods above read
	/// statistics by that same name. The result is only logged.
	/// </summary>
	public void SubmitStats(string statisticName, int statisticValue)
	{
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			Debug.Log ("SubmitStats : " + statisticValue);
			var statistic = new StatisticUpdate {
				StatisticName = statisticName,
				Value = statisticValue
			};

			List<StatisticUpdate> statisticUpdates = new List<StatisticUpdate> ();
			statisticUpdates.Add (statistic);

			var request = new UpdatePlayerStatisticsRequest {
				Statistics = statisticUpdates
			};
			PlayFabClientAPI.UpdatePlayerStatistics (request, result => {
				Debug.Log ("SubmitScoreSuccess");
			}, error => {
				Debug.LogError("SubmitStatsError");
			}, null);
		}
	}
	#endregion

	#region Logging
	/// <summary>
	/// Writes a title event named after the enum value, with a one-entry body when body is given.
	/// It checks only loggedInToCurrentSession, not connectivity.
	/// </summary>
	public void LogEvent (GameEvents eventName, EventBody body = null)
	{
		if (loggedInToCurrentSession) {
			WriteTitleEventRequest request = new WriteTitleEventRequest();
			request.EventName = eventName.ToString ();
			if(body != null){
				request.Body = new Dictionary<string, object>() {{body.key,body.value}};
			}
			PlayFabClientAPI.WriteTitleEvent(request, result =>
				{
					Debug.Log("LogEvent success :  " + eventName);

				}, error =>
				{
					Debug.Log("LogEvent failed :  " + eventName);
				}, null);
		}
	}
	#endregion Logging


	#region Friend Functions
	/// <summary>
	/// Sends a friend request by PlayFab ID; the outcome is only logged.
	/// </summary>
	public void AddFriend (string friendPlayfabID)
	{
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			PlayFab.ClientModels.AddFriendRequest request = new PlayFab.ClientModels.AddFriendRequest ();
			request.FriendPlayFabId = friendPlayfabID;
			PlayFab.PlayFabClientAPI.AddFriend (request, (result) => {
				Debug.Log ("Friend added successfully!");
			}, (error) => {
				Debug.Log ("Friend add failed!");
			}, null, null);
		}
	}

	/// <summary>
	/// Removes a friend by PlayFab ID; the outcome is only logged.
	/// </summary>
	public void RemoveFriend (string friendPlayfabID)
	{
		if (Game.isConnectedToInternet && loggedInToCurrentSession) {
			PlayFab.ClientModels.RemoveFriendRequest request = new PlayFab.ClientModels.RemoveFriendRequest ();
			request.FriendPlayFabId = friendPlayfabID;
			PlayFab.PlayFabClientAPI.RemoveFriend (request, (result) => {
				Debug.Log ("Friend removed successfully!");
			}, (error) => {
				Debug.Log ("Friend remove failed!");
			}, null);
		}
	}
	#endregion

	#region
	/// <summary>
	/// For guests, returns the sprite at guestAvatarIndex in mAvatars, reading the index from the
	/// guestAvatarID user data when none is set; an index outside mAvatars throws. Other login
	/// types load the Facebook picture through a coroutine run on this component. A failed lookup
	/// or load passes null to the callback.
	/// </summary>
	public void GetProfileSprite (Action<Sprite> callback)
	{
		if (PreferenceManager.loginType == LoginType.Guest) {
			if (guestAvatarIndex > -1) {
				if(callback != null)
					callback (mAvatars [guestAvatarIndex]);
			} else {
				GetPlayerTitleData (playFabID, "guestAvatarID", (success, id) => {
					if (success) {
						// TryParse always writes its out argument, so an unparsable value sets the
						// index to 0.
						int.TryParse (id, out guestAvatarIndex);
						Debug.Log ("############ GuestAvatarIndex: " + guestAvatarIndex);
						if (guestAvatarIndex > -1) {
							if (callback != null)
								callback (mAvatars [guestAvatarIndex]);
							else if (callback != null)
								callback (null);
						}

					} else {
						if (callback != null)
							callback (null);
					}
				});
			}
		} else {
			StartCoroutine (FacebookManager.instance.LoadImage ((success, Sprite) => {
				if(success) {
					if(callback != null){
						callback (Sprite);
					}
				}
				else
				{
					Debug.LogError ("Error. Get FB Picture Failed " );
					if(callback != null)
						callback(null);
				}
			}));
		}
	}
	#endregion
}
