/*
 * These tests run the whole title flow through Program and host commands and read the screen text.
 * They cover first start and saved defaults, guest, Facebook and returning sign-ins, the profile
 * panel, offline, online and private-room play, coin checks for rooms, the leaderboard, video ad
 * and daily bonus rewards, level-up offers, the back key, the no-internet paths, the lobby music
 * and XP tracking. Coin amounts are checked both on screen and in the server account.
 */
using System;
using System.Globalization;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleSceneTests : SceneTest
{
	[Fact]
	public void FirstStartShowsThePlayTypeChoiceAndWritesTheDefaults()
	{
		Program.Start();
		string screen = Program.Screen();
		Assert.Contains("loginGuest: PLAY AS GUEST", screen);
		Assert.DoesNotContain("playOnline", screen);
		// The defaults are written on the first start, and the player name survives an engine
		// reset.
		Assert.Equal(45, PlayerPrefs.GetInt("45"));
		Engine.Reset();
		Assert.Equal("GUEST", PlayerPrefs.GetString("playerName"));
	}

	[Fact]
	public void GuestSignInShowsCoinsLevelAndTheGuestProfile()
	{
		Program.Start();
		GameObject.Find("TitleScene").SendMessage("onLoginAsGuest");
		string during = "";
		// The screen is sampled on each of ten 0.05 s frames so the short-lived loading text is
		// caught.
		for (int frame = 0; frame < 10; frame++, Engine.Frame(0.05f))
			during += Program.Screen();
		Assert.Contains("loadingText: Please wait", during);
		Engine.Run(3f);
		string screen = Program.Screen();
		Assert.Contains("coins: 0", screen);
		Assert.Contains("level: Level  0", screen);
		Assert.Contains("xp: XP: 0/1000", screen);
		Assert.Contains("NameField: GUEST", screen);
		Assert.DoesNotContain("loadingText", screen);
	}

	[Fact]
	public void FacebookSignInShowsTheFacebookProfileAndGives1000Coins()
	{
		Environment.SetEnvironmentVariable("FB_USER_NAME", "Robin Hart");
		// The Facebook name "Robin Hart" shows only its first word, upper-cased. The sign-in
		// credits 1000 coins on the server.
		string screen = StartSignedIn("TitleScene onLoginViaFacebook");
		Assert.Contains("fbName: ROBIN", screen);
		Assert.Contains("coins: 1000", screen);
		Assert.Equal(1000, Server.Coins);
	}

	[Fact]
	public void AReturningPlayerIsSignedInAtStart()
	{
		StartSignedIn();
		// The 250 coins are saved. The next start signs in by itself, with no guest button shown.
		PlayFabManager.instance.currency.AddCoins(250);
		Do("wait 1");
		Engine.Reset();
		Program.Start();
		Engine.Run(3f);
		string screen = Program.Screen();
		Assert.DoesNotContain("loginGuest", screen);
		Assert.Contains("coins: 250", screen);
		Assert.Contains("level: Level  0", screen);
	}

	[Fact]
	public void ProfilePanelPicksAnAvatarEditsTheNameAndCloses()
	{
		StartSignedIn();
		Assert.DoesNotContain("NameField", Do("ProfileGuest onContinue"));
		Assert.Contains("NameField", Do("TitleScene onProfilePicTap"));
		// Choosing picture 3 shows image [4] and stores "3" as guestAvatarID.
		Assert.Contains("profileImage [4]", Do("ProfileGuest onProfilePictureSelected 3"));
		Assert.Equal("3", Server.Data["guestAvatarID"]);
		Do("type NameField Robin");
		Assert.Contains("profileName: ROBIN", Do("ProfileGuest onNameEdited"));
		Assert.Equal("Robin", Server.DisplayName);
		// An empty name leaves the display name as Robin.
		Do("type NameField");
		Do("ProfileGuest onNameEdited");
		Assert.Equal("Robin", Server.DisplayName);
	}

	[Fact]
	public void ProfileSwitchButtonsSignInWithFacebookOrAsGuest()
	{
		StartSignedIn();
		string guestId = PlayFabManager.instance.playFabID;
		// Switching to Facebook gives a different account id. Switching back to guest returns the
		// same guest id.
		Assert.Contains("profileName: SAM", Do("ProfileGuest onPlayUsingFacebook"));
		Assert.Equal(LoginType.Facebook, PreferenceManager.loginType);
		Assert.NotEqual(guestId, PlayFabManager.instance.playFabID);
		Do("ProfileFB onPlayAsGuest");
		Assert.Equal(LoginType.Guest, PreferenceManager.loginType);
		Assert.Equal(guestId, PlayFabManager.instance.playFabID);
	}

	[Fact]
	public void PlayOfflineLoadsTheLocalGameScene()
	{
		StartSignedIn();
		Do("TitleScene onPlayOffline");
		Assert.Equal("GameScene_local", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PlayOnlineEntersARoomThePlayerCanPayFor()
	{
		StartSignedIn();
		PlayFabManager.instance.currency.AddCoins(1000);
		// With 1000 coins the room list is shown, and room500 is dimmed to alpha 0.35. Choosing
		// room 300 loads GameScene and takes the balance from 1000 to 900.
		string screen = Do("TitleScene onPlayOnline");
		Assert.Contains("coins: 1000", screen);
		Assert.Contains("level: LEVEL 0", screen);
		Assert.Contains("room100 [Dice_1]" + Environment.NewLine, screen);
		Assert.Contains("room500 [Dice_2] alpha 0.35", screen);
		Do("RoomSelector onRoomSelected 300");
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.Equal(900, Server.Coins);
	}

	[Fact]
	public void ARoomThePlayerCannotPayForOffersTheVideo()
	{
		StartSignedIn();
		Do("TitleScene onPlayOnline");
		// With no coins, room 300 asks for at least 100. Yes watches the ad, credits 500 and stays
		// in IntroScene.
		string screen = Do("RoomSelector onRoomSelected 300");
		Assert.Contains("You need atleast <color=#FFFF00>100</color> coins", screen);
		Assert.Contains("Earn coins by watching a video ad.", screen);
		Assert.Contains("coins: 500", Do("click yesButton"));
		Assert.Equal(500, Server.Coins);
		Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PlayWithFriendsCreatesOrJoinsWithAFourCharacterCode()
	{
		StartSignedIn();
		Assert.Contains("title: PRIVATE ROOM", Do("TitleScene onPlayWithFriends"));
		// No leads to code entry. Three characters are refused, four are accepted and stored as
		// PRIVATE_ROOM_CODE. Yes on the first dialog joins with an empty code.
		Assert.Contains("Enter Room Code", Do("click noButton"));
		Do("type InputField ABC");
		Assert.Contains("Please enter proper room code", Do("click yesButton"));
		Assert.Contains("Enter Room Code", Do("click okButton"));
		Do("type InputField AB12");
		Do("click yesButton");
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.Equal("AB12", Constants.PRIVATE_ROOM_CODE);

		Do("scene IntroScene");
		Do("TitleScene onPlayWithFriends");
		Do("click yesButton");
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Assert.Equal("", Constants.PRIVATE_ROOM_CODE);
	}

	/// <summary>
	/// The trailing newline makes Contains match whole, consecutive lines.
	/// </summary>
	static string Lines(params string[] lines) { return string.Join(Environment.NewLine, lines) + Environment.NewLine; }

	[Fact]
	public void LeaderboardListsTheTopTenAndAddsTheEleventhPlayerLast()
	{
		// Ten other players hold levels 11 to 20 and wins 101 to 110, so player10 leads. The
		// signed-in player is appended at #11 with highlight.
		for (int i = 1; i <= 10; i++)
			OtherPlayer("player" + i, 10 + i, 100 + i);
		StartSignedIn();
		PlayFabManager.instance.SubmitStats("MaxLevelLeaderboard", 3);
		PlayFabManager.instance.SubmitStats("HighScoreLeaderboard", 2);
		string screen = Do("TitleScene onShowLeaderboard");
		Assert.Contains(Lines("number: #1", "avatar [1]", "name: player10", "level: LEVEL 20", "wins: WINS 110"), screen);
		Assert.Contains(Lines("highlight [blank]", "numHighlight [blank]", "number: #11"), screen);
		Assert.Contains(Lines("name: GUEST", "level: LEVEL 3", "wins: WINS 0"), screen);
		Assert.DoesNotContain("#10", screen);
		// The wins board orders players by wins, and the player shows 2 wins.
		screen = Do("Leaderboard onWinsSelected");
		Assert.Contains(Lines("name: player10", "level: LEVEL 20", "wins: WINS 110"), screen);
		Assert.Contains(Lines("name: GUEST", "level: LEVEL 0", "wins: WINS 2"), screen);
		Assert.DoesNotContain("#11", Do("key Escape"));
	}

	[Fact]
	public void WatchingAVideoAdGives500Coins()
	{
		StartSignedIn();
		string screen = Do("TitleScene onWatchVideoAds");
		Assert.Contains("title: CONGRATS!!", screen);
		Assert.Contains("coins: 500", screen);
		Assert.Equal(500, Server.Coins);
	}

	[Fact]
	public void DailyBonusIsGivenOnceADay()
	{
		Program.Start();
		// Yesterday's date is written in the invariant culture and read back while German is the
		// current culture. The 300-coin bonus reaches the server only after OK, and a later visit
		// on the same day gives none.
		PreferenceManager.playDate = Convert.ToString(DateTime.Now.AddDays(-1), CultureInfo.InvariantCulture);
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Assert.Contains("title: DAILY BONUS", Do("TitleScene onLoginAsGuest"));
			Assert.Equal(0, Server.Coins);
			Assert.Contains("coins: 300", Do("click okButton"));
			Assert.Equal(300, Server.Coins);
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			string screen = Do("scene IntroScene");
			Assert.DoesNotContain("DAILY BONUS", screen);
			Assert.Contains("coins: 300", screen);
			Assert.Equal(300, Server.Coins);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ComingBackAtAHigherLevelWithNoCoinsShowsLevelUpThenTheEarnCoinsOffer()
	{
		StartSignedIn();
		Do("scene GameScene");
		// Coming back at level 2 with no coins shows LEVEL UP, then EARN COINS a second later. Yes
		// credits 500.
		PlayFabManager.instance.playerLevel = 2;
		SceneManager.LoadScene("IntroScene");
		Engine.Run(0.5f);
		Assert.Contains("title: LEVEL UP!", Program.Screen());
		Assert.Contains("title: EARN COINS!", Do("wait 1"));
		Assert.Contains("coins: 500", Do("click yesButton"));
	}

	[Fact]
	public void BackButtonClosesTheDialogThenThePanelsThenAsksToQuit()
	{
		StartSignedIn();
		Do("TitleScene onPlayWithFriends");
		// Escape first closes the open dialog, then the open panel, then asks to quit. Yes quits.
		Assert.DoesNotContain("PRIVATE ROOM", Do("key Escape"));
		Assert.Contains("NameField", Do("TitleScene onProfilePicTap"));
		Assert.DoesNotContain("NameField", Do("key Escape"));
		Assert.Contains("Are you sure you want to quit?", Do("key Escape"));
		Do("click yesButton");
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void WithoutInternetTheOnlineButtonsSayNoInternet()
	{
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		Program.Start();
		// Each online-only button answers NO INTERNET while GAME_OFFLINE is set.
		foreach (string button in new[] { "onPlayOnline", "onPlayWithFriends", "onShowLeaderboard" })
		{
			Assert.Contains("title: NO INTERNET", Do("TitleScene " + button));
			Do("click okButton");
		}
	}

	[Fact]
	public void TheLobbyTrackPlaysAtStartWhenSoundIsOn()
	{
		Program.Start();
		Assert.True(Find<AudioSource>("lobbyJazz").isPlaying);
		// With sound off, the lobby track is not playing after the scene reloads.
		PreferenceManager.isSoundEnabled = false;
		Do("scene IntroScene");
		Assert.False(Find<AudioSource>("lobbyJazz").isPlaying);
	}

	[Fact]
	public void TheTitleSceneFollowsThePlayersXP()
	{
		StartSignedIn();
		// PRVS_XP follows the XP just set.
		PlayFabManager.instance.UpdatePlayerXP(120);
		Assert.Equal(120, Constants.PRVS_XP);
	}
}
