/*
 * Holds the game's shared string keys, scene names and static flags, plus static delegate fields
 * that other code can subscribe to. GetPlayerLevel reads the player's XP from PlayFabManager, uses
 * FindMyLevel to turn it into a level and an XP range, and reports the level, progress and any
 * level-up through a callback.
 */
using UnityEngine;

/// <summary>
/// All the static constant value used in the game
/// </summary>
public sealed class Game {

	public delegate void OnGameNotificationEvent(string message);
	public static OnGameNotificationEvent onGameNotificationEvent;

	public delegate void OnMessageReceivedEvent(string sender, string message);
	public static OnMessageReceivedEvent onMessageReceivedEvent;

	public delegate void OnFriendRequestEvent(string message);
	public static OnFriendRequestEvent onFriendRequestEvent;

	public const float SAMPLECONST = 10f;

	public const string STATS_SCORE = "Score";
	public const string CURRENCY_COINS = "CN";
	public const string PLAYERDATA_FINALDEFAULTDATA = "finalDefaultData";
	public const string PLAYERDATA_PLAYERXP = "playerXP";
	public const string PLAYERDATA_ADSREMOVED = "adsRemoved";
	public const string PLAYERDATA_FACEBOOKID = "facebookID";
	public const string PLAYERDATA_GUESTAVATARID = "guestAvatarID";
	public const string PLAYERDATA_ACHIEVEMENTS = "achievements";
	public const string PLAYERDATA_LEVEL = "level";
	public const string PLAYERDATA_LEVELUP_XP = "levelUpXp";
	public const string PLAYERDATA_WIN_COUNT = "winCount";
	public const string WEEKLYLEADERBOARD = "WeeklyLeaderboard";
	public const string HIGHSCORELEADERBOARD = "HighScoreLeaderboard";
	public const string MAXLEVELLEADERBOARD = "MaxLevelLeaderboard";

	public const string INTROSCENENAME = "IntroScene";
	public const string GAMESCENENAME = "GameScene";
	public const string GAMESCENEHUDNAME = "GameSceneHUD";

	public static bool isTesting = false;
	public static bool modifyUIWhilePlaying = false;
	public static string roomName = string.Empty;
	public static bool didInitializeNotification = false;

	static int curLevel = 0;
	/// <summary>
	/// A value of -1 means no level has been recorded yet, so the first GetPlayerLevel call stores
	/// the level without reporting a level-up.
	/// </summary>
	static int prevLevel = -1;
	static float normalizedXP = 0f;

	public static bool isConnectedToInternet{
		get{
			if (Application.internetReachability == NetworkReachability.NotReachable)
				return false;
			else
				return true;
		}
	}

	public delegate void OnPlayerXPUpdatedEvent(int curLevel, float normalizedXP, bool didLevelup);
	public static void GetPlayerLevel(OnPlayerXPUpdatedEvent callback) {
		bool didLevelup = false;

		int xpMin, xpMax;
		curLevel = FindMyLevel(PlayFabManager.instance.playerXP, out xpMin, out xpMax);

		if (prevLevel == -1) {
			prevLevel = curLevel;
		}

		// prevLevel only ever rises, so a level-up is reported once per new highest level.
		if (curLevel > prevLevel) {
			prevLevel = curLevel;
			didLevelup = true;
		}

		// Progress within the current level, from 0 up to just under 1. For example, 130 XP gives
		// the range 125 to 225, so the result is (130 - 125) / 100 = 0.05.
		normalizedXP = (float)(PlayFabManager.instance.playerXP - xpMin) / (xpMax - xpMin);

		if (callback != null) {
			callback(curLevel, normalizedXP, didLevelup);
		}
	}

	static private int FindMyLevel(int xp, out int levelMin, out int nextLevelMax) {
		 // xp formula
		int TOTALLevelUpXp = 50;
		int TOTALLevelSpread = 25;
		int level = 0;
		int xpCopy = xp;

		// Each level costs 50 more XP plus 25 per level already gained (50, 75, 100, and so on).
		// For 130 XP, subtracting 50 and then 75 leaves 5, which is less than the next cost of
		// 100, so the level is 2.
		while (xpCopy > 0) {
			xpCopy -= (TOTALLevelUpXp + (level * TOTALLevelSpread));
			if (xpCopy >= 0) {
				level++;
			}
		}

		int thisLvlMaxXP = 0;
		int thisLvlMinXP = 0;
		// Adds up the level costs: the minimum sums the costs of levels below this one, and the
		// maximum also adds this level's cost. For level 2, the minimum is 125 and the maximum is
		// 225.
		for (int x = 0; x <= level; x++) {
			thisLvlMaxXP += TOTALLevelUpXp + (x * TOTALLevelSpread);
			if (level != x) {
				thisLvlMinXP += TOTALLevelUpXp + (x * TOTALLevelSpread);
			}
		}

		nextLevelMax = thisLvlMaxXP;
		levelMin = thisLvlMinXP;

		return level;
	}

	/// <summary>
	/// This always returns 0.
	/// </summary>
	public static float GetIOSVersion() {
        return 0f;
	}
}
