using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

/// <summary>
/// Sets its Text from the key "ptg.animtutorial." followed by this object's name, so renaming the
/// object changes the text it looks up.
/// </summary>
public class TutoTextTranslator : MonoBehaviour {

	// Use this for initialization
	void Start () {
		//Subscribe to the change language event
		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnChangeLanguage;
		// Changing the language here makes the subscribed handler run and fill in the text
		// straight away.
		languageManager.ChangeLanguage (GlobalState.Instance.CurrentLanguage);
	}

	void OnDestroy () {
		// Unsubscribed, so a language change after the scene unloads finds no destroyed text.
		if(LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		Text text = GetComponent<Text> ();
		string gameObjectName = gameObject.name;
		TFUtils.TFLog ("ptg.animtutorial." + gameObjectName);
		text.text = thisLanguageManager.GetTextValue("ptg.animtutorial."+gameObjectName);
	}
}
