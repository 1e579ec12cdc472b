/*
 * Base for form panels: subclasses implement OnBack and OnSubmit and use the protected checks,
 * which each read an InputField's text and return whether it passes, plus helpers that swap a
 * field's normal color between GlobalState's error and normal colors.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

public abstract class UIFormPanel : UIPanel
{
	// INSPECTOR VARIABLES
	[Header("Form buttons")]
	public Button submitButton;
	
	
	// INTERFACE
	public abstract void OnBack();
	public abstract void OnSubmit();
	
	
	// UTILITY METHODS.
	protected bool TextFieldIsValid (InputField field) {
		string text = field.text;
		return !String.IsNullOrEmpty(text);
	}

	protected bool UsernameTextFieldIsValid (InputField field) {
		string text = field.text;
		var regex = new Regex(@"^[a-zA-Z0-9]*$");
		// The pattern also matches an empty string, so the 3 to 20 length bounds do the rejecting;
		// "abc_1" fails on the underscore.
		return regex.Match(text).Success && text.Length >= 3 && text.Length <= 20;
	}

	protected bool EmailTextFieldIsValid (InputField field) {
		string text = field.text;
		var regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
		return regex.Match(text).Success;
	}
		
	protected bool PasswordTextFieldsAreValid (InputField field1, InputField field2 = null) {
		// Check first password
		string text = field1.text;
		// Length 6 to 100 inclusive; with no second field only the length is checked.
		if(text.Length < 6 || text.Length > 100) {
			return false;
		}
		// Check if it's equal to the second one
		if(field2 != null) {
			string repeatedText = field2.text;
			if(!text.Equals(repeatedText)) {
				return false;
			}
		}
		return true;
	}
	
	
	// COLORING
	public void SetNormalFieldColor (InputField field) {
		SetFieldColor(field, false);
	}
	
	protected void SetFieldColor (InputField field, bool error = false) {
		// ColorBlock is a struct, so the copy is edited and assigned back for the change to take
		// effect.
		ColorBlock colorBlock = field.colors;
		colorBlock.normalColor = error ? TFMonoBehaviourSingleton<GlobalState>.Instance.errorColor : TFMonoBehaviourSingleton<GlobalState>.Instance.normalColor;
		field.colors = colorBlock;
	}
	
	public void SetNormalFieldColor (Toggle field) {
		SetFieldColor(field, false);
	}
	
	protected void SetFieldColor (Toggle field, bool error = false) {
		ColorBlock colorBlock = field.colors;
		colorBlock.normalColor = error ? TFMonoBehaviourSingleton<GlobalState>.Instance.errorColor : TFMonoBehaviourSingleton<GlobalState>.Instance.normalColor;
		field.colors = colorBlock;
	}
}
