using UnityEngine;

/// <summary>
/// Settings popup with no behaviour of its own beyond UIPopup.
/// </summary>
public class UIConfigPopup : UIPopup
{
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
