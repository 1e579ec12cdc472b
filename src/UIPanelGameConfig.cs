/*
 * Game mode panel: on every enable, non-premium users get the no-login overlay and a disabled
 * online button, and the local option opens the private options panel of gameConfig for the global
 * lobby type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelGameConfig : UIPanel {
    public UIGameConfig gameConfig;
    public Button onlineButton;
    public GameObject _NoLoggedButton;
	
	void OnEnable()
	{
		this._NoLoggedButton.SetActive (!GlobalState.Instance.LoggedUser.IsPremiumAccount ());
		this.onlineButton.interactable = GlobalState.Instance.LoggedUser.IsPremiumAccount ();
	}
	
	public void OnOnlineGameClicked() {
            ShowPrivateOnlineOptions();
    }

    public void OnLocalGameClicked() {
        ShowPrivateLocalOptions();
    }

    private void ShowPrivateOnlineOptions() {
    }
    public void ShowPrivateLocalOptions() {
        if (gameConfig != null) {
            gameConfig.ShowPrivateOptionsPanel(TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType);
        }
    }
}
