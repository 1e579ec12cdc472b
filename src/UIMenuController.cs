using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.IO;
using System.Net;
using System.Threading;

using SmartLocalization;

using PlayFab;
using PlayFab.ClientModels;

public class UIMenuController : MonoBehaviour
{
    #region Public variables
    #region Controllers
    [Header("Panel controllers")]
    public UIPanelMainMenu mainMenu;
    public UIPanelSettings settings;
    public UIPanelGameConfig gameConfigPanel; //Game configuration
    public UIGameConfig gameConfig;           //Game configuration
    public UIPanelProfile profile;
    public UIFriendsPanel friends;
    public UICloseAppPopup closePopup;
    public GameObject tutorialPopup;
	#endregion
    #region Message and Notifications system.
    [Header("Message and Notifications system")]
    public UIMenuMessages messageSystem;        //To show messages on screen when there is no connection, etc.
    public UINotificationWindow notificationSystem;     //To show notifications on screen
    #endregion
    #endregion

    #region Private variables
    #region Controllers
    UIPanel[] panels; //Panel initializer
    #endregion
    #region Connection
    bool doneTesting;
    bool checking;
    ConnectionTesterStatus connectionTestResult;	
    #endregion

	enum GameTypes {normalGame, quickGame, privateGame, offline, _TestBidded, _TestExtraShort}
	GameTypes gameType;
    #endregion

    //Closing App
    MenuPanel lastPanel;

    //Properties
    private static MenuPanel currentPanel = MenuPanel.MainMenu;
    /// <summary>
    /// currentPanel is static, so it survives scene loads. Start reads it to reopen the panel the
    /// player left when coming back from a game.
    /// </summary>
    public static MenuPanel CurrentPanel
    {
        get { return currentPanel; }
    }

    // Use this for initialization
    void Start()
    {
        TFMonoBehaviourSingleton<AudioManager>.Instance.playMusic(AudioManager.Music.INTRO);
        
        //Initializing panels
        panels = new UIPanel[5];
        panels[0] = mainMenu;
        panels[1] = settings;
        panels[2] = gameConfigPanel;
        panels[3] = profile;
        panels[4] = friends;

        //Check Panels (in case we come back from the game)
        switch (currentPanel)
        {
            case MenuPanel.Profile:
                GoToProfile();
                break;
            case MenuPanel.Settings:
                GoToSettings();
                break;
            case MenuPanel.GameConfig:
                GoToGameConfig();
                break;
            case MenuPanel.Friends:
                GoToFriends();
                break;
            default:
                GoToMainMenu();
                break;
        }

        // The first periodic connection check starts 10 seconds after Start and then repeats every
        // 30 seconds. Calling it immediately did not work at first, as the summary of
        // DelayedUpdateConnectionFeedbackCorroutine notes.
        Invoke("DelayedUpdateConnectionFeedbackCorroutine", 10);

        if (TFMonoBehaviourSingleton<GlobalState>.Instance.PushNotificationManager != null &&
            !TFMonoBehaviourSingleton<GlobalState>.Instance.PushNotificationManager.IsRegisteredForPush)
        {
            TFMonoBehaviourSingleton<GlobalState>.Instance.PushNotificationManager.RegisterForPushNotification();
        }

        SceneNavigator.OpenBlinds();
    }

    /// <summary>
    /// Subscribe to Gameconfig local play events
    /// </summary>
    void OnEnable()
    {
        if (gameConfigPanel != null)
        {
            UIGameConfig gameConfigBottons = gameConfigPanel.GetComponent<UIGameConfig>();
            if (gameConfigBottons != null)
            {
                gameConfigBottons.OnCreatePrivateLocalGame += OnCreateLocalPrivateGame;
                gameConfigBottons.OnJoinPrivateLocalGame += OnJoinLocalPrivateGame;
                gameConfigBottons.OnCreatePrivateOnlineGame += OnCreatePrivateOnlineGame;
                gameConfigBottons.OnCreatePrivateBluetoothGame += OnCreatePrivateBluetoothGame;
                gameConfigBottons.OnJoinPrivateBluetoothGame += OnJoinPrivateBluetoothGame;
            }
        }

        if (TFMonoBehaviourSingleton<GlobalState>.Instance.PushNotificationManager != null)
        {
            TFMonoBehaviourSingleton<GlobalState>.Instance.PushNotificationManager.OnPushNotificationReceived += OnPushNotificationReceived;
        }

        if (friends != null)
        {
            friends.OnFriendGameInviteAccepted += OnFriendGameInviteAccepted;
            friends.OnCreateGame += OnCreatePrivateGameFromFriends;
        }

        if (closePopup != null)
        {
            closePopup.OnExit += CloseApp;
        }
    }

