// Replacement for the SmartLocalization library: serves the texts of the language files in Resources/Localization.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	/// <summary>
	/// One language at a time, read from Resources/Localization/&lt;code&gt;.json: a JSON object of
	/// key -> text. English is loaded when the manager is first asked for.
	/// </summary>
	public class LanguageManager
	{
		const string DefaultLanguage = "en";

		const string Folder = "Localization/";

		static LanguageManager instance;

		Dictionary<string, string> texts = new Dictionary<string, string>();

		/// <summary>Raised by every successful ChangeLanguage, also when the language stays the same.</summary>
		public event ChangeLanguageEventHandler OnChangeLanguage;

		LanguageManager()
		{
			Load(DefaultLanguage);
		}

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
					instance = new LanguageManager();
				return instance;
			}
		}

		public static bool HasInstance { get { return instance != null; } }

		/// <summary>
		/// Loads that language and tells every subscriber. An unknown code is logged and changes
		/// nothing.
		/// </summary>
		public void ChangeLanguage(string languageCode)
		{
			if (!Load(languageCode))
				return;
			ChangeLanguageEventHandler handlers = OnChangeLanguage;
			if (handlers != null)
				handlers(this);
		}

		/// <summary>The text of that key in the current language; null for a key the file lacks.</summary>
		public string GetTextValue(string key)
		{
			string text;
			return key != null && texts.TryGetValue(key, out text) ? text : null;
		}

		bool Load(string languageCode)
		{
			string json = ReadLanguageFile(languageCode);
			if (json == null)
			{
				Debug.LogError("SmartLocalization: no language file for '" + languageCode + "'");
				return false;
			}
			texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(json.TrimStart('\uFEFF'));
			return true;
		}

		static string ReadLanguageFile(string languageCode)
		{
			if (string.IsNullOrEmpty(languageCode))
				return null;
			TextAsset asset = Resources.Load<TextAsset>(Folder + languageCode);
			return asset != null ? asset.text : null;
		}
	}
}
