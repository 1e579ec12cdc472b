/*
 * Runs the splash screen: it sets frame rate and sleep options, restores the stored login, and
 * loads the next scene only once the splash animation has ended and every awaited data request has
 * finished. A premium user who was logged in waits for user data, statistics, catalog and news,
 * while anyone else waits only for the animation. Each PlayFab success or fail handler sets its
 * flag and calls NextScene, which checks all five flags. A 12 second timer forces every flag, so
 * the scene still changes if requests never return.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using PlayFab.ClientModels;
using SmartLocalization;

public class UISplashscreenController : MonoBehaviour, IAnimationEventManager {
	private PlayfabLogin playfabLogin;
	private PlayfabUser playfabUser;
	private PlayfabLeaderboards playfabLeaderboards;
	private PlayfabEconomy playfabEconomy;
	private PlayfabNews playfabNews;

	private bool animationDone = false;
	private bool userRequestsDone = false;
	private bool leaderboardsRequestDone = false;
	private bool economyRequestsDone = false;
	private bool newsRequestsDone = false;

	private bool facebookTasksInBackground = false;
	private bool hasSentLoginRequest = false;

	private bool firstExecution = true;

	public string nextSceneName = SceneNavigator.Scenes.intro.ToString();


	#region [Unity Methods]
	void Update()
	{
		// Facebook login is polled every frame because the SDK may not be initialised or logged in
		// yet when Start runs; hasSentLoginRequest limits the request to a single send.
		if (facebookTasksInBackground && FB.IsLoggedIn && FB.IsInitialized && !hasSentLoginRequest)
		{
			playfabLogin.FacebookLogin(false);
			hasSentLoginRequest = true;
		}
	}

	void Start () {
		QualitySettings.vSyncCount = 0;
		//Limitar frames: por defecto a 30
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		playfabLogin = new PlayfabLogin(true);
		playfabUser = new PlayfabUser(true);
		playfabLeaderboards = new PlayfabLeaderboards(true);
		playfabEconomy = new PlayfabEconomy(true);
		playfabNews = new PlayfabNews(true);

		// Unity calls OnEnable before Start, when the PlayFab helpers do not exist yet, so that
		// first call only clears firstExecution; this manual call is the one that subscribes the
		// handlers.
		OnEnable();

		LoggedUser loggedUser = GlobalState.Instance.LoggedUser;
		bool userWasLogged = loggedUser.IsUserLogged;
		//Check if we must wait to data requests
		if (userWasLogged && loggedUser.IsPremiumAccount())
		{
			// Flags start false only for a logged premium user, so NextScene waits for all four
			// requests; otherwise they start true and only the animation gates the change.
			userRequestsDone = false;
			leaderboardsRequestDone = false;
			economyRequestsDone = false;
			newsRequestsDone = false;
		}
		else
		{
			userRequestsDone = true;
			leaderboardsRequestDone = true;
			economyRequestsDone = true;
			newsRequestsDone = true;
		}

		animationDone = false;

		//Check if logged on facebook or log automatically
		if (userWasLogged)	//User was logged
		{
			switch (loggedUser.LoginMethod)
			{
				case LoginMethod.Facebook:
					facebookTasksInBackground = true;
					break;
				case LoginMethod.Custom:
					playfabLogin.CustomLogin(loggedUser.Username, loggedUser.Password, loggedUser.RememberLogin);
					break;
				case LoginMethod.Guest:
					playfabLogin.GuestLogin(true);
					break;
			}
		}

		//Set app language
		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.ChangeLanguage(PersistenceManager.GetLanguage());

		//Check scenes to load
		Navigator.nextScene = SceneNavigator.Scenes.login.ToString();

		// Navigator.nextScene now points at the login scene and is switched to the menu once
		// premium user data arrives; Navigator.NavTo reads it later, while this controller itself
		// always loads nextSceneName.
		Invoke("SkipScene", 12);
	}
	#endregion

	#region [Login request]
	void OnEnable() {
		if(firstExecution) {
			firstExecution = false;
		} else {
			playfabLogin.OnLoginFail += HandleOnLoginFail;
			playfabLogin.OnLoginSuccess += HandleOnLoginSuccess;
			playfabLeaderboards.OnRetrieveStatisticsFail += HandleOnRetrieveStatisticsFail;
			playfabLeaderboards.OnRetrieveStatisticsSuccess += HandleOnRetrieveStatisticsSuccess;
			playfabUser.OnUserDataFail += HandleOnUserDataFail;
			playfabUser.OnUserDataSuccess += HandleOnUserDataSuccess;
			playfabEconomy.OnCatalogDataFail += HandleOnCatalogDataFail;
			playfabEconomy.OnCatalogDataSuccess += HandleOnCatalogDataSuccess;
			playfabNews.OnNewsFail += HandleOnNewsFail;
			playfabNews.OnNewsSuccess += HandleOnNewsSuccess;
		}
	}

	void OnDisable() {
		playfabLogin.OnLoginFail -= HandleOnLoginFail;
		playfabLogin.OnLoginSuccess -= HandleOnLoginSuccess;
		playfabLeaderboards.OnRetrieveStatisticsFail -= HandleOnRetrieveStatisticsFail;
		playfabLeaderboards.OnRetrieveStatisticsSuccess -= HandleOnRetrieveStatisticsSuccess;
		playfabUser.OnUserDataFail -= HandleOnUserDataFail;
		playfabUser.OnUserDataSuccess -= HandleOnUserDataSuccess;
		playfabEconomy.OnCatalogDataFail -= HandleOnCatalogDataFail;
		playfabEconomy.OnCatalogDataSuccess -= HandleOnCatalogDataSuccess;
		playfabNews.OnNewsFail -= HandleOnNewsFail;
		playfabNews.OnNewsSuccess -= HandleOnNewsSuccess;
	}


	void HandleOnLoginFail(string msg)
	{
		TFUtils.TFLog("Login failed");
		// A failed login leaves no user data to fetch, so only the user flag is released here. The
		// other flags stay as Start set them until their handlers or the 12 second fallback
		// release them.
		userRequestsDone = true; //No user data
		NextScene();
	}

	void HandleOnLoginSuccess(bool retrieveUserData)
	{
		TFUtils.TFLog("Login succeeded in splashscreen");

		// Further requests go out only for a premium user, whose flags Start already cleared.
		// Statistics are requested only for profile version 2 or later; otherwise that flag is set
		// at once so NextScene does not wait for it.
		if (GlobalState.Instance.LoggedUser != null && GlobalState.Instance.LoggedUser.IsPremiumAccount())
		{
			playfabUser.RetrieveUserData();
			//Retrieve statistics data only for newer profile versions
			if (GlobalState.Instance.LoggedUser.ProfileVersion >= 2)
			{
				playfabLeaderboards.RetrieveUserStatistics();
			}
			else
			{
				leaderboardsRequestDone = true;
			}
			playfabEconomy.GetCatalogItems();
			playfabNews.RetrieveNews();
		}
		else
		{
			leaderboardsRequestDone = true;
		}
	}

	void HandleOnUserDataFail(string msg)
	{
		TFUtils.TFLog("User data failed");
		userRequestsDone = true;
		NextScene();
	}

	void HandleOnUserDataSuccess()
	{
		TFUtils.TFLog("User data succeeded -> " + GlobalState.Instance.LoggedUser);

		userRequestsDone = true;
		//If the user is premium
		if (GlobalState.Instance.LoggedUser.IsPremiumAccount())
		{
			// Only a premium user is routed to the menu afterwards; everyone else keeps the login
			// scene set in Start.
			Navigator.nextScene = SceneNavigator.Scenes.menu.ToString();
		}
		NextScene();
	}

	void HandleOnRetrieveStatisticsFail()
	{
		TFUtils.TFLog("Statistics data failed");

		leaderboardsRequestDone = true;
		NextScene();
	}

	void HandleOnRetrieveStatisticsSuccess(int totalGames, int wonGames, int totalTime, int experience, int totalPoints, int totalWonCoins, int totalSpentCoins, int top3Games)
	{
		TFUtils.TFLog("Statistics data success");

		// The version check repeats the one in HandleOnLoginSuccess before local statistics are
		// overwritten with the server values.
		leaderboardsRequestDone = true;
		//Initializes the user statistics with the server data
		if (GlobalState.Instance.LoggedUser.ProfileVersion >= 2)
		GlobalState.Instance.LoggedUser.Statistics.Init(totalGames, wonGames, totalTime, experience, totalPoints, totalWonCoins, totalSpentCoins, top3Games);

		NextScene();
	}

	void HandleOnCatalogDataFail()
	{
		TFUtils.TFLog("Catalog data failed");
		economyRequestsDone = true;
		NextScene();
	}

	void HandleOnCatalogDataSuccess(List<CatalogItem> catalog)
	{
		TFUtils.TFLog("Catalog data succeeded");
		economyRequestsDone = true;

		GlobalState.Instance.Catalog = catalog;

		NextScene();
	}

	void HandleOnNewsFail()
	{
		TFUtils.TFLog("News failed");
		newsRequestsDone = true;
		NextScene();
	}

	void HandleOnNewsSuccess()
	{
		TFUtils.TFLog("News succeeded");
		newsRequestsDone = true;
		NextScene();
	}
	#endregion

	#region [Next Scene]
	//Called when the animation is done
	public void OnAnimationEnd()
	{
		animationDone = true;
		NextScene();
	}

	void SkipScene()	//Just if playfab is not working
	{
		//Set all variables to true to change scene
		animationDone = true;
		userRequestsDone = true;
		leaderboardsRequestDone = true;
		economyRequestsDone = true;
		newsRequestsDone = true;

		NextScene();
	}

	void NextScene()
	{
		// Every handler calls this, so whichever flag is set last triggers the load.
		if (animationDone && userRequestsDone && leaderboardsRequestDone && economyRequestsDone && newsRequestsDone)
		{
			SceneNavigator.LoadSceneNoAnimation(nextSceneName);
		}
	}
	#endregion
}
