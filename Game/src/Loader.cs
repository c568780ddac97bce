using UnityEngine;

/// <summary>
/// This class handles the functionalities of the Loader used over various scenes
/// </summary>
public class Loader : MonoBehaviour {
	
	private Transform thisTransform;
	public float zVar = -90f;
	// Use this for initialization
	void Start () 
	{
		thisTransform = this.gameObject.transform;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		Quaternion rotation = Quaternion.Euler ( new Vector3( 0, 0, zVar) * Time.deltaTime);
		thisTransform.localRotation = thisTransform.localRotation * rotation;

	}
}
