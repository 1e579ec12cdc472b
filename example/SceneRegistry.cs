// What each scene of SceneNavigator.Scenes holds, in its plainest form: its root objects with the
// project's components, the inspector values the code reads, the tags it looks up, and the prefabs
// that Resources.Load and the prefab fields name. The scenes' own files are the engine's; this
// registry is all of the scene there is.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneRegistry
{
	public static void Register()
	{
		Host.RegisterScene(SceneNavigator.Scenes.splashscreen.ToString(), Splashscreen);
		Host.RegisterScene(SceneNavigator.Scenes.intro.ToString(), Intro);
		Host.RegisterScene(SceneNavigator.Scenes.login.ToString(), Login);
		RegisterPrefabs();
		RegisterMenuScenes();
		RegisterGameScenes();
		RegisterScreenScenes();
	}

	#region Prefabs
	static void RegisterPrefabs()
	{
		Host.RegisterPrefab("Prefabs/BlindsCanvas", () =>
		{
			UIBlindsController blinds = Wiring.Root<UIBlindsController>("BlindsCanvas", b =>
			{
				b.openingTime = 0.5f;
				b.closingTime = 0.5f;
			});
			Wiring.Fill(blinds);
			return blinds.gameObject;
		});
		Host.RegisterPrefab("Prefabs/Others/Spinner", () =>
		{
			// The spinner's root is what the code finds by tag; the UISpinner is its first child.
			GameObject root = new GameObject("Spinner");
			root.tag = "Spinner";
			Wiring.Child<UISpinner>(root.transform, "Wheel").speed = 200;
			return root;
		});
		Host.RegisterPrefab("Prefabs/CanvasAchievement", () =>
		{
			UICanvasAchievement canvas = Wiring.Root<UICanvasAchievement>("CanvasAchievement", c =>
			{
				c.animationTime = 0.5f;
				c.stayTime = 2f;
			});
			Wiring.Fill(canvas);
			return canvas.gameObject;
		});
	}
	#endregion

	#region Start and account
	/// <summary>The splash: the global state with the title's settings and the log viewer, and the splash's controller.</summary>
	static void Splashscreen()
	{
		GlobalState state = Wiring.Root<GlobalState>("GlobalState", g =>
		{
			g.titleId = "7C3A";
			g.initialDeposit = 1000;
			g.quickGameCoinsAmount = 10;
			g.dailyLoginCoins = 50;
			g.shareScoreCoins = 100;
			g.shareAppCoins = 100;
			g.googlePlayURL = "https://play.google.com/store/apps/details?id=com.example.pocha";
			g.iTunesURL = "https://apps.apple.com/app/id0000000000";
			g.thumbnailURL = "https://www.example.com/pocha.png";
			g.googleProjectId = "000000000000";
			g.normalColor = Color.white;
			g.errorColor = Color.red;
		});
		state.playfabSync = state.gameObject.AddComponent<PlayfabSync>();
		// The log viewer, kept with the global state: its GUI draws through the Reporter beside it.
		Wiring.Child<Reporter>(state, "Reporter").gameObject.AddComponent<ReporterGUI>();
		UISplashscreenController splash = Wiring.Root<UISplashscreenController>("Splashscreen");
		Wiring.Fill(state, splash);
	}

	static void Intro()
	{
		UIIntroAnimation intro = Wiring.Root<UIIntroAnimation>("Intro", i =>
		{
			i.cardsSeparationDegrees = 10f;
			i.handInclination = 25f;
			i.riseTime = 1f;
			i.fallTime = 0.5f;
			i.transitionDelay = 1f;
		});
		intro.nav = intro.gameObject.AddComponent<Navigator>();
		intro.cards = new GameObject[5];
		for (int i = 0; i < intro.cards.Length; i++)
			intro.cards[i] = Wiring.Child<Image>(intro, "Card" + (i + 1)).gameObject;
		Wiring.Fill(intro);
	}

	/// <summary>
	/// The login: its buttons' controller, and the forms they open (login, register with its terms,
	/// recovery, and the Facebook password), hidden until opened.
	/// </summary>
	static void Login()
	{
		UILoginController login = Wiring.Root<UILoginController>("Login");
		login.customLoginPanel = Wiring.Child<UIPanelLogin>(login, "LoginPanel");
		login.customRegisterPanel = Wiring.Child<UIPanelRegister>(login, "RegisterPanel");
		login.customRegisterPanel.panelLogin = login.customLoginPanel;
		login.customRegisterPanel.genderField = Wiring.Child<Dropdown>(login.customRegisterPanel, "genderField");
		login.customRegisterPanel.genderField.AddOptions(new List<string> { "Male", "Female" });
		login.customRegisterPanel.birthYearField = Wiring.Child<Dropdown>(login.customRegisterPanel, "birthYearField");
		DropdownFill years = login.customRegisterPanel.birthYearField.gameObject.AddComponent<DropdownFill>();
		years.dropdown = login.customRegisterPanel.birthYearField;
		years.firstValue = 1920;
		years.lastValue = 2010;
		UIPanelTermsAndConditions terms = Wiring.Child<UIPanelTermsAndConditions>(login, "TermsPanel");
		terms.panelRegister = login.customRegisterPanel;
		login.customRecoveryPanel = Wiring.Child<UIPanelRecovery>(login, "RecoveryPanel");
		login.customRecoveryPanel.panelLogin = login.customLoginPanel;
		login.facebookPasswordPanel = Wiring.Child<UIPanelPassword>(login, "PasswordPanel");
		Wiring.Fill(login);
		login.messageSystem.popup.gameObject.SetActive(false);
		foreach (UIPanel panel in login.GetComponentsInChildren<UIPanel>())
			panel.gameObject.SetActive(false);
	}
	#endregion
}
