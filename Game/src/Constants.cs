/*
 * Shared static settings and session state, read and written directly by other classes, plus two
 * game enums and a random code generator.
 */
using UnityEngine;
using System.Linq;
using GAF;

public class Constants
{
	/// <summary>
	/// Ones starts at 1 and later members count up by one, so Sixes is 6, Sum is 7, Bonus is 8 and
	/// Yahtzee is 15.
	/// </summary>
	public  enum YAHTZEE_PROBS
	{
		Ones = 1,
		Twos,
		Threes,
		Fours,
		Fives,
		Sixes,
		Sum,
		Bonus,
		ThreeOfAKind,
		FourOfAKind,
		FullHouse,
		SmallStraight,
		LargeStraight,
		Chance,
		Yahtzee,
	};


	/// <summary>
	/// The values are not consecutive, so casting to int gives the assigned number: Room_100 gives
	/// 300, not 2.
	/// </summary>
	public  enum YAHTZEE_ROOMS
	{
		Room_1 = 1,
		Room_100 = 300,
		Room_500 = 1500,
		Room_1000 = 3000,
		Room_5000 = 15000,
	};

	/// <summary>
	/// Builds the result from letters A to Z and digits 0 to 9, 36 symbols in all. It makes a new
	/// System.Random on each call. A length of 0 gives an empty string, and a negative length makes
	/// Enumerable.Repeat throw.
	/// </summary>
	public static string RandomString(int length)
	{
		const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		System.Random random = new System.Random();

		return new string(Enumerable.Repeat(chars, length).Select(s => s[random.Next(s.Length)]).ToArray());
	}

	public static Texture2D mAvatar;

	public static string PRIVATE_ROOM_CODE = string.Empty;
	public static bool playWithFriends = false;
	public static bool joinRoom = false;
	public static bool isShareDialog = false;
	public static string APP_URL = "https://play.google.com/store/apps/details?id=yahtzee.yatzy.dice.game";
	public static string SHARE_MSG = "I want to play Yatzy with you!"; 

	public static string SERVER_URL = "https://evtetia.com/webserver/Yahtzee_Server.php"; 
	public static string SPECIALWORD_COLOR = "#FFFF00";

	public static int AI_GAME_DATA_INDEX = 1;

	/// <summary>
	/// This is a mutable static field, so it holds whichever room was last assigned during the
	/// session.
	/// </summary>
	public static YAHTZEE_ROOMS ROOM_TYPE = YAHTZEE_ROOMS.Room_100;
	public static int REWARD_COINS = 500;
	public  static int DAILY_BONUS_COINS = 300;
	  
	public static int PRVS_XP = 0;
	public static int CUR_SESSION_XP = 0;

	public   static  bool mIsFakePlayer = false;

	public static int PRVS_LEVEL = 0;

	
}
