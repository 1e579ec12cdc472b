/*
 * Shows or hides the share and video buttons, and swaps the sprite on this object's own Image to
 * mark which of the three buttons is pressed; Release puts the idle sprite back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIThreeButtons : MonoBehaviour {

	[Header("Sprites")]
	public Sprite idle;
	public Sprite sharePressed;
	public Sprite videoPressed;
	public Sprite continuePressed;

	[Header("Button")]
	public Button shareButton;
	public Button videoButton;
	public Button continueButton;

	public void activeFacebookShare(bool active) {
		shareButton.gameObject.SetActive(active);
	}
	
	public void activeVideoMultiplier(bool active) {
		videoButton.gameObject.SetActive(active);
	}

	public void PressShare() {
		// Needs an Image on this same object, looked up again on each press.
		gameObject.GetComponent<Image>().sprite = sharePressed;
	}

	public void PressVideo() {
		gameObject.GetComponent<Image>().sprite = videoPressed;
	}

	public void PressContinue() {
		gameObject.GetComponent<Image>().sprite = continuePressed;
	}

	public void Release() {
		gameObject.GetComponent<Image>().sprite = idle;
	}

}
