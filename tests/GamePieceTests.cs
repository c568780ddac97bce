/*
 * These tests check the game's small components: dice, the player's dice and score card, AI roll
 * records, score hints, spinners, buttons, the dialog box, preferences, level from XP and the web
 * client. Each case builds only the GameObjects it reads and moves the simulated clock with
 * Engine.Frame or Engine.Run before it asserts. Dialog cases go through the Do host command and
 * check the text of the screen. Static event handlers are removed in finally blocks so that a
 * failed assert does not leave them attached for later cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GamePieceTests : SceneTest
{
	/// <summary>
	/// Builds a die inside a parent "slot" with a hidden "selection" sibling, because Selected
	/// reads the lock highlight through the die's parent. The die gets the renderer, animator,
	/// collider and audio source that the assertions below inspect.
	/// </summary>
	static Dice NewDie()
	{
		GameObject slot = new GameObject("slot");
		new GameObject("selection").transform.SetParent(slot.transform);
		slot.transform.Find("selection").gameObject.SetActive(false);
		GameObject die = new GameObject("die");
		die.transform.SetParent(slot.transform);
		die.AddComponent<SpriteRenderer>();
		// The animator starts disabled so that the roll case can see startAnimation turn it on and
		// see it off again once the roll settles.
		die.AddComponent<Animator>().enabled = false;
		die.AddComponent<BoxCollider>();
		die.AddComponent<AudioSource>();
		return die.AddComponent<Dice>();
	}

	/// <summary>
	/// A die counts as locked on screen when its sibling "selection" object is active.
	/// </summary>
	static bool Selected(Dice d) { return d.transform.parent.Find("selection").gameObject.activeSelf; }

	[Fact]
	public void ADieRollsToTheFaceGivenAndLocksWhenTapped()
	{
		Dice die = NewDie();
		var events = new List<string>();
		Action<GameObject> rolled = go => events.Add("rolled");
		Action<GameObject, bool> locked = (go, on) => events.Add("locked " + on);
		Dice.onDiceRollComplete += rolled;
		Dice.onDiceLocked += locked;
		try
		{
			Engine.Frame(0.05f);
			// The argument is one below the face shown: startAnimation(2) settles on sprite Dice_3
			// with mFaceValue 3.
			die.startAnimation(2);
			Assert.True(die.GetComponent<Animator>().enabled);
			Assert.True(die.GetComponent<AudioSource>().isPlaying);
			Engine.Run(1f);
			Assert.Equal(("Dice_3", 3, false), (die.GetComponent<SpriteRenderer>().sprite.name, die.mFaceValue, die.GetComponent<Animator>().enabled));
			Assert.False(die.GetComponent<AudioSource>().isPlaying);

			// This first tap is ignored while mCanSelect is false, so the event list gets only one
			// "locked True", from the second tap.
			die.SendMessage("OnMouseUp");
			die.mCanSelect = true;
			die.SendMessage("OnMouseUp");
			Assert.True(Selected(die));
			// Rolling a locked die keeps face 3 and raises no second "rolled". The full event
			// order is therefore rolled, locked True, locked False.
			die.startAnimation(5);
			Engine.Run(1f);
			Assert.Equal(3, die.mFaceValue);
			die.SendMessage("OnMouseUp");
			Assert.False(Selected(die));
		}
		finally
		{
			Dice.onDiceRollComplete -= rolled;
			Dice.onDiceLocked -= locked;
		}
		Assert.Equal(new[] { "rolled", "locked True", "locked False" }, events);
	}

	[Fact]
	public void ADieIsForcedToAFaceAndLockState()
	{
		Dice die = NewDie();
		Engine.Frame(0.05f);
		// Unlike startAnimation, forceAnimate takes the face itself: 6 gives Dice_6 and mFaceValue
		// 6.
		die.StartCoroutine(die.forceAnimate(6));
		Engine.Run(1f);
		Assert.Equal(("Dice_6", 6), (die.GetComponent<SpriteRenderer>().sprite.name, die.mFaceValue));
		die.forceLock();
		Assert.True(die.mSelected && Selected(die));
		// A forced roll on a locked die still leaves the face at 6.
		die.StartCoroutine(die.forceAnimate(1));
		Engine.Run(1f);
		Assert.Equal(6, die.mFaceValue);
		die.forceRelease();
		Assert.False(die.mSelected || Selected(die));
		die.forceLock();
		// deSelect clears both the flag and the highlight, and resets the face value to -1.
		die.deSelect();
		Assert.Equal((false, -1, false), (die.mSelected, die.mFaceValue, Selected(die)));
	}

	[Fact]
	public void APlayerLocksDiceShowingAValueAndKeepsItsScoreCard()
	{
		var player = new Player();
		foreach (int face in new[] { 4, 2, 4 })
		{
			Dice die = NewDie();
			die.mFaceValue = face;
			player.mFreeDiceGos.Add(die.gameObject);
		}
		Engine.Frame(0.05f);
		// lockDice(4) selects exactly the dice showing 4, so faces 4, 2, 4 give true, false, true.
		player.lockDice(4);
		Assert.Equal(new[] { true, false, true }, player.mFreeDiceGos.Select(g => g.GetComponent<Dice>().mSelected));
		player.mFreeDiceValues.AddRange(new[] { 2 });
		// After the first die is locked, getDiceValues gives 2 then 4, while getDiceValuesEx still
		// reads the faces of all three free dice: 4, 2, 4.
		player.onLockDice(player.mFreeDiceGos[0].GetComponent<Dice>());
		Assert.Equal(new[] { 2, 4 }, player.getDiceValues());
		Assert.Equal(new[] { 4, 2, 4 }, player.getDiceValuesEx());

		// Checking categories 1 through 5 is not enough for canApplySum. Only after Sixes (6) does
		// it turn true, with isScored(6) true and isScored(7) false.
		for (int i = 1; i <= 5; i++)
			player.setYahtzeeProbChecked((Constants.YAHTZEE_PROBS)i);
		Assert.False(player.canApplySum());
		player.setYahtzeeProbChecked(Constants.YAHTZEE_PROBS.Sixes);
		Assert.True(player.canApplySum() && player.isScored(6) && !player.isScored(7));
		// setScore adds to the running score: 20 + 5 = 25.
		player.setScore(20);
		player.setScore(5);
		Assert.Equal(25, player.mScore);
		// resetForNewGame zeroes the score, clears the checked categories and empties the dice
		// values.
		player.resetForNewGame();
		Assert.Equal((0L, false), (player.mScore, player.isScored(1)));
		Assert.Empty(player.getDiceValues());
	}

	[Fact]
	public void APlayersPictureComesFromItsUrlElseAGuestTexture()
	{
		var player = new Player { mProfileUI = new GameObject("profile") };
		RawImage image = player.mProfileUI.AddComponent<RawImage>();
		player.mGuestTextures = new[] { new Texture2D(4, 4) { name = "guest" } };
		// The texture for index 2 is named "3", one above the index.
		player.loadLocalProfilePic(2);
		Assert.Equal("3", image.texture.name);
		// The Loader component only hosts the coroutine.
		MonoBehaviour runner = new GameObject("runner").AddComponent<Loader>();
		// A file URI to Facebook/picture.png beside the test binary. The loaded texture takes the
		// file name without its extension.
		runner.StartCoroutine(player.loadUserProfilePic(new Uri(Path.Combine(AppContext.BaseDirectory, "Facebook", "picture.png")).AbsoluteUri));
		Engine.Run(0.1f);
		Assert.Equal("picture", image.texture.name);
		// An empty URL falls back to the first guest texture at once, with no engine time run
		// before the check.
		runner.StartCoroutine(player.loadUserProfilePic(""));
		Assert.Equal("guest", image.texture.name);
	}

	[Fact]
	public void AiGameDataCountsRollsAndGivesEachRollsValues()
	{
		var data = new AiGameData();
		data.Roll1Values.AddRange(new[] { 1, 2 });
		data.Roll3Values.Add(6);
		data.Lock2Values.Add(2);
		// With Roll1 and Roll3 filled the count is 2. A roll number with no values gives an empty
		// list.
		Assert.Equal(2, data.getRollCount());
		Assert.Equal(new[] { 6 }, data.getRollValues(3));
		Assert.Equal(new[] { 2 }, data.getLockValues(2));
		Assert.Empty(data.getRollValues(4));
	}

	[Fact]
	public void SmallPiecesShowHideTurnAndPress()
	{
		ScoreHint hint = new GameObject("hint").AddComponent<ScoreHint>();
		Text val = new GameObject("val").AddComponent<Text>();
		val.transform.SetParent(hint.transform);
		// Hiding first shows that show both reactivates the hint and writes the value into its
		// child Text.
		hint.hide();
		hint.show("25");
		Assert.Equal(("25", true), (val.text, hint.gameObject.activeSelf));
		hint.hide();
		Assert.False(hint.gameObject.activeSelf);

		Transform loader = new GameObject("loader").AddComponent<Loader>().transform;
		Transform rotate = new GameObject("rotate").AddComponent<Rotate>().transform;
		Engine.Frame(0.05f);
		// Loader and Rotate each turn their transform from one frame to the next.
		Quaternion l1 = loader.rotation, r1 = rotate.rotation;
		Engine.Frame(0.05f);
		Assert.NotEqual(l1, loader.rotation);
		Assert.NotEqual(r1, rotate.rotation);

		ButtonTap tap = new GameObject("tap").AddComponent<ButtonTap>();
		tap.transform.localScale = new Vector3(2f, 2f, 2f);
		CloseLeaveRoom leave = new GameObject("leave").AddComponent<CloseLeaveRoom>();
		Engine.Frame(0.05f);
		tap.SendMessage("OnMouseDown");
		// Pressing scales the button from 2 to 1.7, and releasing restores 2.
		Assert.Equal(1.7f, tap.transform.localScale.x, 3);
		tap.SendMessage("OnMouseUp");
		Assert.Equal(2f, tap.transform.localScale.x);
		// After Escape, the leave panel is active on the next frame and inactive on the frame
		// after.
		Input.PressKey(KeyCode.Escape);
		Engine.Frame(0.05f);
		Assert.True(leave.gameObject.activeSelf);
		Engine.Frame(0.05f);
		Assert.False(leave.gameObject.activeSelf);
	}

	/// <summary>
	/// The dialog box is created inside a load phase, with the prefab built by TitleSceneBuilder.
	/// </summary>
	static void NewDialogBox()
	{
		Engine.BeginLoad();
		new GameObject("DialogBox").AddComponent<DialogBox>().prefab = TitleSceneBuilder.BuildDialogPrefab();
		Engine.EndLoad();
	}

	[Fact]
	public void DialogButtonsAnswerTheirCallbacksAfterThePanelSlidesOut()
	{
		NewDialogBox();
		var answers = new List<string>();
		// The title is shown upper-cased ("Note" becomes NOTE). The OK answer is recorded only
		// after the wait and the click.
		DialogBox.Show("Note", "Hello", "OK", ok => answers.Add("ok " + ok));
		Assert.Contains("title: NOTE" + Environment.NewLine + "body: Hello", Do("wait 1"));
		Do("click okButton");
		DialogBox.Show("Ask", "Sure?", "Yes", "No", yes => answers.Add("yes " + yes));
		Do("wait 1");
		Do("click noButton");
		// This three-button dialog is replaced by the next Show, and none of its answers is
		// recorded then. Its home callback is the one the later home click calls, with false.
		DialogBox.Show("Three", "Pick", "A", "B", a => answers.Add("a " + a), "Home", home => answers.Add("home " + home));
		Do("wait 1");
		Assert.NotNull(GameObject.Find("homeButton"));
		// ShowBackToHomeButton adds a home button to this note. Clicking it records "home False",
		// not the note's own "ok" callback.
		DialogBox.Show("Note", "Back?", "OK", ok => answers.Add("ok " + ok));
		Do("wait 1");
		DialogBox.ShowBackToHomeButton();
		Do("click homeButton");
		Assert.Equal(new[] { "ok True", "yes False", "home False" }, answers);
		Assert.False(DialogBox.showingDialog);
	}

	[Fact]
	public void DialogBodiesAutoCloseAndTheLoadingScreen()
	{
		NewDialogBox();
		var answers = new List<bool>();
		// The trailing true gives the dialog an input field. CloseDialog answers false.
		DialogBox.Show("Room", "Code", "Join", "Close", answers.Add, true);
		Do("wait 1");
		Do("type InputField AB12");
		Assert.Equal("AB12", DialogBox.getEditFieldValue());
		DialogBox.CloseDialog();
		Assert.Equal(new[] { false }, answers);
		Sprite coin = Resources.Load<Sprite>("Dice/Dice_1");
		// With a sprite, the text "A coin" is shown as the upper title line and no body line is
		// shown.
		DialogBox.Show("Prize", "A coin", "OK", null, true, coin);
		string prize = Do("wait 1");
		Assert.Contains("Image [Dice_1]", prize);
		Assert.Contains("TITLE: A coin", prize);
		Assert.DoesNotContain("body:", prize);
		DialogBox.Show("Prize", "A die", "Take", "Leave", answers.Add, false, true, coin);
		prize = Do("wait 1");
		Assert.Contains("Image [Dice_1]", prize);
		Assert.Contains("TITLE: A die", prize);
		Assert.DoesNotContain("body:", prize);
		// This dialog closes itself after 1 second: at 0.5 s the body shows without an OK button,
		// and after one more second the title is gone.
		DialogBox.Show("Saved", "Done", "OK", null, false, null, false, true, 1f);
		string shown = Do("wait 0.5");
		Assert.Contains("body: Done", shown);
		Assert.DoesNotContain("okButton", shown);
		Assert.DoesNotContain("SAVED", Do("wait 1"));

		// A second call replaces the loading text rather than stacking a screen. Hiding it clears
		// showingLoadingScreen.
		DialogBox.ShowLoadingScreen("Loading...");
		DialogBox.ShowLoadingScreen("Still loading");
		Assert.True(DialogBox.showingLoadingScreen);
		Assert.Contains("loadingText: Still loading", Do("wait 0.5"));
		DialogBox.UpdateLoaderText("Almost");
		Assert.Contains("loadingText: Almost", Do("wait 0.1"));
		DialogBox.HideLoadingScreen();
		Assert.DoesNotContain("loadingText", Do("wait 0.5"));
		Assert.False(DialogBox.showingLoadingScreen);
	}

	[Fact]
	public void PreferencesAreWrittenOnceAndSurviveARestart()
	{
		// A first start reads the defaults GUEST, tutorial on and volume 0.75.
		new GameObject("prefs").AddComponent<PreferenceManager>();
		Assert.Equal(("GUEST", true, 0.75f), (PreferenceManager.playerName, PreferenceManager.showTutorial, PreferenceManager.audioVolume));
		// Coins set to -50 read back as 0 after the restart below.
		PreferenceManager.coins = -50;
		PreferenceManager.playerName = "Kim";
		string id = PreferenceManager.playerId;
		// playerId is six characters long and stays the same across reads and across the restart.
		Assert.Equal(6, id.Length);
		Assert.Equal(id, PreferenceManager.playerId);
		PreferenceManager.loginType = LoginType.Guest;
		PreferenceManager.isLoggedIn = true;
		// Quit followed by Engine.Reset stands for a restart. The new manager reads back what was
		// written to the case's data folder.
		Application.Quit();
		Engine.Reset();
		new GameObject("prefs").AddComponent<PreferenceManager>();
		Assert.Equal((0L, "Kim", id, LoginType.Guest, true), (PreferenceManager.coins, PreferenceManager.playerName, PreferenceManager.playerId, PreferenceManager.loginType, PreferenceManager.isLoggedIn));
	}

	[Fact]
	public void PlayerLevelComesFromXP()
	{
		new GameObject("PlayFabManager").AddComponent<PlayFabManager>();
		var levels = new List<string>();
		foreach (int playerXP in new[] { 0, 130, 300 })
		{
			PlayFabManager.instance.playerXP = playerXP;
			// XP 0 gives level 0, progress 0.00 and no level-up; 130 gives level 2 and 0.05; 300
			// gives level 3 and 0.60.
			Game.GetPlayerLevel((level, xp, up) => levels.Add(level + " " + xp.ToString("0.00") + " " + up));
		}
		Assert.Equal(new[] { "0 0.00 False", "2 0.05 True", "3 0.60 True" }, levels);

		string code = Constants.RandomString(6);
		// The code has six characters, each an upper-case letter or a digit.
		Assert.Matches("^[A-Z0-9]{6}$", code);
	}

	[Fact]
	public async Task WebClientPostsTheFormAndItsHeaders()
	{
		// A local listener on a free port takes one request. The continuation answers 200 and
		// returns the method, the Access-Control-Allow-Origin header and the body, which here
		// reads "POST * score=42".
		var listener = new HttpListener();
		int port = WelneriaTests.FreePort();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task<HttpListenerContext> next = listener.GetContextAsync();
		Task<string> received = next.ContinueWith(t =>
		{
			HttpListenerContext c = t.Result;
			string body = new StreamReader(c.Request.InputStream).ReadToEnd();
			c.Response.StatusCode = 200;
			c.Response.Close();
			return c.Request.HttpMethod + " " + c.Request.Headers["Access-Control-Allow-Origin"] + " " + body;
		});
		WebClient client = new GameObject("WebClient").AddComponent<WebClient>();
		var form = new WWWForm();
		form.AddField("score", "42");
		client.POST("http://127.0.0.1:" + port + "/score", form);
		Assert.Equal("POST * score=42", await received);
		listener.Stop();
	}
}
