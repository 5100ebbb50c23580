using UnityEngine;

public class CameraRotationScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Rotation is forced every frame, so any other script that turns this object is overridden
		// to a fixed 90 degrees about Y.
		transform.rotation = Quaternion.Euler(Vector3.up * 90f);
	}
}
