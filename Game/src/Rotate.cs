using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;


public class Rotate : MonoBehaviour {

	Transform thisTransform;
	// Use this for initialization
	void Start ()
	{
		thisTransform = transform;
		TweenParms mParms = new TweenParms();
		mParms = mParms.Prop("rotation", new Vector3(36.07f,-720f,45f));
		
		// Loops(-1) repeats without end. Each 3-second linear cycle ends at these Euler angles,
		// where -720 on y is two full turns.
		HOTween.To(thisTransform, 3f, mParms.Loops(-1).Ease(EaseType.Linear));

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
