/*
 * Shows the result of an account-recovery attempt, or any caller-supplied text, on the shared
 * MessageSystem through this component's popup. The two localized texts are static and are
 * refilled by OnChangeLanguage, which Start subscribes before setting the current language.
 */
using SmartLocalization;
using UnityEngine;

public class UILoginMessages : MonoBehaviour
{
	public UIMessagePopup popup;

	public static string messageRecoverySuccess;
	public static string messageRecoveryFail;

	/// <summary>
	/// Subscribing first lets any language-change event raised by ChangeLanguage fill the static
	/// texts straight away.
	/// </summary>
	void Start(){
		LanguageManager thisLanguageManager = LanguageManager.Instance;
		thisLanguageManager.OnChangeLanguage += OnChangeLanguage;
		thisLanguageManager.ChangeLanguage(GlobalState.Instance.CurrentLanguage);
	}

	public void ShowRecoverySuccessMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(messageRecoverySuccess, 3.5f, popup);
	}

	public void ShowRecoveryFailMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(messageRecoveryFail, 3.5f, popup);
	}

	/// <summary>
	/// Shows the text exactly as passed, with no localization.
	/// </summary>
	public void ShowCustomMessage(string msg){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(msg, 2.5f, popup);
	}

	void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		messageRecoverySuccess = thisLanguageManager.GetTextValue("ptg.UILoginMessages.messageRecoverySucces");
		messageRecoveryFail = thisLanguageManager.GetTextValue("ptg.UILoginMessages.messageRecoveryFail");
	}
}
