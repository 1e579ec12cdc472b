/*
 * Shows the localized string for localizedKey in the sibling Text and refreshes it on each
 * language change. On destroy, the handler is removed only if the manager still has an instance.
 */
using UnityEngine;

using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour
	{
		Text textObject;
		public string localizedKey = "INSERT_KEY_HERE";

		void Start()
		{
			textObject = GetComponent<Text>();

			LanguageManager languageManager = LanguageManager.Instance;
			languageManager.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage(languageManager);
		}
		
		void OnDestroy()
		{
			if(LanguageManager.HasInstance)
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}

		void OnChangeLanguage(LanguageManager languageManager)
		{
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
	}
}
