/*
 * Base popup that shows or hides its popup object. The size value is only stored here.
 */
using UnityEngine;

public class UIPopup : MonoBehaviour 
{
	public enum POP_UP_SIZES
	{
		Small,
		Big
	}
	public GameObject popup;
	public POP_UP_SIZES size;

	public void Open()
	{
		popup.SetActive( true );
	}
	public void Close()
	{
		popup.SetActive( false );
	}
}
