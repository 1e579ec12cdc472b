using UnityEngine;

/// <summary>
/// Shows one tutorial stage at a time and leaves the tutorial after the last one.
/// </summary>
public class TutoAnimationcontroller : MonoBehaviour {

	public GameObject[] stages;
	public int startSatge;
	private int currentStage;

	// Use this for initialization
	void Start () {
		currentStage = startSatge;

		if (stages != null && stages.Length > 0) {
			foreach (GameObject stage in stages) {
				stage.SetActive(false);
			}
			// startSatge has to be a valid index into stages.
			stages [currentStage].SetActive (true);
		}
	}
	
    public void NextState()
    {
        currentStage++;
        // Moving past the last stage leaves the tutorial instead of showing a further stage; a
        // further tap while that scene loads does nothing.
        if (currentStage == stages.Length)
        {
            this.ExitTutorial();
        }
        else if (stages != null && currentStage < stages.Length)
        {
            stages[currentStage - 1].SetActive(false);
            stages[currentStage].SetActive(true);
        }
    }

    public void ExitTutorial()
    {
		// Goes back to the scene that opened the tutorial, and to the menu for any unknown caller.
		switch (GlobalState.Instance.TutorialCaller) {
			case GlobalState.TutorialCallers.MainMenu:
				SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.menu);
				break;
			case GlobalState.TutorialCallers.Tutorial:
				SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.tutorial);
				break;
			default:
				SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.menu);
            break;
        }
    }
}
