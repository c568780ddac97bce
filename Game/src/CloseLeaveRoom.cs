using UnityEngine;

public class CloseLeaveRoom : MonoBehaviour {

	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			this.gameObject.SetActive(false);
		}
	}

}
