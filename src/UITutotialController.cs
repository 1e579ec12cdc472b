/*
 * Drives the tutorial screen. Nine panel buttons each show a panel and mark it in openedPanels,
 * and once all nine have been opened during one visit, the logged user wins the Professor
 * achievement. On start it applies the current language, and it can leave for the menu or the
 * animated tutorial scene.
 */
using UnityEngine;
using SmartLocalization;

public class UITutotialController : MonoBehaviour
{
    public UITutoPanel GameConfigPanel;
    public UITutoPanel GameRulesPanel;
    public UITutoPanel AvatarInfoPanel;
    public UITutoPanel CardsPanel;
	public UITutoPanel QuickPlayPanel;
	public UITutoPanel PrivateGamePanel;
    public UITutoPanel SpecialRoundsPanel;
    public UITutoPanel GameTerminologyPanel;
    public UITutoPanel PointsSystemPanel;

    private bool[] openedPanels;

	// Use this for initialization
    void Start () {
		//Set app language
		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);

		// Holds one slot per panel, indices 0 to 8. The array is recreated on every Start, so
		// progress is not kept between visits to the scene.
		openedPanels = new bool[9];
	}

    public void ShowGameConfigPanel()
    {
        CheckTutorialAchievement(0);
        GameConfigPanel.Show();
    }
    public void ShowGameRulesPanel()
    {
        CheckTutorialAchievement(1);
		GameRulesPanel.Show();
    }
    public void ShowAvatarInfoPanel()
    {
        CheckTutorialAchievement(2);
		AvatarInfoPanel.Show();
    }
    public void ShowCardsPanel()
    {
        CheckTutorialAchievement(3);
		CardsPanel.Show();
    }
	public void ShowPrivateGamePanel()
	{
		// Indices follow the order of the methods, not of the fields: private game is 4 and quick
		// play is 6.
		CheckTutorialAchievement(4);
		PrivateGamePanel.Show();
	}
    public void ShowSpecialRoundsPanel()
    {
        CheckTutorialAchievement(5);
		SpecialRoundsPanel.Show();
    }
	public void ShowQuickPlayPanel()
	{
		CheckTutorialAchievement(6);
		QuickPlayPanel.Show();
	}
    public void ShowGameTerminologyPanel()
    {
        CheckTutorialAchievement(7);
		GameTerminologyPanel.Show();
    }
    public void ShowPointsSystemPanel()
    {
        CheckTutorialAchievement(8);
		PointsSystemPanel.Show();
    }

	public void GoToMenu()
	{
		SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.menu);
	}

    /// <summary>
    /// Marks the panel, then scans all slots and stops at the first unopened one. Once every slot
    /// is true, WinAchievement runs again on each later panel show.
    /// </summary>
    private void CheckTutorialAchievement(int index)
    {
        openedPanels[index] = true;

        bool achievementWon = true;
        foreach (bool opened in openedPanels)
        {
            if (!opened)
            {
                achievementWon = false;
				break;
            }
        }

        if (achievementWon)
        {
            TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement(AchievementTypes.Professor);
        }
    }

	public void ShowInteractiveTutorial()
	{
		TFMonoBehaviourSingleton<GlobalState>.Instance.TutorialCaller = GlobalState.TutorialCallers.Tutorial;
		SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.animtutorial);
	}
}
