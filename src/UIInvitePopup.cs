/*
 * Popup that asks for a friend's name or email. Its input is cleared every time it is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIInvitePopup : UIPopup {
	public delegate void OnAddFriendRequestDelegate(string nameOrEmail);
	public OnAddFriendRequestDelegate OnSendFriendRequest;
	
	public InputField inputField;
	
	void OnEnable() 
	{
		if( inputField != null) 
		{
			inputField.text = String.Empty;
		}
	}
	//	by pressing accept button this method is invoked
	public void OnAcceptButtonClicked() 
	{
		// The text is passed unchecked and may be empty. The popup closes even when no listener is
		// set.
		if( inputField != null && OnSendFriendRequest != null)
		{
			string nameOrEmail = inputField.text;
			OnSendFriendRequest(nameOrEmail);		
		}
		Close();
	}
	public void OnCancelButtonClicked() 
	{
		Close();
	}
}
