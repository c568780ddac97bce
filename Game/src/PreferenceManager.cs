/*
 * Keeps the player's settings, progress counters and profile fields in Unity PlayerPrefs behind
 * static properties, so any script can read or write them without an instance. Flags are stored as
 * 1 or 0 ints, and counters that can grow large are stored as decimal strings so they keep 64-bit
 * values. Every setter except loginType and isLoggedIn calls PlayerPrefs.Save at once. Awake
 * checks for a marker key and, when it is absent, wipes all stored prefs and writes a fixed set of
 * defaults.
 */
using System;
using UnityEngine;


public class PreferenceManager : MonoBehaviour {


    public static int aiGameDataIndex
    {
        get
        {
            return PlayerPrefs.GetInt("aiGameDataIndex", 0);
        }
        set
        {
            PlayerPrefs.SetInt("aiGameDataIndex", value);
            PlayerPrefs.Save();
        }
    }
    public static bool isSoundEnabled {
		get {
			// Any stored value other than 1 reads as false, and a missing key reads as true
			// because the default passed is 1.
			if (PlayerPrefs.GetInt ("isSoundEnabled", 1) == 1) {
				return true;
			} else {
				return false;
			}
		}
		set {
			PlayerPrefs.SetInt ("isSoundEnabled", value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public static int gameType {
		get {
			return PlayerPrefs.GetInt ("gameType", 1);
		}
		set {
			PlayerPrefs.SetInt ("gameType", value);
			PlayerPrefs.Save ();
		}
	}

	public static int levelTheme {
		get {
			return PlayerPrefs.GetInt ("levelTheme", 1);
		}
		set {
			PlayerPrefs.SetInt ("levelTheme", value);
			PlayerPrefs.Save ();
		}
	}

	public static bool showTutorial {
		get {
			// No default is passed, so a missing key reads as 0 and this is false until something
			// stores true, as the first-launch setup does.
			if (PlayerPrefs.GetInt ("showTutorial") == 1) {
				return true;
			} else {
				return false;
			}
		}
		set {
			PlayerPrefs.SetInt ("showTutorial", value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public static bool isFirstLaunch {
		get {
			// Defaults to 1, so this reads true until a caller stores false; the first-launch
			// setup does not touch this key.
			if (PlayerPrefs.GetInt ("firstLaunch", 1) == 1) {
				return true;
			} else {
				return false;
			}
		}
		set {
			PlayerPrefs.SetInt ("firstLaunch", value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public static bool adsEnabled {
		get {
			// As with showTutorial, a missing key reads as false; the first-launch setup stores
			// true.
			if (PlayerPrefs.GetInt ("adsEnabled") == 1) {
				return true;
			} else {
				return false;
			}
		}
		set {
			PlayerPrefs.SetInt ("adsEnabled", value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public static float sfxVolume {
		get {
			// A missing key returns 0f, so this reads 0 until the first-launch setup stores 1.0.
			return PlayerPrefs.GetFloat ("sfxVolume");
		}
		set {
			PlayerPrefs.SetFloat ("sfxVolume", value);
			PlayerPrefs.Save ();
		}
	}

	public static float audioVolume {
		get {
			return PlayerPrefs.GetFloat ("audioVolume");
		}
		set {
			PlayerPrefs.SetFloat ("audioVolume", value);
			PlayerPrefs.Save ();
		}
	}

	public static long coins {
		get {
			// A missing key yields an empty string and reads as 0; text that is not a whole number
			// makes Int64.Parse throw FormatException.
			string coinsS = PlayerPrefs.GetString ("coins");
			if (!string.IsNullOrEmpty (coinsS)) {
				return System.Int64.Parse (coinsS);
			} else {
                return 0;
			}
		}
		set {
			long val = value;
			// Negative totals are clamped, so setting -50 stores "0"; xp, tickets and playerXP use
			// the same clamp and the same string-backed read.
			if (val < 0) {
				val = 0;
			}
			PlayerPrefs.SetString ("coins", val.ToString ());
			PlayerPrefs.Save ();
		}
	}

	public static long xp {
		get {
			string xpS = PlayerPrefs.GetString ("xp");
			if (!string.IsNullOrEmpty (xpS)) {
				return System.Int64.Parse (xpS);
			} else {
                return 0;
			}
		}
		set {
			long val = value;
			if (val < 0) {
				val = 0;
			}
			PlayerPrefs.SetString ("xp", val.ToString ());
			PlayerPrefs.Save ();
		}
	}

	public static long tickets {
		get {
			string ticketsS = PlayerPrefs.GetString ("tickets");
			if (!string.IsNullOrEmpty (ticketsS)) {
				return System.Int64.Parse (ticketsS);
			} else {
                return 0;
			}
		}
		set {
			long val = value;
			if (val < 0) {
				val = 0;
			}
			PlayerPrefs.SetString ("tickets", val.ToString ());
			PlayerPrefs.Save ();
		}
	}

	public static string playerName {
		get {
			// Returns "Guest" only while the key is missing; the first-launch setup stores
			// "GUEST", so after a reset this returns the upper-case form.
			return PlayerPrefs.GetString ("playerName", "Guest");
		}
		set {
            Debug.Log("updating playername...." + value);
			PlayerPrefs.SetString ("playerName", value);
			PlayerPrefs.Save ();
		}
	}

	public static string playerId {
		get {
			// The first read with no stored id passes 6 to Constants.RandomString and persists the
			// result through the setter, so later reads return that same id.
			if (!PlayerPrefs.HasKey ("playerId")) {
				playerId = Constants.RandomString(6);
			}
			return PlayerPrefs.GetString ("playerId");
		}
		set {
			PlayerPrefs.SetString ("playerId", value);
			PlayerPrefs.Save ();
		}
	}

	public static string playerAvatar {
		get {
			return PlayerPrefs.GetString ("playerAvatar");
		}
		set {
			PlayerPrefs.SetString ("playerAvatar", value);
			PlayerPrefs.Save ();
		}
	}

	public static int playerLevel {
		get {
			return PlayerPrefs.GetInt ("playerLevel", 0);
		}
		set {
			PlayerPrefs.SetInt ("playerLevel", value);
			PlayerPrefs.Save ();
		}
	}

    public static int isAcceptedPolicy
    {
        get
        {
            return PlayerPrefs.GetInt("isAcceptedPolicy", 0);
        }
        set
        {
            PlayerPrefs.SetInt("isAcceptedPolicy", value);
            PlayerPrefs.Save();
        }
    }

    public static int playerXPLevel {
		get {
			return PlayerPrefs.GetInt ("playerXPLevel", 0);
		}
		set {
			PlayerPrefs.SetInt ("playerXPLevel", value);
			PlayerPrefs.Save ();
		}
	}


	public static long playerXP {
		get {
			string xpS = PlayerPrefs.GetString ("playerXP");
			if (!string.IsNullOrEmpty (xpS)) {
				return System.Int64.Parse (xpS);
			} else {
                return 0;
			}
		}
		set {
			long val = value;
			if (val < 0) {
				val = 0;
			}
			PlayerPrefs.SetString ("playerXP", val.ToString ());
			PlayerPrefs.Save ();
		}
	}

	public static bool playAsGuest {
		get {
			if (PlayerPrefs.GetInt ("playAsGuest", 1) == 1) {
				return true;
			} else {
				return false;
			}
		}
		set {
			PlayerPrefs.SetInt ("playAsGuest", value ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

    public static string playerLastSession
    {
        get
        {
            // With nothing stored, this returns yesterday's local midnight encoded with
            // DateTime.ToBinary as decimal text; the default is returned but not written back.
            DateTime defaultTimeBinary = DateTime.Now.Date.AddDays(-1);

            return PlayerPrefs.GetString("playerLastSession", defaultTimeBinary.ToBinary().ToString());
        }
        set
		{
			PlayerPrefs.SetString("playerLastSession", value);
			PlayerPrefs.Save();
		}
    }


    public static string playerTicketSession
    {
        get
        {
            return PlayerPrefs.GetString("playerTicketSession");
        }
        set
        {
            PlayerPrefs.SetString("playerTicketSession", value);
            PlayerPrefs.Save();
        }
    }
    public static bool isProfileSet
    {
        get
        {
            if (PlayerPrefs.GetInt("isProfileSet", 0) == 1)
            {
                return true;
            }else
            {
                return false;
            }
        }
        set
        {
            PlayerPrefs.SetInt("isProfileSet", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    public static int profileID
    {
        get
        {
            return PlayerPrefs.GetInt("profileID",1);
        }
        set
        {
            PlayerPrefs.SetInt("profileID", value);
            PlayerPrefs.Save();
        }
    }
    public static bool isProfilePicChanged
    {
        get
        {
            if (PlayerPrefs.GetInt("isProfilePicChanged", 0) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {
            PlayerPrefs.SetInt("isProfilePicChanged", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    public static bool isProfileNameChanged
    {
        get
        {
            if (PlayerPrefs.GetInt("isProfileNameChanged", 0) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {
            PlayerPrefs.SetInt("isProfileNameChanged", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    public static LoginType loginType
    {
        get
        {
            // A missing key reads as the name "None"; stored text that is not a LoginType member
            // name makes Enum.Parse throw ArgumentException.
            return (LoginType)System.Enum.Parse(typeof(LoginType),PlayerPrefs.GetString("loginType","None"));
        }
        set
        {
            // This setter skips PlayerPrefs.Save, so the name reaches disk only at the next Save
            // from another setter or when Unity saves prefs on quit.
            PlayerPrefs.SetString("loginType",value.ToString());
        }
    }
    public static bool isLoggedIn
    {
        get
        {
            if (PlayerPrefs.GetInt("isLoggedIn", 0) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {
            // Also skips Save; the flag persists on the next Save call or on application quit.
            PlayerPrefs.SetInt("isLoggedIn", value ? 1 : 0);
        }
    }
    public static string playDate
    {
        get
        {
            // The stored key is "PlayDate", not the property name, and a missing key reads as an
            // empty string.
            return PlayerPrefs.GetString("PlayDate");
        }
        set
        {
            PlayerPrefs.SetString("PlayDate", value);
            PlayerPrefs.Save();
        }
    }

    // Use this for initialization
    void Awake ()
	{
		// Runs in Awake so the reset check happens before any Start method in the scene reads the
		// prefs.
		SetupGamePreferenceOnFirstLaunch ();

    }
	void SetupGamePreferenceOnFirstLaunch()
	{
		// The marker key is this number's decimal text, stored with the number as its value;
		// changing the number makes every existing install look unmarked and lose all its prefs on
		// the next launch.
		int playerIdentifier = 45;

		if (!PlayerPrefs.HasKey (playerIdentifier.ToString ())) {
			// Remove previous data
			PlayerPrefs.DeleteAll ();
			// DeleteAll clears every key for this app, including ones that no property here reads.
			PlayerPrefs.Save ();

			// Save current data
			PlayerPrefs.SetInt (playerIdentifier.ToString (), playerIdentifier);

			// Each of these setters saves on its own; isFirstLaunch, playerId and the counters
			// other than coins stay missing and fall back to their getters' defaults.
			coins = 0;
			isSoundEnabled = true;
			audioVolume = 0.75f;
			sfxVolume = 1.0f;
			gameType = 1;
			playerName = "GUEST";
			showTutorial = true;
			adsEnabled = true;
			PlayerPrefs.Save ();
		}
	}




}
