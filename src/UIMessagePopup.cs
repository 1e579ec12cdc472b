using UnityEngine;
using UnityEngine.UI;

public class UIMessagePopup : MonoBehaviour {

	public GameObject blackCover;
	public GameObject bgShort;
	public GameObject bgLong;

	public Text smallTxt;
	public Text bigTxt;

	/// <summary>
	/// Resolves the enum to fixed text. Values without a case show the fallback message.
	/// </summary>
	public void show(bool cover, bool background, UIMessagePopup.GameMessages mssg, bool bigtext, float time) {
		show(cover, background, this.GetMessage(mssg), bigtext, time);
	}

	public void show(bool cover, bool background, string mssg, bool bigtext, float time) {
		this.gameObject.SetActive(true);

		// convert fullscreen
		blackCover.SetActive(cover);

		// Only the chosen text's background follows the background flag. The other background is
		// always turned off.
		if(bigtext) {
			bigTxt.text = mssg;
			bigTxt.gameObject.SetActive(true);
			smallTxt.gameObject.SetActive(false);
			bgLong.SetActive(background);
			bgShort.SetActive(false);
		}else {
			smallTxt.text = mssg;
			smallTxt.gameObject.SetActive(true);
			bigTxt.gameObject.SetActive(false);
			bgShort.SetActive(background);
			bgLong.SetActive(false);
		}

		// Invoke finds hide by its name, so renaming that method stops the timed close. An earlier
		// message's close is cancelled, so it does not cut this one short.
		this.CancelInvoke("hide");
		this.Invoke("hide", time);
	}

	public void hide() {
		this.gameObject.SetActive(false);
	}

	private string GetMessage(UIMessagePopup.GameMessages mssg) {
		string msg;
		switch (mssg) {
		case UIMessagePopup.GameMessages.message1:
			msg = "Put here message 1";
			break;
		case UIMessagePopup.GameMessages.message2:
			msg = "Put here message 2";	
			break;
		default:
			msg = "Message is not created";	
			break;
		}
		return msg;
	}

	public enum GameMessages
	{
		message1,
		message2
	}

}
