/*
 * Persistent singleton that wraps the Facebook SDK's login and logout and turns SDK results into
 * static events. Other objects react to those events rather than polling. Start initializes the
 * SDK once, or re-signals login success when the SDK is already initialized and logged in.
 * Coroutines download a profile picture into a RawImage, falling back to a bundled avatar named by
 * PreferenceManager.profileID. The Ex variant caches the download in Constants.mAvatar, so later
 * calls skip the network.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FBManager : MonoBehaviour {
	// Singleton instance.
	public static FBManager myInstance;

	// Events.
	public static event Action onFBLoginSuccess = delegate {};
	public static event Action onFBLoginFailure = delegate {};
	public static event Action onFBLogoutSuccess = delegate {};
	public static event Action<string> onFBNameRecvd = delegate {};

	// Cache.
	public Texture2D mAvatar;
	
	// Methods.
	protected void HandleResult(IResult result) {
		// Checks run in order: null, error text, cancel, then a non-empty raw result. Only the
		// last counts as success, and any result that passes none of them also reports failure.
		if(result == null){ 
			if(onFBLoginFailure != null){ onFBLoginFailure(); }
			return;
		}
		if(!string.IsNullOrEmpty(result.Error)){
			if(onFBLoginFailure != null){ onFBLoginFailure(); }
			return;
		}
		if(result.Cancelled){
			if(onFBLoginFailure != null){ onFBLoginFailure(); }
			return;
		}
		if(!string.IsNullOrEmpty(result.RawResult)){
			if(onFBLoginSuccess != null){ onFBLoginSuccess(); }
			return;
		}
		if(onFBLoginFailure != null){ onFBLoginFailure(); }	
	}

	/// <summary>
	/// Shows the "fb" child and hides the "Image" child on both paths. Only the download path
	/// stores the texture in mAvatar.
	/// </summary>
	public IEnumerator loadUserProfilePic(GameObject profileUI, Texture profTex, string url, Player player = null){
		if(!string.IsNullOrEmpty(url)){
			WWW www = new WWW(url);
			yield return www;
			GameObject gObj = profileUI.transform.Find("fb").gameObject;

			gObj.GetComponent<RawImage>().texture = www.texture;
			profTex = gObj.GetComponent<RawImage>().texture as Texture2D;

			gObj.SetActive(true);
			profileUI.transform.Find("Image").gameObject.SetActive(false);

			mAvatar = profTex as Texture2D;
			www.Dispose();
		}else{
			GameObject gObj = profileUI.transform.Find("fb").gameObject;

			gObj.GetComponent<RawImage>().texture = Resources.Load<Texture>("avatars/" + PreferenceManager.profileID);
			profTex = gObj.GetComponent<RawImage>().texture as Texture2D;
			gObj.SetActive(true);
			profileUI.transform.Find("Image").gameObject.SetActive(false);
		}
	}

	public IEnumerator loadUserProfilePicEx(GameObject profileUI, string url) {
		// A texture already cached from an earlier download wins over the url.
		if(Constants.mAvatar != null){
			profileUI.GetComponent<RawImage>().texture = Constants.mAvatar;
			// The image sits two levels below the object that is shown, and that object is
			// activated on every path.
			profileUI.transform.parent.transform.parent.gameObject.SetActive(true);
		}else if(!string.IsNullOrEmpty(url)){
			WWW www = new WWW(url);
			yield return www;
			profileUI.GetComponent<RawImage>().texture = www.texture;
			profileUI.transform.parent.transform.parent.gameObject.SetActive(true);
			Constants.mAvatar = profileUI.GetComponent<RawImage>().texture as Texture2D;
			mAvatar = Constants.mAvatar;
			www.Dispose();
		}else{
			profileUI.GetComponent<RawImage>().texture = Resources.Load<Texture>("avatars/" + PreferenceManager.profileID);
			profileUI.transform.parent.transform.parent.gameObject.SetActive(true);
		}
	}

	public void fetchPlayerName() {
		// Needs a current access token, so call it only after login. The first name comes back
		// through onFBUserNameRecvd.
		FB.API("?fields=first_name&id=" + AccessToken.CurrentAccessToken.UserId, HttpMethod.GET, onFBUserNameRecvd);
	}
	
	private void onFBUserNameRecvd(IResult result){
		string name = "Guest";
        // The name event fires only when Error is null. On error the message is only logged.
        if (result.Error == null){
        	name = result.ResultDictionary["first_name"].ToString();
			if(onFBNameRecvd != null){ onFBNameRecvd(name); }
        }else{
            Debug.Log("Error : "+ result.Error);
        }
	}

	// Unity calls.
	private void Awake(){
		// The first instance survives scene loads, and any later copy destroys itself.
		if(myInstance == null) {
			myInstance = this;
			DontDestroyOnLoad(gameObject);
		}else{
			Destroy(gameObject);
		}
	}
	private void Start() {
		if(!FB.IsInitialized){
			// Initializing Facebook (server-call).
			FB.Init(OnInitComplete, OnHideUnity, null);
		}else{
			// Already-initialized, signaling FB.Init completion.
			if(FB.IsLoggedIn){
				enableLogoutBtn();
			}
		}
	}
	private void Update () {
	}

	// Registering to UI-button "click" events.
	public void onFBBtnTap(){
		// Logout is reported right after FB.LogOut, without waiting on any SDK callback.
		if(FB.IsLoggedIn){
			FB.LogOut();
			
			if(onFBLogoutSuccess != null){ onFBLogoutSuccess(); }
		}else{
			login();
		}
	}

	// Implementer methods (Facebook callback-implementations).
	private void OnInitComplete(){ // when FB_enabling done
		// Fires login success only when the restored session is already logged in.
		if(FB.IsLoggedIn && onFBLoginSuccess != null){ onFBLoginSuccess(); }
	}
	private void OnHideUnity(bool isGameShown){
	}

	private void enableLogoutBtn(){
		if(onFBLoginSuccess != null){ onFBLoginSuccess(); }
	}

	// Other methods.
	public void login(){
		// Asks for publish_actions. HandleResult turns the outcome into the login success or
		// failure event.
		List<string> perms = new List<string>(){"publish_actions"};
		FB.LogInWithPublishPermissions(perms, HandleResult);
	}

	public void logout(){
		if(FB.IsLoggedIn){
			FB.LogOut();
			
			if(onFBLogoutSuccess != null){ onFBLogoutSuccess(); }
		}
	}
}
