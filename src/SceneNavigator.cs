using UnityEngine;

using UnityEngine.SceneManagement;
using SmartLocalization;

/// <summary>
/// Scene changes either through the blinds animation or directly with LoadSceneAsync.
/// </summary>
public static class SceneNavigator {

	/// <summary>
	/// Created on first use and kept across scene loads by DontDestroyOnLoad, so every call shares
	/// one blinds instance.
	/// </summary>
	private static GameObject blinds;

	/// <summary>
	/// Scenes are loaded by enum name (ToString), so each name must match a scene name in the
	/// build.
	/// </summary>
	public enum Scenes
	{
		splashscreen,
		intro,
		menu,
		loadinggame,
		tutorial,
		credits,
		gameplay,
		endgame,
		login,
		coinstore,
		freecoins,
		leaderboards,
        animtutorial
	}

    /// <summary>
    /// Loads the scene.
    /// </summary>
    /// <param name="scene">Index</param>
	public static void LoadScene(Scenes scene) {
		string loadingText = GetLoadingMessage();
		LoadScene(scene, loadingText);
	}

    /// <summary>
    /// Loads the scene.
    /// </summary>
    /// <param name="scene">Name</param>
	public static void LoadScene(string scene) {
		string loadingText = GetLoadingMessage();
		LoadScene(scene, loadingText);
	}

    /// <summary>
    /// Loads the scene showing the given loading text.
    /// </summary>
    /// <param name="scene">Index</param>
    /// <param name="LoadingText">Text shown while loading</param>
	public static void LoadScene(Scenes scene, string LoadingText) {
		if (blinds == null) {
            blinds = Object.Instantiate(Resources.Load("Prefabs/BlindsCanvas", typeof(GameObject))) as GameObject;
            GameObject.DontDestroyOnLoad(blinds);
		}
		UIBlindsController controller = blinds.GetComponent<UIBlindsController>();
		// Without a UIBlindsController on the prefab, nothing happens and no scene is loaded.
		if(controller != null) {
			controller.SetLoadingText(LoadingText);
			controller.Close(scene.ToString());
		}
	}

    /// <summary>
    /// Loads the scene showing the given loading text.
    /// </summary>
    /// <param name="scene">Name</param>
    /// <param name="LoadingText">Text shown while loading</param>
	public static void LoadScene(string scene, string LoadingText) {
		if (blinds == null) {
            blinds = Object.Instantiate(Resources.Load("Prefabs/BlindsCanvas", typeof(GameObject))) as GameObject;
            GameObject.DontDestroyOnLoad(blinds);
		}
		UIBlindsController controller = blinds.GetComponent<UIBlindsController>();
		if(controller != null) {
			controller.SetLoadingText(LoadingText);
			controller.Close(scene);
		}
	}

    /// <summary>
    /// Loads the scene withou animation.
    /// </summary>
    /// <param name="scene">Index</param>
    public static void LoadSceneNoAnimation(Scenes scene)
    {
        // No blinds or loading text are shown here.
        SceneManager.LoadSceneAsync(scene.ToString());
    }

    /// <summary>
    /// Loads the scene withou animation.
    /// </summary>
    /// <param name="scene">Name</param>
    public static void LoadSceneNoAnimation(string scene)
    {
        SceneManager.LoadSceneAsync(scene);
    }

    /// <summary>
    /// Closes the blinds without loading a scene.
    /// </summary>
	public static void CloseBlinds() {
		if (blinds == null) {
            blinds = Object.Instantiate(Resources.Load("Prefabs/BlindsCanvas", typeof(GameObject))) as GameObject;
            GameObject.DontDestroyOnLoad(blinds);
		}
		UIBlindsController controller = blinds.GetComponent<UIBlindsController>();
		if(controller != null) {
			controller.SetLoadingText(GetLoadingMessage());
			// The empty scene name makes the blinds close without a load.
			controller.Close(string.Empty);
		}
	}

    /// <summary>
    /// Opens the blinds.
    /// </summary>
	public static void OpenBlinds() {
		if (blinds == null) {
            blinds = Object.Instantiate(Resources.Load("Prefabs/BlindsCanvas", typeof(GameObject))) as GameObject;
            GameObject.DontDestroyOnLoad(blinds);
		}
		UIBlindsController controller = blinds.GetComponent<UIBlindsController>();
		if(controller != null) {
			controller.SetLoadingText(GetLoadingMessage());
			controller.Open();
		}
	}

	private static string GetLoadingMessage() {
		LanguageManager languageManager = LanguageManager.Instance;
		// Applies the current language on every call, so the message follows later language
		// changes.
		languageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);
		string message = languageManager.GetTextValue("ptg.SceneNavigator.LoadingMessage");
		// Fallback text used when the key gives null.
		if (message == null) {
			message = "Don't loaded loading message";
		}
		return message;
	}
}
