/*
 * Confirmation popup for removing a friend. Open stores the friend id, attaches the callback,
 * builds the prompt from localized text and shows the popup. Accept passes the stored id to the
 * callback and then closes. OnDisable drops all callbacks and the language subscription, so every
 * Open must supply its callback again.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIConfirmRemovePopup : UIPopup
{
	public delegate void OnRemoveConfirmedDelegate( string friendID );
	public OnRemoveConfirmedDelegate OnRemoveConfirmed;

	
	public Text label;	
	private string friendID;
	
	private string sureStart;
	private string sureEnd;

	private void OnDisable() 
	{
		OnRemoveConfirmed = null;
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	public void Open( string friendID, string friendName, OnRemoveConfirmedDelegate onRemoveConfirmedDelegate )
	{
		//Langue managment
		LanguageManager languageManager = LanguageManager.Instance;
		// The handler is attached before ChangeLanguage. The message built below reads sureStart
		// and sureEnd, which only that handler sets.
		languageManager.OnChangeLanguage += OnChangeLanguage;
		languageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);
		
		this.friendID = friendID;		
		// Callbacks are added with +=, so a second Open before the popup is disabled would invoke
		// both.
		OnRemoveConfirmed += onRemoveConfirmedDelegate;
		
		if( label != null ) 
		{
			label.text = GetRemoveMessage(friendName);
		}
		Open ();
	}

	public void OnAcceptButtonClicked()
	{
		if( OnRemoveConfirmed != null )
		{
			OnRemoveConfirmed(friendID);
		}
		Close();
	}

	public void OnCancelButtonClicked()
	{
		Close();
	}
	
	private string GetRemoveMessage(string friendName) 
	{
		// The name is wrapped in single quotes between the two localized halves: sureStart 'name'
		// sureEnd.
		return sureStart + " '" + friendName + "' " + sureEnd;
	}
	#region Languages
	private void OnChangeLanguage (SmartLocalization.LanguageManager thisLanguageManager)
	{
		sureStart = thisLanguageManager.GetTextValue("ptg.UIConfirmRemovePopup.sureStart");
		sureEnd = thisLanguageManager.GetTextValue("ptg.UIConfirmRemovePopup.sureEnd");
	}
	#endregion
}