    /// <summary>
    /// UnSubscribe to Gameconfig local play events
    /// </summary>
    void OnDisable()
    {
        if (gameConfigPanel != null)
        {
            UIGameConfig gameConfigBottons = gameConfigPanel.GetComponent<UIGameConfig>();
            if (gameConfigBottons != null)
            {
                gameConfigBottons.OnCreatePrivateLocalGame -= OnCreateLocalPrivateGame;
                gameConfigBottons.OnJoinPrivateLocalGame -= OnJoinLocalPrivateGame;
                gameConfigBottons.OnCreatePrivateOnlineGame -= OnCreatePrivateOnlineGame;
                gameConfigBottons.OnCreatePrivateBluetoothGame -= OnCreatePrivateBluetoothGame;
                gameConfigBottons.OnJoinPrivateBluetoothGame -= OnJoinPrivateBluetoothGame;
            }
        }

        if (TFMonoBehaviourSingleton<GlobalState>.Instance.PushNotificationManager != null)
        {
            TFMonoBehaviourSingleton<GlobalState>.Instance.PushNotificationManager.OnPushNotificationReceived -= OnPushNotificationReceived;
        }

        if (friends != null)
        {
            friends.OnFriendGameInviteAccepted -= OnFriendGameInviteAccepted;
            friends.OnCreateGame -= OnCreatePrivateGameFromFriends;
        }

        if (closePopup != null)
        {
            closePopup.OnExit -= CloseApp;
        }
    }

    /// <summary>
    /// This method shows notification in the client (warning bar).
    /// </summary>
    /// <param name="message"></param>
    void OnPushNotificationReceived(string message)
    {
        mainMenu.CheckForGameMessages();
        messageSystem.ShowCustomMessage(message);
    }

    

    /// <summary>
    /// Used with corroutine because otherwise it didn't work at first attempt (probably an issue with initialization order)
    /// </summary>
    void DelayedUpdateConnectionFeedbackCorroutine()
    {
        StartCoroutine("UpdateConnectionFeedbackCorroutine");
    }

    /* Screen layout management */


    //Shows one panel and hides all the others
    void GoTo(MenuPanel newPanel)
    {
        // All five panels are hidden first so exactly one is visible afterwards. A MenuPanel value
        // with no case leaves every panel hidden.
        foreach(UIPanel panel in panels)
        {
            panel.Hide();
        }
        switch (newPanel)
        {
            case MenuPanel.MainMenu:
                {
                    currentPanel = MenuPanel.MainMenu;
                    mainMenu.Show();
                }
                break;
            case MenuPanel.Settings:
                {
					currentPanel = MenuPanel.Settings;
                    settings.Show();
                }
                break;
            case MenuPanel.GameConfig:
                {
                    currentPanel = MenuPanel.GameConfig;
                    gameConfigPanel.Show();
                }
                break;  
             case MenuPanel.Profile:
                {
                    currentPanel = MenuPanel.Profile;
                    profile.Show();
                }
                break;
             case MenuPanel.Friends:
                {
                    currentPanel = MenuPanel.Friends;
                    friends.Show();
                }
                break;
        }

        // Assigned again after the switch so currentPanel always equals newPanel, even for values
        // without a case.
        currentPanel = newPanel;
    }

    //Goes back to main menu
    public void GoToMainMenu()
    {      
        GoTo(MenuPanel.MainMenu);
    }
    
