/*
 * These tests drive PlayFabManager against the account list of PlayFabClientAPI, which the Server
 * property reads for the signed-in player. They cover what a first guest sign-in writes, what a
 * restart loads back, failed and offline sign-ins, coin changes, retries of data writes, stored
 * player values, other players' public data, leaderboards, friends and Facebook linking. Most
 * cases sign in with StartSignedIn and then run engine time so queued calls finish before Server
 * is checked.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayFabManagerTests : SceneTest
{
	/// <summary>
	/// Read on each use, because Engine.Reset and scene loads replace the singleton.
	/// </summary>
	static PlayFabManager Manager { get { return PlayFabManager.instance; } }

	[Fact]
	public void GuestSignInPostsTheDefaultsThenLoadsTheAccount()
	{
		int setups = 0;
		// Counts setup completions. The handler is removed in finally because the event is static.
		PlayFabManager.PlayfabSetupCompleteCallback counter = () => setups++;
		PlayFabManager.OnPlayfabSetupCompleteCallback += counter;
		try
		{
			StartSignedIn();
			Assert.Equal(1, setups);
			Assert.Equal("GUEST", Manager.playerName);
			Assert.Equal(0, Manager.currency.totalCoins);
			Assert.Equal(1000, Manager.playerLevelUpXp);
			// A first guest sign-in stores these eight defaults. Only level, winCount and
			// guestAvatarID are written as public data.
			foreach (var pair in new Dictionary<string, string> { ["adsRemoved"] = "false", ["level"] = "0", ["levelUpXp"] = "1000", ["winCount"] = "0",
				["AppVersion"] = "1.0", ["playerXP"] = "0", ["guestAvatarID"] = Manager.guestAvatarIndex.ToString(), ["finalDefaultData"] = "true" })
				Assert.Equal(pair.Value, Server.Data[pair.Key]);
			Assert.Equal(new[] { "level", "winCount", "guestAvatarID" }, Server.PublicKeys);

			// The server copy is changed behind the client before the restart, so the values that
			// come back must have been loaded from the server.
			Server.Data["level"] = "4";
			Server.Coins = 70;
			PlayFabManager.instance.UpdateUserData("winCount", "6", false);
			Engine.Run(1f);
			Engine.Reset();
			TitleSceneBuilder.Register();
			SceneManager.LoadScene(0);
			Engine.Run(1.5f);
			// Currency is still null 1.5 s after the scene load and loaded 1 s later, with a
			// second setup completion.
			Assert.Null(Manager.currency);
			Engine.Run(1f);
			Assert.Equal(70, Manager.currency.totalCoins);
			Assert.Equal(4, Manager.playerLevel);
			Assert.Equal(6, Manager.playerWinCount);
			Assert.Equal(2, setups);
		}
		finally
		{
			PlayFabManager.OnPlayfabSetupCompleteCallback -= counter;
		}
	}

	[Fact]
	public void AFailedSignInSaysSoAndReloadsTheScene()
	{
		Program.Start();
		TitleScene first = UnityEngine.Object.FindObjectOfType<TitleScene>();
		// An empty TitleId makes the sign-in fail. It is set back to "DICE" in finally so later
		// cases can sign in.
		PlayFabSettings.TitleId = "";
		try
		{
			Manager.Login(LoginType.Guest);
			Engine.Run(1f);
		}
		finally
		{
			PlayFabSettings.TitleId = "DICE";
		}
		Assert.Contains("body: Login Failed. Please try again.", Program.Screen());
		Assert.False(Manager.loggedInToCurrentSession);
		Do("click okButton");
		// Unity's overloaded == reports the destroyed first TitleScene as null, which shows that
		// OK reloaded the scene.
		Assert.True(first == null);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<TitleScene>());

		// A returning player's account is gone when its data is fetched: the sign-in fails, and OK signs in anew.
		Do("TitleScene onLoginAsGuest");
		Engine.Reset();
		TitleSceneBuilder.Register();
		SceneManager.LoadScene(0);
		Engine.Run(1f);
		// The account is removed after the reload, so the fetch of its data fails. The loading
		// screen goes away, and OK signs in anew with 0 coins.
		PlayFabClientAPI.Accounts.Remove(Server);
		string screen = Do("wait 2");
		Assert.Contains("body: Login Failed. Please try again.", screen);
		Assert.DoesNotContain("loadingText", screen);
		Assert.Contains("coins: 0", Do("click okButton"));
	}

	[Fact]
	public void WithoutInternetLoginSaysNoInternetAndCallsNothing()
	{
		// With GAME_OFFLINE set, Login shows NO INTERNET and never creates an account.
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		Program.Start();
		Manager.Login(LoginType.Guest);
		Engine.Run(1f);
		Assert.Contains("title: NO INTERNET", Program.Screen());
		Assert.Empty(PlayFabClientAPI.Accounts);
	}

	[Fact]
	public void CurrencyChangesTheTotalAndTheServersBalanceAndNeverGoesBelowZero()
	{
		StartSignedIn();
		var changes = new List<(int, int)>();
		Action<int, int> record = (from, to) => changes.Add((from, to));
		Currency.OnPlayerCoinsUpdatedEvent += record;
		// Adding 300 raises (0, 300). Subtracting 500 stops at zero and raises (300, 0), and the
		// server balance follows to 0.
		Manager.currency.AddCoins(300);
		Engine.Run(0.1f);
		Assert.Equal(300, Server.Coins);
		Manager.currency.SubtractCoins(500);
		Engine.Run(0.1f);
		Currency.OnPlayerCoinsUpdatedEvent -= record;
		Assert.Equal(new[] { (0, 300), (300, 0) }, changes);
		Assert.Equal(0, Manager.currency.totalCoins);
		Assert.Equal(0, Server.Coins);
	}

	[Fact]
	public void UpdateUserDataTriesFourTimesInAllWhileOnlineAndOnceOffline()
	{
		var answers = new List<bool>();
		// Without a signed-in player, a write with retry on answers false four times: the first
		// try plus three more. Offline it answers false only once.
		new UpdateUserData("finalDefaultData", "true", true, answers.Add);
		Engine.Run(1f);
		Assert.Equal(new[] { false, false, false, false }, answers);

		answers.Clear();
		Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		new UpdateUserData("finalDefaultData", "true", true, answers.Add);
		Engine.Run(1f);
		Assert.Equal(new[] { false }, answers);

		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		answers.Clear();
		StartSignedIn();
		// Once signed in, the same write succeeds on the first try and overwrites the stored
		// value.
		new UpdateUserData("finalDefaultData", "again", true, answers.Add);
		Engine.Run(1f);
		Assert.Equal(new[] { true }, answers);
		Assert.Equal("again", Server.Data["finalDefaultData"]);
	}

	[Fact]
	public void PlayerValuesAreStoredUnderTheirKeys()
	{
		StartSignedIn();
		// After these two XP calls, both the local XP and the stored playerXP are 0. The level,
		// win count and level-up XP setters each write their own key.
		Manager.UpdatePlayerXP(50);
		Manager.UpdatePlayerXP(80, false);
		Manager.playerLevel = 3;
		Manager.playerWinCount = 2;
		Manager.playerLevelUpXp = 2000;
		Engine.Run(0.5f);
		Assert.Equal(0, Manager.playerXP);
		Assert.Equal(new[] { "0", "3", "2", "2000" }, new[] { Server.Data["playerXP"], Server.Data["level"], Server.Data["winCount"], Server.Data["levelUpXp"] });
	}

	[Fact]
	public void NameAvatarEventsAndAnotherPlayersPublicData()
	{
		// The rival's public winCount is 9. A key it never wrote ("secret") answers false with an
		// empty value.
		string other = OtherPlayer("rival", 5, 9);
		StartSignedIn();
		// Only the first word of "Anna Lee" is kept, both as the display name and as the local
		// player name.
		Manager.UpdateUserTitleDisplayName("Anna Lee");
		Manager.UpdateUserAvatarURL("https://example.org/anna.png");
		Manager.LogEvent(default(GameEvents), new EventBody("room", 300));
		var answers = new List<string>();
		Manager.GetPlayerTitleData(other, "winCount", (ok, value) => answers.Add(ok + " " + value));
		Manager.GetPlayerTitleData(other, "secret", (ok, value) => answers.Add(ok + " " + value));
		Engine.Run(0.5f);
		Assert.Equal("Anna", Server.DisplayName);
		Assert.Equal("Anna", PreferenceManager.playerName);
		Assert.Equal("https://example.org/anna.png", Server.AvatarUrl);
		// The event is stored as its enum number followed by its JSON body.
		Assert.Equal("0 {\"room\":300}", Server.Events[0]);
		Assert.Equal(new[] { "True 9", "False " }, answers);

		Sprite sprite = null;
		Manager.GetProfileSprite(s => sprite = s);
		// A guest's profile sprite is the avatar at guestAvatarIndex.
		Assert.Same(Manager.mAvatars[Manager.guestAvatarIndex], sprite);
	}

	[Fact]
	public void LeaderboardsAndFriends()
	{
		string first = OtherPlayer("first", 9, 0), second = OtherPlayer("second", 5, 0);
		StartSignedIn();
		// The player's level stat is 7. The others have 9 (first) and 5 (second), and positions
		// count from 0. The friends board holds only the player and the one friend added.
		Manager.SubmitStats("MaxLevelLeaderboard", 7);
		Manager.AddFriend(second);
		Engine.Run(0.2f);
		var boards = new List<string>();
		PlayFabManager.GetLeaderboardCallback record = (ok, name, list) => boards.Add(string.Join(",", list.ConvertAll(e => e.Position + ":" + e.DisplayName + "=" + e.StatValue)));
		Manager.GetTopPlayersLeaderboard("MaxLevelLeaderboard", 2, record);
		Manager.GetMyPlayerLeaderboard("MaxLevelLeaderboard", 1, record);
		Manager.GetLeaderboardAroundCurrentUser("MaxLevelLeaderboard", 3, record);
		Manager.GetFriendsLeaderboardAroundCurrentUser("MaxLevelLeaderboard", 10, record);
		List<FriendInfo> friends = null;
		Manager.GetFriendsList((ok, list) => friends = list);
		Engine.Run(0.2f);
		Assert.Equal(new[] { "0:first=9,1:GUEST=7", "1:GUEST=7", "0:first=9,1:GUEST=7,2:second=5", "0:GUEST=7,1:second=5" }, boards);
		Assert.Equal(second, Assert.Single(friends).FriendPlayFabId);
		Manager.RemoveFriend(second);
		Engine.Run(0.2f);
		Assert.Empty(Server.Friends);
	}

	[Fact]
	public void LinkingFacebookToAGuestAccountAndItsRefusals()
	{
		StartSignedIn();
		Manager.LinkFacebookToGuestAccount();
		Assert.Contains("body: Account linked succesfully", Do("wait 1"));
		// The first link succeeds with Facebook id 1000001 and switches the stored login type to
		// Facebook. A second link is refused as already linked.
		Assert.Equal("1000001", Server.FacebookId);
		Assert.Equal(LoginType.Facebook, PreferenceManager.loginType);
		Do("click okButton");
		Manager.LinkFacebookToGuestAccount();
		Assert.Contains("body: Account is already Linked", Do("wait 1"));
		Do("click okButton");

		// A new device id gives a new guest account. Linking the same Facebook user to it is
		// refused as already claimed, and it keeps no Facebook id.
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "second-device");
		Manager.Login(LoginType.Guest);
		Do("wait 3");
		Manager.LinkFacebookToGuestAccount();
		Assert.Contains("body: Account is already claimed!", Do("wait 1"));
		Assert.Null(Server.FacebookId);
	}
}
