/*
 * Shows or hides a hint object, writing the given text into the Text on its child named val before
 * activating it.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;



public class ScoreHint : MonoBehaviour
{
    public Constants.YAHTZEE_PROBS YAHTZEE_TYPE;

    // Use this for initialization
    void Start ()
    {


    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void show(string text)
    {
        base.gameObject.transform.Find("val").GetComponent<Text>().text = text;

        base.gameObject.SetActive(true);
    }
    public void hide()
    {
        base.gameObject.SetActive(false);
    }

}
