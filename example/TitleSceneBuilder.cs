/*
 * Builds the title scene on demand. Register ties Build to Game.INTROSCENENAME, so loading that
 * scene runs Build. Build puts the sound and service managers at the root, then creates a Canvas
 * holding TitleScene and its layouts. Each panel is made by small helpers that create named nodes
 * with their parent and active state and store the components in the scripts' fields. The scripts
 * and Program's commands find these objects by name. The dialog is built separately as an asset
 * and handed to DialogBox as its prefab.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the title scene the way its scene file would: the objects named as the scripts look them up, and every
/// inspector field set.
/// </summary>
public static class TitleSceneBuilder
{
	public static void Register()
	{
		SceneManager.Register(Game.INTROSCENENAME, Build);
	}

	/// <summary>
	/// A null parent leaves the object at the scene root, as with the managers in Build.
	/// </summary>
	static GameObject Node(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Each component gets its own node with the given name; active false deactivates that node,
	/// not the component.
	/// </summary>
	static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Node(name, parent, active).AddComponent<T>();
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	static TextMeshProUGUI Tmp(string name, Transform parent, string text = "")
	{
		TextMeshProUGUI t = Add<TextMeshProUGUI>(name, parent);
		t.text = text;
		return t;
	}

	static RawImage Picture(string name, Transform parent, Texture texture = null)
	{
		RawImage image = Add<RawImage>(name, parent);
		image.texture = texture;
		return image;
	}

	// A panel that its script slides in from x = -2000.
	static GameObject Panel(string name, Transform parent, bool active = true)
	{
		// x = -2000 is past the 1000 that Program.Screen counts as off screen, so the panel prints
		// nothing until something moves it in.
		GameObject panel = Node(name, parent, active);
		((RectTransform)panel.transform).anchoredPosition = new Vector2(-2000f, 0f);
		return panel;
	}

	// A button with an "avatar" picture and a "name" label, as the title's video and leaderboard buttons are.
	static GameObject IconButton(string name, Transform parent, string text)
	{
		GameObject button = Node(name, parent);
		Picture("avatar", button.transform, Resources.Load<Texture>("avatars/1"));
		Label("name", button.transform, text);
		return button;
	}

	/// <summary>
	/// The panel, every button, the editable and image bodies and the loading screen all start
	/// inactive, so the prefab shows nothing until the Dialog script turns parts on.
	/// </summary>
	public static GameObject BuildDialogPrefab()
	{
		GameObject root = Node("Dialog");
		Dialog dialog = root.AddComponent<Dialog>();
		dialog.dialogPanel = Node("dialogPanel", root.transform, false);
		Transform panel = dialog.dialogPanel.transform;
		dialog.title = Tmp("title", panel);
		dialog.body = Tmp("body", panel);
		dialog.okButton = DialogButton("okButton", panel, out dialog.okButtonText);
		dialog.yesButton = DialogButton("yesButton", panel, out dialog.yesButtonText);
		dialog.noButton = DialogButton("noButton", panel, out dialog.noButtonText);
		dialog.homeButton = DialogButton("homeButton", panel, out dialog.homeButtonText);
		dialog.editableBody = Node("editableBody", panel, false);
		Tmp("TITLE", dialog.editableBody.transform);
		dialog.mEditField = Add<InputField>("InputField", dialog.editableBody.transform);
		dialog.imageBody = Node("imageBody", panel, false);
		Tmp("TITLE", dialog.imageBody.transform);
		Add<Image>("Image", dialog.imageBody.transform);
		dialog.loadingScreen = Node("loadingScreen", root.transform, false);
		Add<Loader>("loader", dialog.loadingScreen.transform);
		dialog.loadingText = Tmp("loadingText", dialog.loadingScreen.transform);
		return Engine.MakeAsset(root);
	}

	static Button DialogButton(string name, Transform parent, out TextMeshProUGUI label)
	{
		// Each button starts hidden; its label is a child named text, whose TextMeshProUGUI is
		// returned through the out parameter.
		Button button = Add<Button>(name, parent, false);
		label = Tmp("text", button.transform);
		return button;
	}

	static ProfileSelector ProfilePanel(string name, Transform parent, TitleScene title)
	{
		ProfileSelector selector = Add<ProfileSelector>(name, parent);
		selector.dialogPanel = Panel("panel", selector.transform);
		Transform panel = selector.dialogPanel.transform;
		selector.mProfileImage = Picture("profileImage", panel);
		selector.mProfileName = title.mProfileName;
		selector.mGuestPlayerLayout = Node("guestLayout", panel, false);
		selector.mNameField = Add<InputField>("NameField", selector.mGuestPlayerLayout.transform);
		// Ten avatar pictures, avatar1 to avatar10, each with an inactive selected mark.
		// mAllProfiles at index i-1 holds the mark for avatar i, so index 0 belongs to avatar1.
		for (int i = 1; i <= 10; i++)
		{
			Picture("avatar" + i, selector.mGuestPlayerLayout.transform, Resources.Load<Texture>("ProfilePage/avatars/" + i));
			selector.mAllProfiles.Add(Add<Image>("selected" + i, selector.mGuestPlayerLayout.transform, false));
		}
		Label("switchToFacebook", selector.mGuestPlayerLayout.transform, "PLAY WITH FACEBOOK");
		selector.mFBPlayerLayout = Node("fbLayout", panel, false);
		selector.mFBPlayerName = Label("fbName", selector.mFBPlayerLayout.transform);
		// mLoginBtn, switchToFacebook and continue carry only Text, not Button, so Program's click
		// command answers "no active button" for them.
		selector.mLoginBtn = Label("switchToGuest", selector.mFBPlayerLayout.transform, "PLAY AS GUEST").gameObject;
		Label("continue", panel, "CONTINUE");
		return selector;
	}

	static RoomSelector Rooms(Transform parent)
	{
		// Unlike the profile panels and the leaderboard, the room selector itself starts inactive.
		RoomSelector rooms = Add<RoomSelector>("RoomSelector", parent, false);
		rooms.dialogPanel = Panel("panel", rooms.transform);
		Transform panel = rooms.dialogPanel.transform;
		rooms.mCoinsText = Label("coins", panel);
		rooms.mXPText = Label("level", panel);
		// Room i gets fee fees[i] and the picture Dice_(i+1), so room100 shows Dice_1 and room5000
		// Dice_4. mRooms keeps this order.
		string[] fees = { "100", "500", "1000", "5000" };
		for (int i = 0; i < fees.Length; i++)
		{
			GameObject room = Node("room" + fees[i], panel);
			room.AddComponent<Image>().sprite = Resources.Load<Sprite>("Dice/Dice_" + (i + 1));
			// SpriteEnabler.enable reads the Image added on the line above; enable(false) sets its
			// alpha to 0.35 and stops it taking taps.
			room.AddComponent<SpriteEnabler>();
			Label("fee", room.transform, fees[i]);
			rooms.mRooms.Add(room);
		}
		rooms.mVideoAdBtn = Node("videoAd", panel);
		Add<Image>("bg", rooms.mVideoAdBtn.transform);
		Add<Image>("icon", rooms.mVideoAdBtn.transform);
		Label("count", rooms.mVideoAdBtn.transform, "+" + Constants.REWARD_COINS);
		return rooms;
	}

	static Leaderboard Leaders(Transform parent)
	{
		Leaderboard board = Add<Leaderboard>("Leaderboard", parent);
		// The leaderboard's slid-out panel also starts inactive, as do its loader, both tab
		// selectors, both lists and every row.
		board.dialogPanel = Panel("panel", board.transform, false);
		Transform panel = board.dialogPanel.transform;
		board.mLevelsText = Label("levelsTab", panel, "LEVELS");
		board.mWinsText = Label("winsTab", panel, "WINS");
		board.mHeaderLevelSelector = Node("levelsSelected", panel, false);
		board.mHeaderWinSelector = Node("winsSelected", panel, false);
		board.mLoader = Add<Loader>("loader", panel, false).gameObject;
		board.mLevelLeaderboardList = Node("levelsList", panel, false);
		board.mWinLeaderboardList = Node("winsList", panel, false);
		for (int i = 0; i < 10; i++)
		{
			board.mLevelLeaderboardItems.Add(Item("levelRow" + (i + 1), board.mLevelLeaderboardList.transform));
			board.mWinLeaderboardItems.Add(Item("winRow" + (i + 1), board.mWinLeaderboardList.transform));
		}
		return board;
	}

	static GameObject Item(string name, Transform parent)
	{
		LeaderboardItem item = Add<LeaderboardItem>(name, parent, false);
		item.highlight = Add<Image>("highlight", item.transform, false);
		item.numHighlight = Add<Image>("numHighlight", item.transform);
		item.number = Label("number", item.transform);
		item.avatar = Picture("avatar", item.transform);
		item.name = Label("name", item.transform);
		item.level = Label("level", item.transform);
		// The row's coins field is given the label named wins.
		item.coins = Label("wins", item.transform);
		return item.gameObject;
	}

	public static void Build()
	{
		SoundManager sound = Add<SoundManager>("SoundMgr", null);
		var sfx = new List<AudioSource>();
		// One AudioSource is made for each index from 0 to SFX.COINS_ADDITION, which is 6, giving
		// sfx0 to sfx6. So playSfx(6) is the highest index in range.
		for (int i = 0; i <= (int)SoundManager.SFX.COINS_ADDITION; i++)
			sfx.Add(Add<AudioSource>("sfx" + i, sound.transform));
		sound.mSfxSounds = sfx.ToArray();
		// There is only one background track, so playBG accepts only index 0.
		sound.mBGSounds = new[] { Add<AudioSource>("lobbyJazz", sound.transform) };

		Add<PreferenceManager>("PreferenceManager", null);
		Add<AdHelper>("AdHelper", null);
		Add<WebClient>("WebClient", null);
		Add<FacebookManager>("FacebookManager", null);
		Add<FBManager>("FBManager", null);
		PlayFabManager playFab = Add<PlayFabManager>("PlayFabManager", null);
		var avatars = new List<Sprite>();
		for (int i = 1; i <= 10; i++)
			avatars.Add(Resources.Load<Sprite>("ProfilePage/avatars/" + i));
		// mAvatars[0] to mAvatars[9] load ProfilePage/avatars/1 to 10, the same pictures the guest
		// panel shows as avatar1 to avatar10, but as sprites rather than textures.
		playFab.mAvatars = avatars.ToArray();

		Transform canvas = Node("Canvas").transform;
		TitleScene title = Add<TitleScene>("TitleScene", canvas);
		title.mTitleLayout = Node("titleLayout", canvas, false);
		Transform layout = title.mTitleLayout.transform;
		title.mProfileObj = Node("profile", layout, false);
		title.mProfileImage = Picture("profileImage", title.mProfileObj.transform);
		title.mProfileName = Label("profileName", layout, "GUEST");
		title.mCoinsText = Tmp("coins", layout, "0");
		title.mXPText = Tmp("level", layout);
		// The xp label sits inside an inactive xpBar, so it stays hidden when titleLayout is
		// turned on, until xpBar is turned on too.
		title.mXPRemainingText = Tmp("xp", Node("xpBar", layout, false).transform);
		title.mVideoAdBtn = IconButton("videoAdButton", layout, "FREE COINS");
		title.mVideoAdAnim = Node("videoAdAnim", title.mVideoAdBtn.transform, false);
		title.mLeaderboardBtn = IconButton("leaderboardButton", layout, "LEADERBOARD");
		Label("playOnline", layout, "PLAY ONLINE");
		Label("playWithFriends", layout, "PLAY WITH FRIENDS");
		Label("playOffline", layout, "PLAY OFFLINE");

		title.mPlayTypeLayout = Node("playTypeLayout", canvas, false);
		Label("loginFacebook", title.mPlayTypeLayout.transform, "LOGIN WITH FACEBOOK");
		Label("loginGuest", title.mPlayTypeLayout.transform, "PLAY AS GUEST");

		// Both profile panels take the title's mProfileName as their name label, so that label
		// must be created before this line.
		title.mProfileGuestLayout = ProfilePanel("ProfileGuest", canvas, title).gameObject;
		title.mProfileFBLayout = ProfilePanel("ProfileFB", canvas, title).gameObject;
		title.mRoomTypeLayout = Rooms(canvas).gameObject;
		title.mLeaderboardLayout = Leaders(canvas).gameObject;

		Add<DialogBox>("DialogBox", canvas).prefab = BuildDialogPrefab();
	}
}
