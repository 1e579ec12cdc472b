using UnityEngine;

public class Rotate : MonoBehaviour {

	Vector3 angle;

	// Use this for initialization
	void Start () {
		angle = transform.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		// 100 degrees per second about Y, independent of frame rate. The angle is kept locally
		// rather than read back from eulerAngles.
		angle.y += Time.deltaTime * 100;
		transform.eulerAngles = angle;
	}
}
