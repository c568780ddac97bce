/*
 * A modal panel with three button layouts (OK only; yes/no with a plain, editable or image body;
 * yes/no/home) and a separate loading screen. Each Show first resets everything through
 * HideDialog, fills in the texts, then slides the panel from x=-2000 to 0. The buttons are
 * switched on only when that tween starts. A button press slides the panel out to x=2000, and only
 * after that animation ends does it reset the panel and call the stored callback. The
 * showingDialog and showingLoading flags record what is open, and DialogBox reads them through the
 * two properties.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class Dialog : MonoBehaviour 
{
	public delegate void Callback(bool response);
	public Callback callback;

	/// <summary>
	/// Used only by the home button. It is separate from callback, so a three-button dialog can
	/// report the home choice through its own delegate.
	/// </summary>
	public delegate void CallbackEx(bool response);
	public CallbackEx callbackEx;


	public TextMeshProUGUI title;
	public TextMeshProUGUI body;

	public Button okButton;
	public Button yesButton;
	public Button noButton;
	public Button homeButton;

	public TextMeshProUGUI okButtonText;
	public TextMeshProUGUI yesButtonText;
	public TextMeshProUGUI noButtonText;
	public TextMeshProUGUI homeButtonText;

	public GameObject loadingScreen;
	public TextMeshProUGUI loadingText;

	public GameObject dialogPanel;
	public GameObject editableBody;
	public GameObject imageBody;
	public float dialogAnimationDuration = 1f;

	DialogType dialogType;

	bool showingDialog = false;
	bool showingLoading = false;

	/// <summary>
	/// Time in seconds for every dialog slide. The loading screen uses its own 0.2 second time
	/// instead.
	/// </summary>
	const float TWEENSPEED = 0.5f;

	public bool showingDialogScreen
	{
		get {
			return showingDialog;
		}
	}

	public bool showingLoadingScreen
	{
		get {
			return showingLoading;
		}
	}

	public InputField mEditField;


	void OnEnable()
	{
	}
	// Use this for initialization
	void Awake () 
	{
		Debug.Log ("Dialog Awake Called");
		okButton.onClick.AddListener (this.OnButtonYes);
		yesButton.onClick.AddListener (this.OnButtonYes);
		noButton.onClick.AddListener (this.OnButtonNo);
		homeButton.onClick.AddListener (this.OnButtonHome);
		Debug.Log ("OnClick Listeners Added");
	}

	private SoundManager mSoundMgr;
	void Start()
	{
		GameObject obj = GameObject.Find("SoundMgr");
		
		if (obj != null) {
			mSoundMgr = obj.GetComponent<SoundManager>();
		}
	}

	private LeanTweenType IN_EASE_TYPE = LeanTweenType.linear;
	private LeanTweenType OUT_EASE_TYPE = LeanTweenType.linear;
	/// <summary>
	/// Animates from wherever the panel is now, so a press during the slide-in still ends at
	/// x=2000. The callback waits until the 0.5 second tween finishes.
	/// </summary>
	void OnButtonYes()
	{
		if (mSoundMgr != null) {
			mSoundMgr.playSfx (0);
		}

		LeanTween.value(dialogPanel , (Vector2 val) => {
			dialogPanel.GetComponent<RectTransform>().anchoredPosition = val;
		},dialogPanel.GetComponent<RectTransform>().anchoredPosition,new Vector2(2000f,0f),TWEENSPEED).setEase(OUT_EASE_TYPE).setOnComplete(()=>{
			ButtonCallback (true);
		});

		return;
	}
	
	void OnButtonNo()
	{
		Debug.Log ("No Button called");

		if (mSoundMgr != null) {
			mSoundMgr.playSfx (0);
		}
	
		LeanTween.value(dialogPanel , (Vector2 val) => {
			dialogPanel.GetComponent<RectTransform>().anchoredPosition = val;
		},dialogPanel.GetComponent<RectTransform>().anchoredPosition,new Vector2(2000f,0f),TWEENSPEED).setEase(OUT_EASE_TYPE).setOnComplete(()=>{
			ButtonCallback(false);
		});
		return;
	}

	/// <summary>
	/// Reports false through callbackEx rather than callback. If callbackEx was never set, nothing
	/// is called.
	/// </summary>
	void OnButtonHome()
	{

		if (mSoundMgr != null) {
			mSoundMgr.playSfx (0);
		}
		LeanTween.value(dialogPanel , (Vector2 val) => {
			dialogPanel.GetComponent<RectTransform>().anchoredPosition = val;
		},dialogPanel.GetComponent<RectTransform>().anchoredPosition,new Vector2(2000f,0f),TWEENSPEED).setEase(OUT_EASE_TYPE).setOnComplete(()=>{
			ButtonCallbackEx (false);
		});
		return;
	}

	/// <summary>
	/// The panel is reset before the callback runs. Because of this order, a callback that opens
	/// another dialog keeps it open.
	/// </summary>
	void ButtonCallback(bool yes)
	{
		HideDialog ();
		
		if (callback != null) {
			callback.Invoke(yes);
		}
	}

	void ButtonCallbackEx(bool yes)
	{
		HideDialog ();
		
		if (callbackEx != null) {
			callbackEx.Invoke(yes);
		}
	}

	/// <summary>
	/// Hides everything at once, with no animation. It leaves the plain text body active as the
	/// default for the next Show. It does not clear callback or callbackEx.
	/// </summary>
	public void HideDialog()
	{
		showingDialog = false;
		showingLoading = false;

			dialogPanel.SetActive (false);
			okButton.gameObject.SetActive (false);
			yesButton.gameObject.SetActive (false);
			noButton.gameObject.SetActive (false);
			homeButton.gameObject.SetActive (false);

			loadingScreen.SetActive (false);
			editableBody.SetActive (false);
			imageBody.SetActive (false);
			body.gameObject.SetActive (true);
	}

	/// <summary>
	/// Does the same reset as HideDialog, but only after the slide-out finishes, and it calls no
	/// callback. The flags stay true until the tween completes.
	/// </summary>
	public void HideDialogEx()
	{
		
		LeanTween.value(dialogPanel , (Vector2 val) => {
		dialogPanel.GetComponent<RectTransform>().anchoredPosition = val;
		},dialogPanel.GetComponent<RectTransform>().anchoredPosition,new Vector2(2000f,0f),TWEENSPEED).setEase(OUT_EASE_TYPE).setOnComplete(()=>{
			showingDialog = false;
			showingLoading = false;

			dialogPanel.SetActive (false);
			okButton.gameObject.SetActive (false);
			yesButton.gameObject.SetActive (false);
			noButton.gameObject.SetActive (false);
			homeButton.gameObject.SetActive (false);

			loadingScreen.SetActive (false);
			editableBody.SetActive (false);
			imageBody.SetActive (false);
			body.gameObject.SetActive (true);
		});
	}

	void ShowDialog()
	{
		showingDialog = true;
	}

	/// <summary>
	/// Puts the panel off-screen before resetting it. With autoClose the OK button is never
	/// switched on, so the dialog cannot be dismissed by the user and closes only when something
	/// else hides it.
	/// </summary>
	public void Show(string titleText, string bodyText, string okText,bool isImageField = false, Sprite img = null,bool autoClose = false)
	{
		dialogPanel.transform.localPosition = new Vector3 (2000f, 0, 0);
		HideDialog ();
		ShowDialog();

		title.text = titleText.ToUpper();
		editableBody.SetActive (false);

		if (isImageField) 
		{
			body.gameObject.SetActive (false);
			// Expects children named TITLE and Image under imageBody. If either is missing, Find
			// returns null and GetComponent throws.
			TextMeshProUGUI tvBody = imageBody.transform.Find("TITLE").GetComponent<TextMeshProUGUI>();

			Image imgBody = imageBody.transform.Find("Image").GetComponent<Image>();

			tvBody.text = bodyText;
			imgBody.sprite = img;
			imageBody.SetActive (true);

		} else 
		{
			body.gameObject.SetActive (true);
			body.text = bodyText;
		}

		okButtonText.text = okText;

		LeanTween.value(dialogPanel , (Vector2 val) => {
			dialogPanel.GetComponent<RectTransform>().anchoredPosition = val;
		},new Vector2(-2000f,0f),Vector2.zero,TWEENSPEED).setEase(IN_EASE_TYPE).setOnStart(()=>{
		
			dialogPanel.SetActive(true);

			if(!autoClose)
				okButton.gameObject.SetActive(true);
			
		});
	}

	public void Show(string titleText, string bodyText, string yesText, string noText,bool isEditableDlg = false,bool isImageBody = false,Sprite img = null)
	{
		HideDialog ();
		
		ShowDialog();
		title.text = titleText.ToUpper();

		// An editable body takes priority: if both isEditableDlg and isImageBody are true, only
		// the input body is shown.
		if (isEditableDlg) {
			body.gameObject.SetActive (false);

			TextMeshProUGUI tvBody = editableBody.transform.Find("TITLE").GetComponent<TextMeshProUGUI>();

			tvBody.text = bodyText;
			editableBody.SetActive (true);

		} 
		else if(isImageBody) 
		{
			body.gameObject.SetActive (false);
			TextMeshProUGUI tvBody = imageBody.transform.Find("TITLE").GetComponent<TextMeshProUGUI>();
			
			Image imgBody = imageBody.transform.Find("Image").GetComponent<Image>();
			
			tvBody.text = bodyText;
			imgBody.sprite = img;
			imageBody.SetActive (true);

		}
		else {
						Debug.Log ("here.....");
						editableBody.SetActive (false);
						body.gameObject.SetActive (true);
						body.text = bodyText;
				}

		yesButtonText.text = yesText;
		noButtonText.text = noText;

		LeanTween.value(dialogPanel , (Vector2 val) => {
			dialogPanel.GetComponent<RectTransform>().anchoredPosition = val;
		},new Vector2(-2000f,0f),Vector2.zero,TWEENSPEED).setEase(IN_EASE_TYPE).setOnStart(()=>{
			dialogPanel.SetActive(true);
			yesButton.gameObject.SetActive(true);
			noButton.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// Always shows a plain text body. cancelText labels the home button, whose press goes to
	/// callbackEx.
	/// </summary>
	public void Show(string titleText, string bodyText, string yesText, string noText,string cancelText)
	{
		HideDialog ();
		
		ShowDialog();
		title.text = titleText.ToUpper();
		
		
			Debug.Log ("here.....");
			editableBody.SetActive (false);
		    body.gameObject.SetActive (true);
			body.text = bodyText;
		
		
		yesButtonText.text = yesText;
		noButtonText.text = noText;
		homeButtonText.text = cancelText;

		LeanTween.value(dialogPanel , (Vector2 val) => {
			dialogPanel.GetComponent<RectTransform>().anchoredPosition = val;
		},new Vector2(-2000f,0f),Vector2.zero,TWEENSPEED).setEase(IN_EASE_TYPE).setOnStart(()=>{
			dialogPanel.SetActive(true);
			yesButton.gameObject.SetActive(true);
			noButton.gameObject.SetActive(true);
			homeButton.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// Sets both showingDialog and showingLoading, but it activates only the loading screen. The
	/// dialog panel stays hidden from the earlier HideDialog.
	/// </summary>
	public void ShowLoading(string status)
	{
		HideDialog ();
		
		ShowDialog();

		showingLoading = true;
		loadingScreen.SetActive (true);
		loadingText.text = status;
		LeanTween.value(loadingScreen , (Vector2 val) => {
			loadingScreen.GetComponent<RectTransform>().anchoredPosition = val;
		},new Vector2(-2000f,0f),Vector2.zero,0.2f).setEase(IN_EASE_TYPE);
	}

	/// <summary>
	/// Clears both flags at once, so DialogBox sees the screen as gone while it is still sliding
	/// out. The object is deactivated only when the 0.2 second tween ends.
	/// </summary>
	public void HideLoading()
	{
		showingLoading = false;
		showingDialog = false;
		LeanTween.value(loadingScreen , (Vector2 val) => {
			loadingScreen.GetComponent<RectTransform>().anchoredPosition = val;
		},Vector2.zero,new Vector2(2000f,0f),0.2f).setEase(OUT_EASE_TYPE).setOnComplete(()=>{
			loadingScreen.SetActive (false);
			showingLoading = false;
		});
	}

	public void UpdateLoadingScreenText(string status)
	{
		loadingText.text = status;
	}

	/// <summary>
	/// Reads a child called InputField under editableBody. The result means something only after an
	/// editable Show.
	/// </summary>
	public string getEditfieldValue()
	{
		InputField input = editableBody.transform.Find ("InputField").GetComponent<InputField> ();
		return input.text;
	}

	/// <summary>
	/// Treats submitting the input as pressing yes: the same sound, slide-out and callback(true).
	/// </summary>
	public void onInpitSubmit()
	{
		OnButtonYes ();
	}
}
