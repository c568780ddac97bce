/*
 * Keeps a single WebClient alive across scenes and sends form POST requests, logging each response
 * or error from a coroutine.
 */
using UnityEngine;
using System.Collections;

public class WebClient : MonoBehaviour {

	public static WebClient myInstance;

	// events
	public static event System.Action<string> onGETresponse = delegate(string a) {};

	/// <summary>
	/// The first instance becomes myInstance and survives scene loads; any later copy destroys its
	/// own object.
	/// </summary>
	void Awake()
	{
		if(myInstance == null)
		{
			myInstance = this;
			GameObject.DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			GameObject.Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void POST(string url, WWWForm form)
	{
		System.Collections.Generic.Dictionary<string, string> headers = form.headers;
		// Dictionary.Add throws if the form's headers already contain one of these keys.
		headers.Add("Access-Control-Allow-Credentials", "true");
		headers.Add("Access-Control-Allow-Headers", "Accept, X-Access-Token,X-Application-Name, X-Request-Sent-Time");
		headers.Add("Access-Control-Allow-Methods", "GET, POST, OPTIONS");
		headers.Add("Access-Control-Allow-Origin", "*");
		WWW www = new WWW(url, form.data, headers);
		StartCoroutine(postData(www));
	}

	IEnumerator postData(WWW www)
	{
		// Yields until the request finishes; a null error means success.
		yield return www;
		if (www.error == null)
		{
			Debug.Log("WWW Ok!: " + www.text);
		}
		else
		{
			Debug.Log("WWW Error: " + www.error);
		} 
	}
}