    /// <summary>
    /// Load the loading game scene
    /// </summary>
    public void GoToLoading()
    {
        // Reset before leaving the scene so that returning from the game reopens the main menu
        // rather than the config panel.
        currentPanel = MenuPanel.MainMenu;

        TFMonoBehaviourSingleton<GlobalState>.Instance.IsMatchmakingFromMenu = true;        
        SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.loadinggame);
    }

    public void GoToTutoFromMainmenu()
    {
        currentPanel = MenuPanel.MainMenu;
        TFMonoBehaviourSingleton<GlobalState>.Instance.TutorialCaller = GlobalState.TutorialCallers.MainMenu;
        SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.animtutorial);
    }

    /// <summary>
    /// Show the settings panel
    /// </summary>
    public void GoToSettings()
    {
        GoTo(MenuPanel.Settings);
    }

    /// <summary>
    /// Show the game-configuration panel
    /// </summary>
    public void GoToGameConfig()
    {
        GoTo(MenuPanel.GameConfig);
    }

    public void GoToProfile()
    {
        GoTo(MenuPanel.Profile);
    }

    public void GoToFriends()
    {
        GoTo(MenuPanel.Friends);
    }

    public void GoToFreeCoins()
    {
        SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.freecoins);
    }

    public void GoToCoinsStore()
    {
        SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.coinstore);
    }

    public void GoToLogin()
    {
        currentPanel = MenuPanel.MainMenu;

        SceneNavigator.LoadScene(SceneNavigator.Scenes.login);
    }

    public void GoToCredits()
    {
        SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.credits);
    }

    public void GoToTutorial()
    {
        SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.tutorial);
    }

    public void GoToLeaderboards()
    {
        SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.leaderboards);
    }

    public void GoToEndGame()
    {
        SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.endgame);
    }

    public void GoBackFromGameConfig()
    {
        // Where Back goes depends on the lobby type. PUBLIC and OFFLINE return to the main menu.
        // Creating a private online game returns to Friends if that is where it was opened from;
        // otherwise it falls back to the PRIVATE config screen. Any other lobby type stays on the
        // config panel and shows the private local options.
        if (TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType == GlobalState.LobbyTypes.PUBLIC ||
            TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType == GlobalState.LobbyTypes.OFFLINE)
        {
            GoToMainMenu();
        }	
        else if (TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType == GlobalState.LobbyTypes.CREATE_PRIVATE_ONLINE)
        {
            if (lastPanel == MenuPanel.Friends)
            {
                GoToFriends();  
            }
            else
            {
                TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.PRIVATE;
                GoToGameConfig();
            }
        }
        else
        {
            gameConfigPanel.ShowPrivateLocalOptions();
        }
    }
    #region Connectivity
    /// <summary>
    /// Check connection before starting a normal game
    /// </summary>
    public void CheckConnectionToNormalGame()
    {
        // First-time players get the tutorial popup instead of a match. The popup marks the
        // tutorial as shown, so the next press proceeds.
        if (!TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsTutorialShowed)
            ShowTutorialPopup();
        else
        {
            gameType = GameTypes.normalGame;
            StartCoroutine(TestConnection(true));
        }
    }

    /// <summary>
    /// Check connection before starting a quick game
    /// </summary>
    public void CheckConnectionToQuickGame()
    {
        if (!TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsTutorialShowed)
            ShowTutorialPopup();
        else
        {
            // The quick game entry fee is set before the connection test because
            // CheckCoinsCondition compares the balance against PaidAmount.
            TFMonoBehaviourSingleton<GlobalState>.Instance.PaidAmount = TFMonoBehaviourSingleton<GlobalState>.Instance.quickGameCoinsAmount;
            gameType = GameTypes.quickGame;
            StartCoroutine(TestConnection(true));
        }
    }

    /// <summary>
    /// Check connection before starting a test bidded game
    /// </summary>
    public void CheckConnectionToTestBiddedGame(int numOfPlayers)
    {
        if (!TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsTutorialShowed)
            ShowTutorialPopup();
        else
        {
            // The player count is written both to GlobalState and to the config page so the two
            // stay in agreement.
            TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers = (numOfPlayers);
            UIGameConfig configPage = gameConfigPanel.GetComponent<UIGameConfig>();
            configPage.NumPlayers = numOfPlayers;
            TFMonoBehaviourSingleton<GlobalState>.Instance.PaidAmount = TFMonoBehaviourSingleton<GlobalState>.Instance.quickGameCoinsAmount;
            gameType = GameTypes._TestBidded;
            StartCoroutine(TestConnection(true));
        }


    }

    /// <summary>
    /// Check connection before starting an extra short game
    /// </summary>
    public void CheckConnectionToExtraShortGame(int numOfPlayers)
    {
        if (!TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsTutorialShowed)
            ShowTutorialPopup();
        else
        {
            TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers = (numOfPlayers);
            UIGameConfig configPage = gameConfigPanel.GetComponent<UIGameConfig>();
            configPage.NumPlayers = numOfPlayers;
            TFMonoBehaviourSingleton<GlobalState>.Instance.PaidAmount = TFMonoBehaviourSingleton<GlobalState>.Instance.quickGameCoinsAmount;
            gameType = GameTypes._TestExtraShort;
            StartCoroutine(TestConnection(true));
        }


    }

    /// <summary>
    /// Check connection before starting a private game
    /// </summary>
    public void CheckConnectionToPrivateGame()
    {
        if (!TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsTutorialShowed)
            ShowTutorialPopup();
        else
        {
            lastPanel = MenuPanel.MainMenu;
            gameType = GameTypes.privateGame;
            // Private games skip the internet test. The state is set to online directly, and
            // HasLocalConnection always returns true, so StartGame is always reached.
            TFMonoBehaviourSingleton<GlobalState>.Instance.ConnectionState = GlobalState.ConnectionStates.online;
            if(HasLocalConnection())
                StartGame();
            else
                ShowFeedback(GlobalState.ConnectionStates.offline, false);
        }
    }

    /// <summary>
    /// Starts an offline game vs the computer
    /// </summary>
    public void StartOffline()
    {
        if (!TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsTutorialShowed)
            ShowTutorialPopup();
        else
        {
            lastPanel = MenuPanel.MainMenu;
            gameType = GameTypes.offline;
            StartGame();
        }
    }
	
    /// <summary>
    /// This method always returns True.
    /// </summary>
    /// <returns></returns>
    public bool HasLocalConnection()
    {
        return true;
    }

    /// <summary>
    /// This method just show the Feedback on top of the screen: no wifi, no internet connection, etc...
    /// Depending on the result it also starts the game.
    /// </summary>
    /// <param name="connectionState"></param>
    /// <param name="attemptStartingGame"></param>
    public void ShowFeedback(GlobalState.ConnectionStates connectionState, bool attemptStartingGame)
    {
        TFUtils.TFLog("Connection state: " + connectionState);
        TFMonoBehaviourSingleton<GlobalState>.Instance.ConnectionState = connectionState;

        switch (connectionState)
        {
            case GlobalState.ConnectionStates.offline:
                // Offers offline play only when the player was trying to start a game. The
                // periodic check just shows the notification.
                if (attemptStartingGame) 
                    messageSystem.TryToPlayOffline();
                string message = PochaErrors.GetErrorMessage(PochaErrors.EErrorType.CurrentlyOffline);
                notificationSystem.ShowNotification(message);
                break;
            case GlobalState.ConnectionStates.online:
            default:
                break;
        }
    }

    #endregion

    #region Method to check connectivity client-server


    /// <summary>
    /// Runs forever while this object is active, checking every 30 seconds.
    /// </summary>
    IEnumerator UpdateConnectionFeedbackCorroutine()
    {
        while (true)
        {
            UpdateConnectionFeedback();
            yield return new WaitForSeconds(30);
        }
    }
    void UpdateConnectionFeedback()
    {
        TFUtils.TFLog("Updating connection feedback");
        StartCoroutine(TestConnection(false));
    }

    /// <summary>
    /// With attemptStartingGame false (the periodic check), this only refreshes the feedback and
    /// never starts a game. With true, the online branch calls StartGame using whatever gameType
    /// was set last.
    /// </summary>
    IEnumerator TestConnection(bool attemptStartingGame = true)
    {
        //Check If client can connect to the internet, on a thread of its own so the menu runs on:
        //from the next frame, each frame waits for the answer a frame's time (1/30 s) at most
        string html = null;
        Thread request = new Thread(() => html = GetHtmlFromUri("http://google.com"));
        request.Start();
        yield return null;
        while (!request.Join(33))
            yield return null;
        // An empty result means the request failed, timed out or returned a non-2xx status. Each
        // of these is treated as offline.
        if (html == string.Empty)
        {
            ShowFeedback(GlobalState.ConnectionStates.offline, attemptStartingGame);    
        }

        else if (!html.Contains("schema.org/WebPage"))
        {
            ShowFeedback(GlobalState.ConnectionStates.offline, attemptStartingGame);    
        }

        else //All good we are connected to the internet!
        {
            // ShowFeedback stores the state in GlobalState first, so StartGame sees
            // ConnectionState online before it picks the lobby.
            ShowFeedback(GlobalState.ConnectionStates.online, attemptStartingGame);
            if(attemptStartingGame)
                StartGame();
        }       
    }

    #endregion

    public void StartGame()
    {
        switch (gameType)
        {
            case GameTypes.normalGame:
                TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.PUBLIC;
                GoToGameConfig();
                break;
            case GameTypes.privateGame:
                TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.PRIVATE;
                GoToGameConfig();
                break;
            case GameTypes.quickGame:
                TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.PUBLIC;
                PlayQuickGame();
                break;
            case GameTypes._TestBidded:
                TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.PUBLIC;
                PlayTestBiddedGame();
                break;
            case GameTypes._TestExtraShort:
                TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.PUBLIC;
                PlayTestExtraShortGame();
                break;
            // Offline is the only path that forces ConnectionState to offline, which the lobby
            // setup can rely on.
            case GameTypes.offline:
                TFMonoBehaviourSingleton<GlobalState>.Instance.ConnectionState = GlobalState.ConnectionStates.offline;
                TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.OFFLINE;
                GoToGameConfig();
                break;
            default:
                break;
        }
    }
		
    /// <summary>
    /// Returns only the first 80 characters of a 2xx response body, or an empty string on any
    /// exception or non-2xx status. The request blocks the calling thread for up to 5000 ms, so
    /// TestConnection calls it on a thread of its own.
    /// </summary>
    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        req.Timeout = 5000;
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;

                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        //We will read data via the response stream
                        char[] cs = new char[80];
                        // ReadBlock reads until 80 chars are filled or the page ends. Unfilled
                        // slots stay '\0' and are still appended, so the result can contain
                        // trailing null characters.
                        reader.ReadBlock(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html +=ch;
                        }
                        reader.Close();
                    }
                }
            }
        }
        catch
        {

            return string.Empty;
        }

        return html;
    }

    public void LogOut()
    {
        currentPanel = MenuPanel.MainMenu;
        TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Logout();
        TFMonoBehaviourSingleton<GlobalState>.Instance.Catalog = null;
        GoToLogin();

    }

    public void PlayQuickGame()
    {
        TFMonoBehaviourSingleton<GlobalState>.Instance.IsQuickMatch = true;
        CheckCoinsCondition(); 
    }

    public void PlayTestBiddedGame()
    {
        TFMonoBehaviourSingleton<GlobalState>.Instance.IsQuickMatch = false;
        CheckCoinsCondition(); 
    }

    public void PlayTestExtraShortGame()
    {
        TFMonoBehaviourSingleton<GlobalState>.Instance.IsQuickMatch = false;
        CheckCoinsCondition(); 
    }

    //isn't used, because user must chose a table with desided coin amount
    public void PlayNormalGame()
    {
        TFMonoBehaviourSingleton<GlobalState>.Instance.IsQuickMatch = false;
        UIGameConfig configPage = gameConfigPanel.GetComponent<UIGameConfig>();
        if(configPage != null)
        {
            // CurrentBet is truncated to int by the cast, e.g. 12.9 becomes 12.
            TFMonoBehaviourSingleton<GlobalState>.Instance.PaidAmount = (int)configPage.CurrentBet;
            CheckCoinsCondition();
        }
    }

    /// <summary>
    /// The coin balance is checked only for online public games. Every other lobby type goes
    /// straight to setup. If the user or inventory is null, nothing happens and the press is
    /// silently ignored.
    /// </summary>
    void CheckCoinsCondition()
    {
        if(TFMonoBehaviourSingleton<GlobalState>.Instance.IsOnlinePublicGame())
        {
            LoggedUser loggedUser = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser;
            if(loggedUser != null && loggedUser.Inventory != null)
            {
                int userCoinsAmount = loggedUser.Inventory.VirtualCurrencyBalance;
                int minCoinsToPay = TFMonoBehaviourSingleton<GlobalState>.Instance.PaidAmount;
                // Equality is enough: a balance exactly equal to PaidAmount may play, e.g. 100
                // coins against a 100-coin fee.
                if (userCoinsAmount >= minCoinsToPay)
                {
                    SetupGameBeforeLoading();
                }
                else
                {
                    if(messageSystem != null)
                        messageSystem.NoEnoughCoins();
                }
            }
        }
        else
        {
            SetupGameBeforeLoading();
        }
    }

    void SetupGameBeforeLoading()
    {
        // Quick matches are 5-seat game (of approx 30 hands)
        if ( TFMonoBehaviourSingleton<GlobalState>.Instance.IsQuickMatch )
        {
            TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers = 5;
            TFMonoBehaviourSingleton<GlobalState>.Instance.GameLength = Game.EGameLength.Quick;
        }
        else if (gameType == GameTypes._TestBidded)
            TFMonoBehaviourSingleton<GlobalState>.Instance.GameLength = Game.EGameLength._TestBidded;
        else if (gameType == GameTypes._TestExtraShort)
            TFMonoBehaviourSingleton<GlobalState>.Instance.GameLength = Game.EGameLength._TestExtraShort;
        else if (gameConfigPanel != null)
        {
            UIGameConfig configPage = gameConfigPanel.GetComponent<UIGameConfig>();
            if(configPage != null)
            {
                TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers = configPage.NumPlayers;
                TFMonoBehaviourSingleton<GlobalState>.Instance.GameLength = configPage.GameLength;
            }
        }
        
        GoToLoading();
    }

    #region Private Local Games
    /// <summary>
    /// Suscribe to UIGameconfig events (local play)
    /// Load join local panel
    /// </summary>
    public void OnJoinLocalPrivateGame()
    {
        TFMonoBehaviourSingleton<GlobalState>.Instance.IsQuickMatch = false;
        TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.JOIN_PRIVATE_LOCAL;
        GoToLoading();
    }

    /// <summary>
    /// Suscribe to UIGameconfig events (bluetooth play)
    /// Load join bluetooth game
    /// </summary>
    public void OnJoinPrivateBluetoothGame()
    {
        TFMonoBehaviourSingleton<GlobalState>.Instance.IsQuickMatch = false;
        TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.JOIN_PRIVATE_BLUETOOTH;
        GoToLoading();
    }

    /// <summary>
    /// Sets the lobby type to create a local private game
    /// </summary>
    public void OnCreateLocalPrivateGame()
    {
        TFMonoBehaviourSingleton<GlobalState>.Instance.IsQuickMatch = false;
        TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.CREATE_PRIVATE_LOCAL;
    }

    /// <summary>
    /// Sets the lobby type to create an online private game
    /// </summary>
    public void OnCreatePrivateOnlineGame()
    {
        TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.CREATE_PRIVATE_ONLINE;
    }
    
    public void OnCreatePrivateBluetoothGame()
    {
        TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.CREATE_PRIVATE_BLUETOOTH;
    }

    #endregion

    #region Private Online Games
    /// <summary>
    /// Opens the screen to create a private online game with a friend
    /// </summary>
    public void OnCreatePrivateGameFromFriends()
    {
        // Recorded so that GoBackFromGameConfig returns to Friends.
        lastPanel = MenuPanel.Friends;
        GoToGameConfig();
        // The lobby type has to be CREATE_PRIVATE_ONLINE before the online button handler runs, so
        // this call must stay before OnButtonOnlinePressed.
        OnCreatePrivateOnlineGame();
        gameConfig.OnButtonOnlinePressed();
    }

    /// <summary>
    /// Joins the private online game of the friend whose invite was accepted
    /// </summary>
    public void OnFriendGameInviteAccepted(string playerID)
    {
        TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType = GlobalState.LobbyTypes.JOIN_PRIVATE_ONLINE;
        // The accepted friend's player ID is used as the name of the game to join.
        TFMonoBehaviourSingleton<GlobalState>.Instance.FriendGameName = playerID;
        GoToLoading();
    }
    #endregion

    /// <summary>
    /// Exits the game
    /// </summary>
    private void CloseApp()
    {
        Application.Quit();
    }

    /// <summary>
    /// Marks the tutorial as shown and opens the tutorial popup
    /// </summary>
	void ShowTutorialPopup()
    {
		// The flag is saved locally before the popup opens, so the tutorial prompt appears only
		// once per user. Premium accounts also push the status to PlayFab.
		TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsTutorialShowed = true;
		PersistenceManager.SaveLoggedUser (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser);
		if(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsPremiumAccount())
		{			
            new PlayfabUser(true).UpdateTutorialStatus(true);
		}

        tutorialPopup.SetActive(true);
    }

	
	/// <summary>
	/// For future usage
	/// </summary>
	public void TestPushNotifications()
	{
        TFMonoBehaviourSingleton<GlobalState>.Instance.PushNotificationManager.SendPushNotification("YOUR_TEST_PLAYER_ID", "Test notification", "Test");
	}
}
