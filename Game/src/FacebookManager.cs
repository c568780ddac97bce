/*
 * Persistent singleton for Facebook Graph features. It covers profile info, the profile picture as
 * a Sprite, app invites, notifications sent with an app token, screenshot upload and link sharing.
 * The profile URL is kept in PlayFabManager.instance.profileURL, while the downloaded Sprite is
 * cached here in profilePic so LoadImage can answer without a download once it is set. Friend
 * selections collect in friendsToInvite through OnPlayerSelected and are replaced with an empty
 * list in the callbacks of InviteSelected and InviteAll. While enabled, the object subscribes to
 * PlayFab's login callback.
 */
using UnityEngine;
using System;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour {
	
	#region singleton
	public static FacebookManager instance = null;
	#endregion
	#region public_vars
	[Tooltip("Refer https://developers.facebook.com/tools/access_token/")]
	public string appAccessToken;
	[HideInInspector]
	public Sprite profilePic;
	[HideInInspector]
	public string facebookID;
	[HideInInspector]
	public string facebookFullName;
	/// <summary>
	/// String.Split with no arguments splits on whitespace, so "Ann Lee" gives "Ann".
	/// facebookFullName must be set first, normally by GetProfileInfo.
	/// </summary>
	public string facebookFirstName{ get { string[] nameFragments = facebookFullName.Split(); return nameFragments[0]; } }
    #endregion
    #region private_vars
    private List<string> friendsToInvite = new List<string>();
	#endregion
	#region unity_defaults
	protected FacebookManager() { }
	/// <summary>
	/// True only when the SDK is initialized and a user is logged in. InviteToPlayGames uses it to
	/// choose between sending requests and showing a dialog.
	/// </summary>
	public bool isLoggedIn {get { return FB.IsInitialized && FB.IsLoggedIn; } }

	/// <summary>
	/// This subscription is paired with the unsubscribe in OnDisable, so a disabled or destroyed
	/// object gets no login callbacks.
	/// </summary>
	void OnEnable(){
		PlayFabManager.OnLoginCallback += OnLoginEvent;
	}
	void OnDisable(){
		PlayFabManager.OnLoginCallback -= OnLoginEvent;
	}
	void Awake () {
		// The first instance is kept across scenes. A later duplicate is destroyed, but re-running
		// Awake on the kept instance leaves it alone.
		if(instance==null){
			instance = this;
			DontDestroyOnLoad(gameObject);
		}else if(instance!=this){
			Destroy(gameObject);
		}
	}
	#endregion
	#region public_calls
	public void LogOut(){
		FB.LogOut();
	}
    #endregion
    #region playfab_callback
    void OnLoginEvent(bool success,LoginType type,bool isNewAccount,PlayFab.PlayFabError error){
	}
    #endregion
    #region fb_sdk_calls
    public void GetProfileInfo(){
		if(FB.IsLoggedIn){
			// Asks for the name, id and a 200 by 200 picture. The callback does nothing on error
			// or cancel.
			FB.API("/me?fields=name,picture.width(200).height(200)", HttpMethod.GET, (IGraphResult result) => {
				if(string.IsNullOrEmpty(result.Error) && !result.Cancelled) {
					Debug.Log("GetProfileInfo "+result.RawResult);
					JSONNode dataNode = JSON.Parse(result.RawResult);
					facebookFullName = (string)dataNode["name"];
					facebookID = (string)dataNode["id"];
                    // An existing profile URL is kept, and the Graph picture URL is only used when
                    // none is stored yet.
                    if (string.IsNullOrEmpty(PlayFabManager.instance.profileURL))
                    {
                        PlayFabManager.instance.profileURL = dataNode["picture"]["data"]["url"].Value;
                    }
					// The download and the avatar URL update both use the same stored URL,
					// whichever source it came from.
					StartCoroutine(FetchProfilePic(PlayFabManager.instance.profileURL));
					PlayFabManager.instance.UpdateUserAvatarURL(PlayFabManager.instance.profileURL);
                    Debug.Log("GetProfileInfo facebookFullName " + facebookFullName + " facebookID " + facebookID);
                }
			});
		}
	}
	IEnumerator FetchProfilePic(string url){
		WWW www = new WWW(url);
		yield return www;
		// profilePic is only replaced on a successful download. On error it keeps its previous
		// value.
		if (string.IsNullOrEmpty(www.error)) {
			Texture2D texture = www.texture;
			Rect rec = new Rect (0, 0, texture.width, texture.height);
			// Uses the whole texture with a centered pivot at 100 pixels per unit.
			profilePic = Sprite.Create (texture, rec, new Vector2 (0.5f, 0.5f), 100);
		}
		www.Dispose();
	}
	public IEnumerator LoadImage(LoadImageCallback callback){
		// A cached sprite answers at once, with no download.
		if (profilePic != null) {
			if (callback != null) {
				callback (true,profilePic);
			}
		} else {
            if (!String.IsNullOrEmpty(PlayFabManager.instance.profileURL))
            {
                WWW www = new WWW(PlayFabManager.instance.profileURL);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    Texture2D texture = www.texture;
                    Debug.Log("LoadImage " + texture.width + " URL " + PlayFabManager.instance.profileURL);
                    // A downloaded texture 8 pixels wide or less is reported as failure and is not
                    // cached.
                    if (texture.width > 8)
                    {
                        Rect rec = new Rect(0, 0, texture.width, texture.height);
                        profilePic = Sprite.Create(texture, rec, new Vector2(0.5f, 0.5f), 100);
                        if (callback != null)
                        {
                            callback(true, profilePic);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback(false, null);
                        }
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(false, null);
                    }
                }
                www.Dispose();
            }else
            {
                if (callback != null)
                {
                    callback(false, null);
                }
            }
		}
	}

	public void InviteToPlayGames(){
		if (isLoggedIn) {
			int maxRecipients = 1000;
			// No recipient list is passed, and the result is only logged.
			FB.AppRequest("Come Play "+Application.productName+" with me", null, null, null, maxRecipients, null, Application.productName, (IAppRequestResult result) => {
				Debug.Log("InviteFrindsToGameCallback " + result.RawResult);
			});
		} else {
			DialogBox.Show ("Alert", "Please switch to Facebook account to invite friends", "Switch", "Cancel", (switchToFacebook) => {
			});
		}
	}
		
	/// <summary>
	/// This overload passes the raw Graph result to the caller. The overload taking
	/// GetInvitableFriendsCallback parses it instead.
	/// </summary>
	public void GetInvitableFriends(FacebookDelegate<IGraphResult> callback){
		FB.API ("/me/invitable_friends?limit=1000", HttpMethod.GET, callback);
	}

	public void GetAppUsers(FacebookDelegate<IGraphResult> callback){
		FB.API ("/me/friends?app_user", HttpMethod.GET, callback);
	}

	public void GetUserNameFromID(string facebookID, FacebookDelegate<IGraphResult> callback){
		// Hands the SDK a full Graph URL rather than a relative path.
		string url = "https://graph.facebook.com/" + facebookID;
		FB.API (url, HttpMethod.GET, callback);
	}

	public void SendNotification(string fbID, string userName){
		Debug.Log ("SendNotification : "  + fbID + " \nuserName " + userName);
		if (!String.IsNullOrEmpty (fbID)) {
			// The form carries the title, the greeting template and the target id for the POST.
			Dictionary<string,string> sendNotificationFormData = new Dictionary<string,string> ();
			sendNotificationFormData ["og:title"] = Application.productName;
			sendNotificationFormData ["template"]	= "Greetings "+userName+". Let's play " + Application.productName;
			sendNotificationFormData ["notif_ids"] = fbID;
			// Sends only when appAccessToken is set in the inspector. Otherwise it logs an error
			// and sends nothing.
			if (!String.IsNullOrEmpty (appAccessToken)) {
				FB.API (fbID + "/notifications?access_token=" + appAccessToken, HttpMethod.POST, (IGraphResult result) => {
					Debug.Log ("SendNotificationCallback : result.RawResult " + result.RawResult);
				}, sendNotificationFormData); 
			} else {
				Debug.LogError ("Facebook App access token is null or empty");
			}
		}
	}

	public void ShareScreenshot(){
        // Sharing runs in this order: log in with publish_actions, capture the screen on success,
        // then upload it to me/photos.
        LogInWithPublishPermissions();
	}



	public void LogInWithPublishPermissions()
    {
        FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, (ILoginResult result) => {
            Debug.Log("LogInWithPublishPermissionsCallback " + result.RawResult);

            if (string.IsNullOrEmpty(result.Error))
            {
                StartCoroutine(CaptureScreenShot());
            }
        });
    }

	IEnumerator CaptureScreenShot(){
		// Waits for the end of the frame so ReadPixels copies a fully rendered frame.
		yield return new WaitForEndOfFrame();
		Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

		screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenshot.Apply();
		ShareScreenShot(screenshot);
		// ShareScreenShot has already encoded the pixels to PNG bytes in the form, so the texture
		// can be destroyed straight away.
		Destroy(screenshot);
	}

	void ShareScreenShot(Texture2D screenShot){
		byte[] bytes = screenShot.EncodeToPNG(); 

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image",bytes, "ScreenShot.png");

		FB.API("me/photos", HttpMethod.POST, (IGraphResult result) => {
			Debug.Log("ShareScreenShotCallback "+result.RawResult + " result.Error " + result.Error);
		}, wwwForm);
	}

	public void GetInvitableFriends(GetInvitableFriendsCallback callback){
		// Asks for at most 12 friends, each with an id, a first name and a 100 by 100 picture.
		string url = "/me/invitable_friends?fields=id,first_name,picture.width(100).height(100)&limit=12";
		FB.API(url, HttpMethod.GET, (IGraphResult result) => {
			Debug.Log("GetInvitableFriendsCallback " + result.RawResult);
			if(!string.IsNullOrEmpty(result.Error)) {
				if (callback != null) {
					callback(false, null);
				}
				Debug.LogError("GetInvitableFriendsCallback Error : " + result.Error);
			} else {
				JSONNode invitableFriendsNode = JSON.Parse(result.RawResult);
				JSONArray friendsArray = invitableFriendsNode["data"].AsArray;
				var invitableFriendsList = new List<JSONNode>();
				for (int i = 0; i < friendsArray.Count; i++)
					invitableFriendsList.Add(JSON.Parse(friendsArray[i].ToString()));
				if (callback != null) {
					callback(true, invitableFriendsList);
				}
			}
		});
	}
	public void OnPlayerSelected(bool selected, string id){
		if (selected) {
			// The Contains checks keep the list free of duplicates and make deselecting an id that
			// is not in it a no-op.
			if (!friendsToInvite.Contains (id)) {
				friendsToInvite.Add (id);
			}
		} else {
			if (friendsToInvite.Contains (id)) {
				friendsToInvite.Remove (id);
			}
		}
		Debug.Log ("OnPlayerSelected "+friendsToInvite.Count);
	}

	public void InviteSelected(Action<bool> callback){
		if (friendsToInvite.Count > 0) {
			Debug.Log ("InviteNow "+friendsToInvite.Count);
			// Sends to the selected ids only. The caller's callback gets true when the result has
			// no error text.
			FB.AppRequest ("Come Play "+Application.productName+" with me", friendsToInvite, null, null, 5000, null, Application.productName, (IAppRequestResult result) => {
				Debug.Log ("InviteNow result " + result.RawResult);
				Debug.Log ("InviteNow result Error " + result.Error);
				if (callback != null) {
					callback(string.IsNullOrEmpty( result.Error));
				}
				// The selection is replaced with an empty list whether or not the request
				// succeeded.
				friendsToInvite = new List<string> ();
			});
		} else {
			// With nothing selected, only a dialog is shown and no request is sent.
			DialogBox.Show ("Alert", "Select atleast one friend", "OK", null, false,null,false,false,2f);
		}
	}

	public void InviteAll(List<string> invitableFriendsIDs){
		if (invitableFriendsIDs.Count > 0) {
			Debug.Log ("InviteNow "+invitableFriendsIDs.Count);
			FB.AppRequest ("Come Play "+Application.productName+" with me", invitableFriendsIDs, null, null, 5000, null, Application.productName, (IAppRequestResult result) => {
				// This replaces the separate selection list, not the list passed in.
				friendsToInvite = new List<string> ();
			});
		} else {
			DialogBox.Show ("Alert", "Could not invite friends", "OK", null, false,null,false,false,2f);
		}
	}
    #endregion
    #region public_delegates
    public delegate void GetInvitableFriendsCallback(bool success, List<JSONNode> invitableFriendsList);
	public delegate void LoadImageCallback(bool success,Sprite sprite);
    #endregion
    #region share_fn
    public void Share(System.Action<bool> callback = null){
		// Without a connection, only a dialog is shown and the callback is never called.
		if (!Game.isConnectedToInternet) {
			DialogBox.Show ("No Internet", "Check your internet connection", "OK", null, false,null,false,false,2f);
		} else {
			// The callback gets true only when there is no error and the user did not cancel.
			FB.ShareLink(new Uri(Constants.APP_URL), Constants.SHARE_MSG, Constants.SHARE_MSG, null, (IShareResult result) => {
				if (callback != null) {
					callback(string.IsNullOrEmpty(result.Error) && !result.Cancelled);
				}
			});
		}
	}
    #endregion
    #region helper_calls

    [ContextMenu("Get Access Token")]
    public void GetAccessToken()
    {
    }
    #endregion
}
