using UnityEngine;


/// <summary>
/// Switches the attached camera off as the object wakes.
/// </summary>
public class CameraDisabler : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		GetComponent<Camera>().enabled = false;
	}
	
}
