/*
 * Gives pressed feedback by shrinking the object to 85% of its starting scale on mouse down and
 * restoring it on mouse up.
 */
using UnityEngine;

public class ButtonTap : MonoBehaviour
{
	float scaleX = 1f;
	float scaleY = 1f;
	float scaleZ = 1f;


	/// <summary>
	/// Stores the scale set in the scene so the release can restore it exactly. For example, a
	/// scale of 2 becomes 1.7 while pressed.
	/// </summary>
	void Start() {

		scaleX = gameObject.transform.localScale.x;
		scaleY = gameObject.transform.localScale.y;
		scaleZ = gameObject.transform.localScale.z;
	}

	void  Update()
	{
	}

	void OnMouseDown()
	{
			gameObject.transform.localScale  = new Vector3(scaleX - (scaleX * 0.15f), scaleY - (scaleY * 0.15f), scaleZ - (scaleZ * 0.15f));
	}

	void OnMouseUp()
	{
			gameObject.transform.localScale  = new Vector3(scaleX, scaleY, scaleZ);

	}


}
