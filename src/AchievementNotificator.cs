/*
 * Shows a popup when an achievement is won, creating the achievement canvas from a prefab on first
 * use and reusing it after, with text localized to the player's current language.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

public static class AchievementNotificator
{
	private static GameObject notificator;
	private static List<AchievementTypes> pile;
	
	public static void ShowAchievement(AchievementTypes type)
	{
		if(notificator == null)
			notificator = GameObject.Instantiate(Resources.Load("Prefabs/CanvasAchievement", typeof(GameObject))) as GameObject;

		var canvas = notificator.GetComponent<UICanvasAchievement>();
		if(canvas != null)
			canvas.AddMessage(GetMessage(type), type);
		else
			TFUtils.TFLog("Not found canvasAchievement");
	}

	private static string GetMessage(AchievementTypes type)
	{
		var languageManager = LanguageManager.Instance;
		languageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);

		// The text key is the enum name, so renaming an AchievementTypes member needs a matching
		// localization entry.
		string achievementText = languageManager.GetTextValue("ptg.UIAchievements." + type.ToString());
		string intro = languageManager.GetTextValue("ptg.AchievementNotificator.intro") + " ";
		return intro + achievementText;
	}
}
