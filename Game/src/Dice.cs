using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dice : MonoBehaviour {
	// Event {Fires when dice animation is stopped}.
	public static event Action<GameObject> onDiceRollComplete = delegate {}; 
	// Event {Fires when dice is locked by player}.
		// ...{bool} false specifies "unlock", true specifies "lock"...
	public static event Action<GameObject, bool> onDiceLocked = delegate {}; 

	// Local.
	// ...Resources...
	private string[] mSprites = new string[]{"Dice_1", "Dice_2", "Dice_3", "Dice_4", "Dice_5", "Dice_6"};
	
	// ..Cache...
	private SpriteRenderer mSpriteRenderer;
	private Animator mAnimator;
	private GameObject mSelection;
	private BoxCollider mCollider;
	// ...Dictionary relating {sprite-index:dice-val}...
	private Dictionary<string, int> SPRITE_TO_VAL_MAP = new Dictionary<string, int>() {{"Dice_1", 1}, {"Dice_2", 2}, {"Dice_3", 3}, {"Dice_4", 4}, {"Dice_5", 5}, {"Dice_6", 6}};
	
	// ...Sound...
	SoundManager mSoundMgr;
	AudioSource mAudioSrc;

	// ...Face index shown when the roll animation stops...
	private int mFaceIndex;
	
	// ...State variable...
	private bool isAnimating = false;
	private bool isForceStop = false; // specifies if the dice animation has been forcefully stopped
	public bool mCanSelect = false; // specifies if the dice can be locked
	public bool mSelected = false; // specifies if the dice is selected
	public int mFaceValue = -1; // specifies the last rolled value of the dice

	void Start () {
		mSpriteRenderer = GetComponent<SpriteRenderer>();
		mAnimator = GetComponent<Animator>();
		mSelection = gameObject.transform.parent.Find("selection").gameObject;
		mCollider = gameObject.GetComponent<BoxCollider>();
		mAudioSrc = GetComponent<AudioSource>();
	}

	void OnMouseUp() {
		if(mCanSelect){
			setSelected(!mSelected);			
		}
	}

	void Update () {
	}

	// Starts animation when dice is rolled.
	public void startAnimation(int faceIndex) {
		if(mSelected == false){
			isAnimating = true;
			isForceStop = false;

			mFaceIndex = faceIndex;
			playDiceRollSound();

			mAnimator.enabled = true;

			float[] times = new float[5]{0.5f, 0.3f, 0.7f, 0.8f, 0.65f};
			Invoke("stopAnimation", times[UnityEngine.Random.Range(0, times.Length)]);
		}
	}

	// Stops animation by the end of (rand-sec)-time. After then, it displays the last-rolled-val.
	private void stopAnimation() {
		mAnimator.enabled = false;
		isAnimating = false;

		Sprite img = Resources.Load<Sprite>("Dice/" + mSprites[mFaceIndex]);
		mSpriteRenderer.sprite = img;
		mFaceValue = SPRITE_TO_VAL_MAP[mSprites[mFaceIndex]];

		if(onDiceRollComplete != null && isForceStop == false){ onDiceRollComplete(gameObject); } 
		stopDiceRollSound();
	}

	public void forceStopDiceRoll() {
		isForceStop = true;
		mAnimator.enabled = false;
	}

	// Rotationally-randomizes the dice sprite display.
	private void setRandomRotation() {
		float[] diceRotations = new float[8]{5.95f, 10.89f, 333.5f, 320.0f, 18.2f, 289.6f, 240.4f, 45.2f};

		float randomRot = diceRotations[UnityEngine.Random.Range(0, diceRotations.Length)];

		transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, randomRot));
		mSelection.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, randomRot));
	}

	// Free-s the dice from currently locked-state.
	public void deSelect() {
		mSelection.SetActive(false);
		mSelected = false;
		mFaceValue = -1;
	}
	
	// Physically as well as visually sets the dice to "lock"ed state.
	public void setSelected(bool val) {
		mSelected = val;
		mSelection.SetActive(val);
		// ...Run onDiceLocked event...
		if(onDiceLocked != null){ onDiceLocked(gameObject, val); }
	}

	// Enables the dice animation for a given time, then stops it again.
	public IEnumerator forceAnimate(int endValue) {
		if(mSelected == false){
			playDiceRollSound();
			mAnimator.enabled = true;
			float[] times = new float[5]{0.5f, 0.3f, 0.7f, 0.8f, 0.65f};
			float val = times[UnityEngine.Random.Range(0, times.Length)];
			yield return new WaitForSeconds(val);
			mAnimator.enabled = false;
			Sprite sprite = Resources.Load<Sprite>("Dice/" + mSprites[endValue-1]);
			mSpriteRenderer.sprite = sprite;
			mFaceValue = SPRITE_TO_VAL_MAP[mSprites[endValue-1]];
			stopDiceRollSound();
		}
	}
	
	// ...Dice roll sound FX...
	private void playDiceRollSound() {
		if (PreferenceManager.isSoundEnabled) {
			mAudioSrc.Play();
		}	
	}
	
	private void stopDiceRollSound() {
		mAudioSrc.Stop();
	}

	// Physically as well as visually forces the dice to "lock"ed-state.
	// ..."method is relatively-private and should be used only for forceful-access"...
	public void forceLock() {
		mSelected = true;
		mSelection.SetActive(true);
	}

	// Physically as well as visually forces the dice to "free"d-state.
	// ..."method is relatively-private and should be used only for forceful-access"...
	public void forceRelease() {
		mSelected = false;
		mSelection.SetActive(false);
	}
}
