/*
 * Drives a profile panel that slides in from the left. It shows either the Facebook or the guest
 * layout for the given login type and fills the name and picture from PlayFabManager and the
 * locally stored ProfileName. Avatar picks and name edits update the panel and the player's remote
 * data, then raise onProfileUpdated. The continue and login buttons slide the panel out to the
 * right, and the login buttons also clear PreferenceManager.isLoggedIn before asking
 * PlayFabManager to log in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;


public class ProfileSelector : MonoBehaviour
{

    public InputField mNameField;
    public GameObject mFBPlayerLayout;
    public GameObject mGuestPlayerLayout;

    public RawImage mProfileImage;
    public Text mProfileName;

    public Text mFBPlayerName;
    public GameObject mLoginBtn;


    /// <summary>
    /// Initialised with an empty delegate, so raising it works even with no subscribers.
    /// </summary>
    public static event System.Action onProfileUpdated = delegate { };

    public List<Image> mAllProfiles = new List<Image>();
    private SoundManager mSoundMgr;

    public GameObject dialogPanel;

    void Start()
    {
        
        GameObject soundMgrGo = GameObject.Find("SoundMgr");
        if (soundMgrGo != null)
        {
            mSoundMgr = soundMgrGo.GetComponent<SoundManager>();
        }
    }
    

    public void show(LoginType logintype)
    {
        
        // Layout and name are filled in setOnStart, so the content changes when the slide begins;
        // the tween moves anchoredPosition linearly from x -2000 to the origin over half a second.
        LeanTween.value(dialogPanel, val => dialogPanel.GetComponent<RectTransform>().anchoredPosition = val, new Vector2(-2000, 0), Vector2.zero, 0.5f).setEase(LeanTweenType.linear).setOnStart(() => {

            if (logintype == LoginType.Facebook)
            {
                mFBPlayerLayout.SetActive(true);

                mFBPlayerName.text = PlayFabManager.instance.playerName;
                mFBPlayerName.text = PlayerPrefs.GetString("ProfileName") != string.Empty ? PlayerPrefs.GetString("ProfileName").ToUpper() : mProfileName.text;
            }
            else
            {
                mGuestPlayerLayout.SetActive(true);

                mNameField.text = PlayFabManager.instance.playerName;

                // In both branches a stored ProfileName wins and is shown in upper case; with none
                // stored the field falls back to whatever mProfileName currently shows.
                mNameField.text = PlayerPrefs.GetString("ProfileName") != string.Empty ? PlayerPrefs.GetString("ProfileName").ToUpper() : mProfileName.text;

            }

            // The sprite arrives through a callback, and a null sprite leaves the current picture
            // unchanged.
            PlayFabManager.instance.GetProfileSprite((Sprite sprite) =>
            {
                if (sprite != null)
                    mProfileImage.texture = sprite.texture;
            });
                   
         });
    }
    public void hide(LoginType logintype)
    {
        // Slides from the current position, so a hide during the show tween starts where the panel
        // is; the layout is deactivated only on completion.
        LeanTween.value(dialogPanel, val => dialogPanel.GetComponent<RectTransform>().anchoredPosition = val, dialogPanel.GetComponent<RectTransform>().anchoredPosition, new Vector2(2000, 0), 0.5f).setEase(LeanTweenType.linear).setOnComplete(() => {

            if (logintype == LoginType.Facebook)
            {
                mFBPlayerLayout.SetActive(false);
            }
            else
            {
                mGuestPlayerLayout.SetActive(false);
            }
        });
    }

    public void onProfilePictureSelected(int profId)
    {
        mSoundMgr.playSfx(0);
        deSelectAllProfiles();
        // profId indexes mAllProfiles from 0, while avatar textures are numbered from 1: profId 2
        // activates the third marker and loads ProfilePage/avatars/3.
        mAllProfiles[profId].gameObject.SetActive(true);
        Texture mTex = Resources.Load<Texture>("ProfilePage/avatars/" + (profId + 1));
        mProfileImage.texture = mTex;

        PlayFabManager.instance.guestAvatarIndex = profId;
        PlayFabManager.instance.UpdateUserData("guestAvatarID", profId.ToString(), false);

        if (onProfileUpdated != null)
            onProfileUpdated();
    }

    void deSelectAllProfiles()
    {
        for (int i = 0; i < mAllProfiles.Count; i++)
        {
            mAllProfiles[i].gameObject.SetActive(false);
        }
    }


    public void onNameEdited()
    {
        string val = mNameField.text;
        Debug.Log("name edited: " + val);
        if (!string.IsNullOrEmpty(val))
        {
            PlayFabManager.instance.UpdateUserTitleDisplayName(val);
            mNameField.text = val;
        }

        // The name is stored locally even when empty, while the remote display name is updated
        // only for a non-empty name.
        PlayerPrefs.SetString("ProfileName", val);

        if (onProfileUpdated != null)
            onProfileUpdated();
    }



    public void onContinue()
    {
        mSoundMgr.playSfx(0);
        
        hide(PreferenceManager.loginType);
        // Clears isShowingProfile on the first TitleScene found in the scene.
        FindObjectOfType<TitleScene>().isShowingProfile = false;
    }

    public void onPlayUsingFacebook()
    {
        mSoundMgr.playSfx(0);

        hide(PreferenceManager.loginType);

        PreferenceManager.isLoggedIn = false;

        // The panel hides using the login type stored before this call, so the layout that was
        // showing is the one deactivated.
        PlayFabManager.instance.Login(LoginType.Facebook);
    }
    public void onPlayAsGuest()
    {
        mSoundMgr.playSfx(0);

        hide(PreferenceManager.loginType);
        PreferenceManager.isLoggedIn = false;
        PlayFabManager.instance.Login(LoginType.Guest);
    }

}
