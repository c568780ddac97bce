/*
 * Tests the Facebook side of the game: signing in through the PlayFab manager, the profile
 * picture, invites, Graph queries, notifications, screenshot and link sharing, and the FBManager
 * component. Each test takes the user's name, ID and friends from environment variables and calls
 * the managers directly or through helpers such as StartSignedIn and Do. It then runs frames with
 * Engine.Run so that posted replies and coroutines finish, and checks what Server, FB.Sent and
 * FB.Photos record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FacebookTests : SceneTest
{
	static FacebookManager Manager { get { return FacebookManager.instance; } }

	/// <summary>
	/// Friends are written as "id:name" pairs split by commas, giving IDs 7 and 8.
	/// </summary>
	public FacebookTests()
	{
		Environment.SetEnvironmentVariable("FB_USER_NAME", "Jane Q Public");
		Environment.SetEnvironmentVariable("FB_USER_ID", "42");
		Environment.SetEnvironmentVariable("FB_FRIENDS", "7:Ann Lee,8:Bob Ray");
	}

	[Fact]
	public void FacebookSignInFindsOrMakesTheAccountByFacebookId()
	{
		Program.Start();
		PlayFabManager.instance.Login(LoginType.Facebook);
		Engine.Run(3f);
		Assert.Equal("42", Server.FacebookId);
		// The display name is expected to be only the first word of FB_USER_NAME.
		Assert.Equal("Jane", Server.DisplayName);
		Assert.Equal("42", Server.Data["facebookID"]);
		Assert.Equal(("Jane Q Public", "42"), (Manager.facebookFullName, Manager.facebookID));
		Assert.Equal(1000, Server.Coins);
		string id = Server.PlayFabId;

		FB.LogOut();
		PlayFabManager.instance.Login(LoginType.Facebook);
		Engine.Run(3f);
		// Signing in again with the same Facebook ID must reach the same account, and the coin
		// count must not change.
		Assert.Equal(id, PlayFabManager.instance.playFabID);
		Assert.Equal(1000, Server.Coins);
	}

	[Fact]
	public void ProfileInfoAndItsPicture()
	{
		StartSignedIn("TitleScene onLoginViaFacebook");
		string url = PlayFabManager.instance.profileURL;
		Assert.EndsWith("/Facebook/picture.png", url);
		Assert.Equal(url, Server.AvatarUrl);
		Assert.Equal(50, Manager.profilePic.texture.width);

		var answers = new List<string>();
		// A null sprite makes sprite?.texture.width null, which adds nothing to the text, so a
		// failure is recorded as "False " with a trailing space.
		FacebookManager.LoadImageCallback record = (ok, sprite) => answers.Add(ok + " " + sprite?.texture.width);
		Manager.profilePic = null;
		Manager.StartCoroutine(Manager.LoadImage(record));
		string notAnImage = Path.Combine(mDataDir, "text.png");
		File.WriteAllText(notAnImage, "no picture here");
		// AbsoluteUri gives a file URI, so the loader reads the local text file, which is not a
		// valid image.
		PlayFabManager.instance.profileURL = new Uri(notAnImage).AbsoluteUri;
		Manager.profilePic = null;
		Manager.StartCoroutine(Manager.LoadImage(record));
		PlayFabManager.instance.profileURL = "";
		Manager.profilePic = null;
		Manager.StartCoroutine(Manager.LoadImage(record));
		Engine.Run(0.2f);
		Assert.Equal(new[] { "False ", "True 50", "False " }, answers);
	}

	[Fact]
	public void InvitesGoToTheChosenFriends()
	{
		StartSignedIn();
		Manager.InviteToPlayGames();
		// Before the account is switched to Facebook, inviting is expected to open a popup asking
		// for the switch; "click noButton" then answers it.
		Assert.Contains("body: Please switch to Facebook account to invite friends", Do("wait 1"));
		Do("click noButton");
		Manager.InviteSelected(null);
		Assert.Contains("body: Select atleast one friend", Do("wait 1"));
		Manager.InviteAll(new List<string>());
		Assert.Contains("body: Could not invite friends", Do("wait 1"));

		Do("ProfileGuest onPlayUsingFacebook");
		Manager.InviteToPlayGames();
		var answers = new List<bool>();
		// Choosing 7 and 8 and then un-choosing 7 leaves only 8 for InviteSelected. The first sent
		// entry, to 7 and 8, is expected from InviteToPlayGames above.
		Manager.OnPlayerSelected(true, "7");
		Manager.OnPlayerSelected(true, "8");
		Manager.OnPlayerSelected(false, "7");
		Manager.InviteSelected(answers.Add);
		Manager.InviteAll(new List<string> { "7" });
		Engine.Run(0.2f);
		// Only InviteSelected is given the callback, so one true is expected; InviteAll reports
		// through FB.Sent only.
		Assert.Equal(new[] { true }, answers);
		Assert.Equal(new[] { "request to 7,8: Come Play Dice Game with me", "request to 8: Come Play Dice Game with me", "request to 7: Come Play Dice Game with me" }, FB.Sent);
	}

	[Fact]
	public void GraphQueriesAnswerFromTheFriends()
	{
		StartSignedIn("TitleScene onLoginViaFacebook");
		List<JSONNode> invitable = null;
		Manager.GetInvitableFriends((ok, list) => invitable = list);
		var raw = new List<string>();
		// Index 1 of "data" is the second friend, so the full name of ID 8 is expected here.
		Manager.GetAppUsers(r => raw.Add(JSON.Parse(r.RawResult)["data"][1]["name"].Value));
		Manager.GetUserNameFromID("8", r => raw.Add(JSON.Parse(r.RawResult)["name"].Value));
		// An ID that is not a friend is expected to give the Graph error text instead of a name.
		Manager.GetUserNameFromID("99", r => raw.Add(r.Error));
		Engine.Run(0.2f);
		Assert.Equal(new[] { "Ann", "Bob" }, invitable.ConvertAll(f => f["first_name"].Value));
		Assert.Equal(new[] { "Bob Ray", "Bob Ray", "(#803) Some of the aliases you requested do not exist: 99" }, raw);
	}

	[Fact]
	public void NotificationsNeedTheAppAccessToken()
	{
		StartSignedIn("TitleScene onLoginViaFacebook");
		// This first call comes before appAccessToken is set and is expected to send nothing, so
		// only one notification is recorded.
		Manager.SendNotification("7", "Ann");
		Manager.appAccessToken = "app-token";
		Manager.SendNotification("7", "Ann");
		Engine.Run(0.2f);
		Assert.Equal(new[] { "notification to 7: Greetings Ann. Let's play Dice Game" }, FB.Sent);
	}

	[Fact]
	public void ShareScreenshotPostsAPngOfTheScreen()
	{
		StartSignedIn("TitleScene onLoginViaFacebook");
		Manager.ShareScreenshot();
		Engine.Run(0.2f);
		Texture2D posted = Texture2DFrom(Assert.Single(FB.Photos));
		// The picture is expected to match the screen size, which is fixed at 1280 by 720.
		Assert.Equal((1280, 720), (posted.width, posted.height));
	}

	static Texture2D Texture2DFrom(byte[] png)
	{
		// The "N" format gives 32 hex digits with no hyphens, so each call gets its own file name.
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
		File.WriteAllBytes(file, png);
		Texture2D texture = new WWW(new Uri(file).AbsoluteUri).texture;
		File.Delete(file);
		return texture;
	}

	[Fact]
	public void ShareSendsTheAppLinkThenLogOutSignsOut()
	{
		StartSignedIn("TitleScene onLoginViaFacebook");
		var answers = new List<bool>();
		Manager.Share(answers.Add);
		Engine.Run(0.2f);
		Assert.Equal(new[] { true }, answers);
		Assert.Equal("share " + Constants.APP_URL + ": " + Constants.SHARE_MSG, Assert.Single(FB.Sent));
		Manager.LogOut();
		Assert.False(Manager.isLoggedIn);
		Manager.Share(answers.Add);
		Engine.Run(0.2f);
		// After LogOut, Share is expected to answer false and send nothing more.
		Assert.Equal(new[] { true, false }, answers);
	}

	[Fact]
	public void FBManagerSignsInAndOutAndFetchesTheFirstName()
	{
		var events = new List<string>();
		Action login = () => events.Add("in"), logout = () => events.Add("out");
		Action<string> name = n => events.Add(n);
		FBManager.onFBLoginSuccess += login;
		FBManager.onFBLogoutSuccess += logout;
		FBManager.onFBNameRecvd += name;
		// The handlers are removed in finally because the events are static and would otherwise
		// outlive this test if a step throws.
		try
		{
			FBManager fb = new GameObject("FBManager").AddComponent<FBManager>();
			Engine.Run(0.2f);
			fb.onFBBtnTap();
			Engine.Run(0.2f);
			fb.fetchPlayerName();
			Engine.Run(0.2f);
			fb.onFBBtnTap();
		}
		finally
		{
			FBManager.onFBLoginSuccess -= login;
			FBManager.onFBLogoutSuccess -= logout;
			FBManager.onFBNameRecvd -= name;
		}
		// The second onFBBtnTap finds the user signed in and signs them out, so the expected order
		// is in, first name, out.
		Assert.Equal(new[] { "in", "Jane", "out" }, events);
		Assert.False(FB.IsLoggedIn);
	}

	[Fact]
	public void FBManagerShowsThePictureFromItsUrlElseTheLocalAvatar()
	{
		FBManager fb = new GameObject("FBManager").AddComponent<FBManager>();
		string url = new Uri(Path.Combine(AppContext.BaseDirectory, "Facebook", "picture.png")).AbsoluteUri;
		var screens = new List<string>();
		// The first pass loads the picture from a file URL. The empty URL of the second pass is
		// expected to fall back to a texture named "1" on both images.
		foreach (string from in new[] { url, "" })
		{
			GameObject profile = new GameObject("profile");
			RawImage picture = new GameObject("fb").AddComponent<RawImage>();
			picture.transform.SetParent(profile.transform);
			new GameObject("Image").transform.SetParent(profile.transform);
			GameObject card = new GameObject("card");
			// The avatar sits two levels under this inactive card, and loadUserProfilePicEx is
			// expected to activate the card (see the check of activeSelf below).
			card.SetActive(false);
			RawImage avatar = new GameObject("avatar").AddComponent<RawImage>();
			avatar.transform.SetParent(new GameObject("frame").transform);
			avatar.transform.parent.SetParent(card.transform);
			Constants.mAvatar = null;
			fb.StartCoroutine(fb.loadUserProfilePic(profile, null, from));
			fb.StartCoroutine(fb.loadUserProfilePicEx(avatar.gameObject, from));
			Engine.Run(0.2f);
			Assert.True(card.activeSelf);
			Assert.False(profile.transform.Find("Image").gameObject.activeSelf);
			screens.Add(picture.texture.name + " " + avatar.texture.name);
		}
		Assert.Equal(new[] { "picture picture", "1 1" }, screens);
	}
}
