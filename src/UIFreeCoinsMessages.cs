/*
 * Shows short localized notices about coin rewards and about failed shares or ads, each queued on
 * the shared message system for 2.5 seconds in the assigned popup. The texts live in static fields
 * that OnChangeLanguage refills from the language manager. Start subscribes to language changes
 * and then switches to the stored current language, so the fields are filled right away and again
 * on each later switch. OnDestroy unsubscribes only while the manager still exists.
 */
using UnityEngine;
using SmartLocalization;


public class UIFreeCoinsMessages : MonoBehaviour {

	/// <summary>
	/// Static, so every instance reads the text loaded by the most recent language change.
	/// </summary>
	public static string getCoinsStart;
	public static string getCoinsEnd;
	public static string getCoinsError;
	public static string getShareFacebookError;
	public static string getAdSkippedError;
	public static string getAdFailedError;
	public static string getAdUnavailable;

	public UIMessagePopup popup;

	void Start() {
		LanguageManager manager = LanguageManager.Instance;
		manager.OnChangeLanguage += OnChangeLanguage;
		// Subscribing before this call lets it fill the fields now instead of waiting for the next
		// language switch.
		manager.ChangeLanguage(GlobalState.Instance.CurrentLanguage);
	}

	void OnDestroy() {
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	public void ShowCoinsErrorMessage(string msg = "") {
		// An empty argument falls back to the localized generic coin error.
		if(msg.Equals(string.Empty))
			msg = getCoinsError;
		MessageSystem.Instance.AddMessage(msg, 2.5f, popup);
	}
	
	public void ShowFacebookShareErrorMessage() {
		MessageSystem.Instance.AddMessage(getShareFacebookError, 2.5f, popup);
	}

	public void ShowAdSkippedErrorMessage() {
		MessageSystem.Instance.AddMessage(getAdSkippedError, 2.5f, popup);
	}

	public void ShowAdFailedErrorMessage() {
		MessageSystem.Instance.AddMessage(getAdFailedError, 2.5f, popup);
	}

	public void ShowAdUnavailableErrorMessage() {
		MessageSystem.Instance.AddMessage(getAdUnavailable, 2.5f, popup);
	}

	public void ShowCoinsMessage(int coins) {
		// The spaces added in OnChangeLanguage frame the number: for 50 coins the result is the
		// start text, " 50 ", then the end text.
		string msg = getCoinsStart + coins.ToString() + getCoinsEnd;
		MessageSystem.Instance.AddMessage(msg, 2.5f, popup);
	}

	private void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		getCoinsStart = thisLanguageManager.GetTextValue("ptg.UIFreeCoinsMessages.getCoinsStart") + " ";
		getCoinsEnd = " " + thisLanguageManager.GetTextValue("ptg.UIFreeCoinsMessages.getCoinsEnd");
		getCoinsError = thisLanguageManager.GetTextValue("ptg.UIFreeCoinsMessages.getCoinsError");
		getShareFacebookError = thisLanguageManager.GetTextValue("ptg.UIFreeCoinsMessages.getShareFacebookError");
		getAdSkippedError = thisLanguageManager.GetTextValue("ptg.UIFreeCoinsMessages.getAdSkippedError");
		getAdFailedError = thisLanguageManager.GetTextValue("ptg.UIFreeCoinsMessages.getAdFailedError");
		getAdUnavailable = thisLanguageManager.GetTextValue("ptg.UIFreeCoinsMessages.getAdUnavailableError");
	}
}
