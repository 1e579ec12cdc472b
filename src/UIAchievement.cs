/*
 * Renders one achievement entry and reports clicks on it. Init must run first: it stores the
 * achievement, tints the entry by whether the logged-in user owns that achievement type, fills in
 * the localized name and loads the icon. The name, the icon and the description all use the type's
 * enum name as their key. GetDescription builds a longer text from the same keys. OnSelect hands
 * the entry itself to any subscriber of OnSelectingAchievement.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIAchievement : MonoBehaviour {

	public delegate void SelectingAchievement(UIAchievement uiAchievement);
	public event SelectingAchievement	OnSelectingAchievement;

	private Achievement achievement;
	public Text nameText;
	public Image icon;
	public Image background;
	public Color achievedColor = Color.cyan;
	public Color nonAchievedColor = Color.gray;

	public Achievement Achievement{
		get{ return achievement; }
	}

	public void Init(Achievement achievement){
		this.achievement = achievement;

		SetColor();
		SetName();
		SetIcon();
	}

	void SetName ()
	{
		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.ChangeLanguage(GlobalState.Instance.CurrentLanguage);
		if (languageManager != null) {
			// The key is the type's enum name after a fixed prefix, so a type named Foo reads
			// "ptg.UIAchievements.Foo".
			nameText.text = languageManager.GetTextValue("ptg.UIAchievements." + this.Achievement.Type.ToString());
		}
	}

	void SetIcon()
	{
		icon.sprite = ImageHelper.LoadSpriteFromResources("Images/achievements/" + this.Achievement.Type.ToString());
	}

	void SetColor ()
	{
		// The loop stops at the first matching type, and an empty achievement list leaves the
		// entry unearned. Earned entries get achievedColor behind a white icon and name. Unearned
		// ones get a white background with the icon and name in nonAchievedColor.
		bool contains = false;
		foreach(AchievementTypes type in GlobalState.Instance.LoggedUser.Achievements)
		{
			contains = type == achievement.Type;
			if (contains) {
				break;
			}
		}

		background.color = contains ? achievedColor : Color.white;
		icon.color = contains ? Color.white : nonAchievedColor;
		nameText.color = contains ? Color.white : nonAchievedColor;
	}

	public string  GetDescription()
	{
		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.ChangeLanguage(GlobalState.Instance.CurrentLanguage);
		if (languageManager != null) {
			string title = languageManager.GetTextValue("ptg.UIAchievements." + this.Achievement.Type.ToString());
			string desc = languageManager.GetTextValue("ptg.UIAchievements.desc." + this.Achievement.Type.ToString());

			// The title is upper-cased and placed on its own line above the text read from the
			// matching "desc." key.
			return title.ToUpper() + "\n" + desc;
		}

		return "ERROR at get description";
	}

	public void OnSelect()
	{
		if (OnSelectingAchievement != null) {
			OnSelectingAchievement(this);
		}
	}
}
