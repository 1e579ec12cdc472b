/*
 * Credits screen: on start it applies the saved language and grants the logged user the
 * TheCreation achievement, and the back button returns to the menu.
 */
using UnityEngine;
using SmartLocalization;

public class UICreditsController : MonoBehaviour 
{
	public string previousScene;

	// Use this for initialization
	void Start () 
	{
		//Langue managment
		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);

		TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.TheCreation);
	}

	public void OnBackButtonPressed()
	{
		SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.menu);
	}
}
