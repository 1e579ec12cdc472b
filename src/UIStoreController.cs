/*
 * Handles store buttons: buying coins opens the coin store scene and back returns to the menu.
 * Both loads go straight through SceneNavigator.LoadSceneNoAnimation, without the blinds
 * transition.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

#region [PlayFab]
using PlayFab;
using PlayFab.ClientModels;
#endregion

using UnityEngine.UI;

public class UIStoreController : MonoBehaviour {

	public GameObject listContent;

	public Text coinsLabel;

	#region [Button Callbacks]
	public void OnBuyCoinsButtonPressed()
	{
		SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.coinstore);
	}

	public void OnAvatarsButtonPressed()
	{
	}

	public void OnDecksButtonPressed()
	{
	}

	public void OnEnvironmentrsButtonPressed()
	{
	}

	public void OnBackButtonPressed()
	{
		SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.menu);
	}
	#endregion
}
