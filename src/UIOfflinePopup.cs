/*
 * Popup with no behaviour of its own beyond UIPopup's open and close.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIOfflinePopup : UIPopup
{
	// Use this for initialization
	void Start()
	{
	    
	}

	// Update is called once per frame
	void Update()
	{
	    
	}
}
