/*
 * A static front for one Dialog instance. Awake stores the latest DialogBox in mInst. On first
 * use, messageBox makes the Dialog from the prefab as a child of this object. Every static method
 * does nothing, or returns false or null, when there is no instance or no Dialog. The Show
 * overloads store the callbacks on the Dialog before showing it.
 */
using UnityEngine;

public class DialogBox : MonoBehaviour {

	public GameObject prefab;
	GameObject mChild;
	Dialog mBox;
	static DialogBox mInst;

	public static bool showingDialog
	{
		get {
				if (mInst != null) 
				{
					Dialog box = mInst.messageBox;

					if (box != null) 
					{
						return box.showingDialogScreen;
					}
				}

				return false;
		}
	}

	public static bool showingLoadingScreen
	{
		get {
			if (mInst != null) 
			{
				Dialog box = mInst.messageBox;
				
				if (box != null) 
				{
					return box.showingLoadingScreen;
				}
			}
			
			return false;
		}
	}

	/// <summary>
	/// Creates the Dialog only on first access. If the prefab has no Dialog component, the copy is
	/// destroyed and prefab is cleared, so later accesses return null without trying again.
	/// </summary>
	Dialog messageBox
	{ 
		get
		{
			if(mBox == null && prefab != null){
				mChild = Instantiate(prefab);
				mChild.transform.SetParent(transform);
				mBox = mChild.GetComponent<Dialog>();

				if(mBox == null){
					Debug.LogError("No message box found",this);
					Destroy(mChild);
					prefab = null;
				}
			}
			return mBox;
		}
	}

	// Use this for initialization
	void Awake () {
	
		mInst = this;
	}


	/// <summary>
	/// Closes at once with no sound and no slide, then reports false through callback. It does
	/// nothing when no dialog is showing.
	/// </summary>
	public static void CloseDialog()
	{
		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;
			
			if (box != null && box.showingDialogScreen) 
			{
				Debug.Log("Closing the dialog from escape");
				box.HideDialog();
				
				if (box.callback != null) {
					box.callback(false);
				}
			}
		}
	}

	public static void Show(string title, string body, string ok, Dialog.Callback callback,bool isImageField = false,Sprite imgsprite = null, bool showNativeAd = false,bool autoClose = false,float closeDelay = 2f)
	{


		// The hide is scheduled by method name before the dialog is built, and it runs after
		// closeDelay seconds, 2 by default.
		if (autoClose && mInst != null) 
		{
			mInst.Invoke("HideDialogIfAutoCloseEnabled", closeDelay);
		}

		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;
			
			if (box != null) 
			{
				box.HideDialog ();
				box.callback = callback;
				box.Show(title, body, ok,isImageField,imgsprite,autoClose);
			}
		}
	}

	void HideDialogIfAutoCloseEnabled()
	{
		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;
			if (box != null)
				box.HideDialog ();
		}
	}

	public static void ShowBackToHomeButton()
	{
		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;
			
			if (box != null) 
			{
				box.homeButton.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// A title of Quit leaves isShareDialog unchanged, Share sets it to true, and any other title
	/// clears it. Any loading screen is hidden first.
	/// </summary>
	public static void Show(string title, string body, string yes, string no, Dialog.Callback callback,bool isEditable = false,bool isImageField = false,Sprite imgsprite = null, bool showNativeAd = false)
	{
		if (title != "Quit") 
		{
			Constants.isShareDialog = false;
		}

		if(showingLoadingScreen)
		{
			HideLoadingScreen();
		}

		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;
			
			if (box != null) 
			{
				if(title == "Share")
				{
					Constants.isShareDialog = true;
				}

				box.callback = callback;
				box.Show(title, body, yes, no,isEditable,isImageField,imgsprite);
			}
		}
	}

	public static void Show(string title, string body, string yes, string no, Dialog.Callback callback,string cancel , Dialog.CallbackEx callbackEx, bool showNativeAd = false)
	{
		Debug.Log ("fsdflkhsfksjf");
		if(showingLoadingScreen)
		{
			HideLoadingScreen();
		}
	
		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;
			
			if (box != null) 
			{
				box.callback = callback;

				// A null callbackEx keeps whatever home callback was stored before instead of
				// clearing it.
				if(callbackEx != null)
				{
					box.callbackEx = callbackEx;
				}
				
				box.Show(title, body, yes, no,cancel);
			}
		}
	}

	public static void ShowLoadingScreen(string status,bool showNativeAd = false)
	{
		Debug.Log ("ShowLoadingScreen " + status);
		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;

			// If the loading screen is already up, only its text changes, with no new slide-in.
			// That flag can only be true when box exists.
			if(showingLoadingScreen)
			{
				box.UpdateLoadingScreenText(status);
				return;
			}
			
			
			if (box != null) 
			{
				box.HideDialog ();
				box.ShowLoading (status);
			}
		}
	}

	public static void HideLoadingScreen()
	{
		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;

			if (box != null) 
			{
				box.HideLoading ();
			}
		}
	}

	public static void HideDialog()
	{
		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;
			
			if (box != null) 
			{
				// After the instant hide, this fires the no button's listeners. OnButtonNo then
				// plays its sound, runs the slide-out and calls callback(false) about 0.5 seconds
				// later.
				box.HideDialog ();

				box.noButton.onClick.Invoke();
			
			}
		}
	}

	public static void HideDialogEx()
	{
		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;
			
			if (box != null) 
			{
				box.HideDialogEx ();
				
			}
		}
	}

	public static void UpdateLoaderText(string status)
	{
		if (mInst != null) 
		{
			Dialog box = mInst.messageBox;
			
			if (box != null) 
			{
				box.UpdateLoadingScreenText (status);
			}
		}
	}

	/// <summary>
	/// Returns null when there is no instance or no Dialog. Otherwise it returns the InputField
	/// text.
	/// </summary>
	public static string getEditFieldValue()
	{
		if (mInst == null)
			return null;
		Dialog box = mInst.messageBox;
		
		if (box != null) 
		{
			return box.getEditfieldValue ();
		}

		return null;
	}

	public static void showSparks()
	{
		if (mInst == null)
			return;
		// Reading messageBox here can still create the Dialog from the prefab on first use.
		Dialog box = mInst.messageBox;
	}



}
