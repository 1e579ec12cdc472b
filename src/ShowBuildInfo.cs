using UnityEngine;

using UnityEngine.UI;

public class ShowBuildInfo : MonoBehaviour {

    public Text label;

	// Use this for initialization
	void Start () {
        // Application.version is the version set in Player Settings.
        label.text = "v " + Application.version;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
