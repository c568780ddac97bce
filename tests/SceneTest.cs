using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each case starts with no objects, a fresh data folder, online, and the Facebook user's default settings.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly string mDataDir = Path.Combine(Path.GetTempPath(), "dicegame-test-" + Guid.NewGuid().ToString("N"));

	protected SceneTest()
	{
		Directory.CreateDirectory(mDataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", mDataDir);
		Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "device-" + Guid.NewGuid().ToString("N"));
		foreach (string name in new[] { "GAME_OFFLINE", "FB_USER_NAME", "FB_USER_ID", "FB_FRIENDS" })
			Environment.SetEnvironmentVariable(name, null);
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(mDataDir, true);
	}

	// Runs a host command and gives the screen after it.
	protected static string Do(string command)
	{
		Assert.Null(Program.Execute(command));
		return Program.Screen();
	}

	protected static string StartSignedIn(string login = "TitleScene onLoginAsGuest")
	{
		Program.Start();
		return Do(login);
	}

	protected static PlayFab.PlayFabAccount Server { get { return PlayFab.PlayFabClientAPI.Find(PlayFabManager.instance.playFabID); } }

	protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
}
