/*
 * The base class for all the cases here. The assembly attribute runs cases one at a time, because
 * they share static engine state and environment variables. The constructor points GAME_DATA_DIR
 * at a new temp folder, sets a new device id, clears the offline and Facebook variables and resets
 * the engine. Dispose resets the engine again and deletes the folder. Helpers run host commands,
 * sign in, add other players and find the signed-in player's server account.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each case starts with no objects, a fresh data folder, online, and the Facebook user's default settings.
/// </summary>
public abstract class SceneTest : IDisposable
{
	/// <summary>
	/// A GUID in the folder name keeps each case's saved data apart.
	/// </summary>
	protected readonly string mDataDir = Path.Combine(Path.GetTempPath(), "dicegame-test-" + Guid.NewGuid().ToString("N"));

	protected SceneTest()
	{
		Directory.CreateDirectory(mDataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", mDataDir);
		// A new device id per case keeps a guest sign-in from finding an account from an earlier
		// case.
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "device-" + Guid.NewGuid().ToString("N"));
		foreach (string name in new[] { "GAME_OFFLINE", "FB_USER_NAME", "FB_USER_ID", "FB_FRIENDS" })
			Environment.SetEnvironmentVariable(name, null);
		Engine.Reset();
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Directory.Delete(mDataDir, true);
	}

	// Runs a host command and gives the screen after it.
	protected static string Do(string command)
	{
		// Execute returns null when the command ran. Any other value fails the case, and the
		// screen text is returned for checks.
		Assert.Null(Program.Execute(command));
		return Program.Screen();
	}

	/// <summary>
	/// Guest sign-in through the title scene is the default, and the screen after it is returned.
	/// </summary>
	protected static string StartSignedIn(string login = "TitleScene onLoginAsGuest")
	{
		Program.Start();
		return Do(login);
	}

	// Another client signs in and posts its statistics and public data.
	protected static string OtherPlayer(string id, int level, int wins)
	{
		// The requests pass no callbacks. The returned id comes from the account that matches the
		// custom id.
		PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { TitleId = PlayFabSettings.TitleId, CustomId = id, CreateAccount = true }, null, null);
		PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = id }, null, null);
		PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = new List<StatisticUpdate> {
			new StatisticUpdate { StatisticName = "MaxLevelLeaderboard", Value = level }, new StatisticUpdate { StatisticName = "HighScoreLeaderboard", Value = wins } } }, null, null);
		PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Permission = UserDataPermission.Public, Data = new Dictionary<string, string> { ["level"] = level.ToString(), ["winCount"] = wins.ToString() } }, null, null);
		return PlayFabClientAPI.Accounts.Find(a => a.CustomId == id).PlayFabId;
	}

	/// <summary>
	/// The server-side account of whichever player the current PlayFabManager is signed in as.
	/// </summary>
	protected static PlayFabAccount Server { get { return PlayFabClientAPI.Find(PlayFabManager.instance.playFabID); } }

	protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
}
