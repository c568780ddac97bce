/*
 * Shows a room-picking panel with the player's coin total and level, and locks rooms by level.
 * Selecting a room whose coin and level requirements are met raises onRoomTypeSelected. Otherwise
 * a dialog explains the requirement and, when a rewarded ad is ready, offers to raise
 * onWatchVideoRequest. While enabled, it listens to the ad reward and currency events to keep the
 * coin text current, and hide raises onRoomTypeScreenHidden once the slide-out finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;


public class RoomSelector : MonoBehaviour
{

    public static event System.Action<Constants.YAHTZEE_ROOMS> onRoomTypeSelected = delegate { };
    public static event System.Action onRoomTypeScreenHidden = delegate { };
    public static event System.Action onWatchVideoRequest = delegate { };

    public Text mXPText;
    public Text mCoinsText;

    public List<GameObject> mRooms = new List<GameObject>();

    public GameObject mVideoAdBtn;

    private long coins;
    private int level;

    private AdHelper mAdHelper;
    private SoundManager mSoundMgr;

    public GameObject dialogPanel;

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable ties the handlers to the panel's active
        // state, so a disabled panel does not react to rewards or currency changes.
        AdHelper.onRewardChips += onRewardForVideoWatched;
        Currency.OnPlayerCoinsUpdatedEvent += onCurrencyUpdated;
    }
    private void OnDisable()
    {
        AdHelper.onRewardChips -= onRewardForVideoWatched;

        Currency.OnPlayerCoinsUpdatedEvent -= onCurrencyUpdated;
    }
    void Start()
    {
        GameObject soundMgrGo = GameObject.Find("SoundMgr");
        if (soundMgrGo != null)
        {
            mSoundMgr = soundMgrGo.GetComponent<SoundManager>();
        }
    }
    bool isShowing = false;
    public void show()
    {
        isShowing = true;

        // Cached copy. The reward handler and onCurrencyUpdated overwrite the text with the new total.
        coins = PlayFabManager.instance.currency.totalCoins;
        mCoinsText.text = coins.ToString();

        level = PlayFabManager.instance.playerLevel;
        mXPText.text = "LEVEL " + level;
        updateRoomsBasedonPlayerLevel();

        // Looked up by object name on each show, so the ad button below reflects readiness at the
        // moment the panel opens.
        GameObject adHelper = GameObject.Find("AdHelper");

        if (adHelper != null)
            mAdHelper = adHelper.GetComponent<AdHelper>();

        // If the object was inactive, this triggers OnEnable, which subscribes the reward and
        // currency handlers before the slide starts.
        gameObject.SetActive(true);

        if (mAdHelper.mIsRewardAdReady)
        {
            enablevideoAdBtn();
        }
        else
        {
            disableVideoAdBtn();
        }
       

        LeanTween.value(dialogPanel, val => dialogPanel.GetComponent<RectTransform>().anchoredPosition = val, new Vector2(-2000, 0), Vector2.zero, 0.5f).setEase(LeanTweenType.linear).setOnStart(() => {
            

        });
    }
    public void hide()
    {
        isShowing = false;
        // Starts from the current position and raises the event only when the slide to x 2000
        // completes; the object itself stays active.
        LeanTween.value(dialogPanel, val => dialogPanel.GetComponent<RectTransform>().anchoredPosition = val, dialogPanel.GetComponent<RectTransform>().anchoredPosition, new Vector2(2000, 0), 0.5f).setEase(LeanTweenType.linear).setOnComplete(() => {
            if (onRoomTypeScreenHidden != null)
                onRoomTypeScreenHidden();
        });
    }

    void Update()
    {

    }
    /// <summary>
    /// Room 0 is never locked here. Room 1 unlocks above level 5, room 2 above 15 and room 3 above
    /// 25, matching the minimum levels 6, 16 and 26 in onRoomSelected; level 16 enables rooms 1 and
    /// 2 and disables room 3.
    /// </summary>
    void updateRoomsBasedonPlayerLevel()
    {
        if (level > 5)
        {
            mRooms[1].GetComponent<SpriteEnabler>().enable(true);
        }
        else
        {
            mRooms[1].GetComponent<SpriteEnabler>().enable(false);
        }
        if (level > 15)
        {
            mRooms[2].GetComponent<SpriteEnabler>().enable(true);
        }
        else
        {
            mRooms[2].GetComponent<SpriteEnabler>().enable(false);
        }

        if (level > 25)
        {
            mRooms[3].GetComponent<SpriteEnabler>().enable(true);
        }
        else
        {
            mRooms[3].GetComponent<SpriteEnabler>().enable(false);
        }
    }


    /// <summary>
    /// reqCoins is the room's value and is also cast to YAHTZEE_ROOMS, so it must equal an enum
    /// value.
    /// </summary>
    public void onRoomSelected(int reqCoins)
    {
        mSoundMgr.playSfx(0);

        int playerCoins = PlayFabManager.instance.currency.totalCoins;
        // The pot is a third of the room value, and the pot, not reqCoins, is compared with the
        // player's coins; reqCoins 1500 gives potValue 500 and the level range 6 to 15.
        int potValue = reqCoins / 3;


        int minLevel = 0;
        int maxLevel = 0;
        int level = PlayFabManager.instance.playerLevel;
        Debug.Log("player level.. " + level);
        // A pot outside the four cases leaves minLevel and maxLevel at 0, so only the coin check
        // applies and the message reads between 0 to 0.
        switch (potValue)
        {
            case 100:
                minLevel = 0;
                maxLevel = 5;
                break;
            case 500:
                minLevel = 6;
                maxLevel = 15;
                break;
            case 1000:
                minLevel = 16;
                maxLevel = 25;
                break;
            case 5000:
                minLevel = 26;
                maxLevel = 100;
                break;

        }

        string levelRange = string.Empty;
        // minLevel 26 marks the top room, whose maxLevel of 100 is not shown to the player.
        if (minLevel == 26)
            levelRange = "more than 25";
        else
            levelRange = "between " + minLevel + " to " + maxLevel;


        // maxLevel only feeds the message, so a player above a room's range can still enter; 600
        // coins at level 20 passes for the 500 pot.
        if (potValue <= playerCoins && level >= minLevel)
        {
            mSoundMgr.playSfx(0);

            if (onRoomTypeSelected != null)
                onRoomTypeSelected((Constants.YAHTZEE_ROOMS)reqCoins);

        }
        else
        {
            // Yes only raises onWatchVideoRequest, and No does nothing.
            if (mAdHelper.mIsRewardAdReady)
            {

                DialogBox.Show("Alert", "You need atleast <color=" + Constants.SPECIALWORD_COLOR + ">" + potValue + "</color> coins and level <color=" + Constants.SPECIALWORD_COLOR + ">" + levelRange + "</color> to enter the room." +
                    "\nEarn coins by watching a video ad.", "Yes", "No", (bool yes) =>
                    {
                        if (yes)
                        {
                            if (onWatchVideoRequest != null)
                                onWatchVideoRequest();
                        }
                    });


            }
            else
            {

                DialogBox.Show("Alert", "You need atleast <color=" + Constants.SPECIALWORD_COLOR + ">" + potValue + "</color> coins and level <color=" + Constants.SPECIALWORD_COLOR + ">" + levelRange + "</color> to enter the room.", "OK", (bool ok) =>
                {


                });
            }

        }


    }

    void onRewardForVideoWatched()
    {
        mSoundMgr.playSfx((int)SoundManager.SFX.COINS_ADDITION);
        // Updates the displayed total only, from the player's current total.
        coins = PlayFabManager.instance.currency.totalCoins;
        mCoinsText.text = coins.ToString();
    }
    void enablevideoAdBtn()
    {
        Image mBg = mVideoAdBtn.transform.Find("bg").GetComponent<Image>();
        Image mIcon = mVideoAdBtn.transform.Find("icon").GetComponent<Image>();
        Text mText = mVideoAdBtn.transform.Find("count").GetComponent<Text>();

        mBg.color = new Color(mBg.color.r, mBg.color.g, mBg.color.b, 1f);
        mIcon.color = new Color(mIcon.color.r, mIcon.color.g, mIcon.color.b, 1);
        mText.color = new Color(mText.color.r, mText.color.g, mText.color.b, 1);


        // Only alpha changes, so the tint is kept; restoring raycastTarget on the two images lets
        // the button receive taps again.
        mIcon.raycastTarget = true;
        mBg.raycastTarget = true;
    }
    void disableVideoAdBtn()
    {
        Image mBg = mVideoAdBtn.transform.Find("bg").GetComponent<Image>();
        Image mIcon = mVideoAdBtn.transform.Find("icon").GetComponent<Image>();
        Text mText = mVideoAdBtn.transform.Find("count").GetComponent<Text>();

        // Dimmed to 0.35 alpha and made non-raycast below, so taps pass through the button while
        // no ad is ready.
        mBg.color = new Color(mBg.color.r, mBg.color.g, mBg.color.b, .35f);
        mIcon.color = new Color(mIcon.color.r, mIcon.color.g, mIcon.color.b, .35f);
        mText.color = new Color(mText.color.r, mText.color.g, mText.color.b, .35f);


        mIcon.raycastTarget = false;
        mBg.raycastTarget = false;
    }



    void onCurrencyUpdated(int from,int to)
    {
        if (mCoinsText != null)
        {
            // Shows the event's new total directly, ignoring from and leaving the cached coins
            // field unchanged.
            mCoinsText.text = to.ToString();
        }
    }

}
