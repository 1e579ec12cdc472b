using PlayFab.ClientModels;
using SmartLocalization;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global state stores those variables that needs to be restored
/// every time that a new scene is being loaded. 
/// </summary>
public class GlobalState : TFMonoBehaviourSingleton<GlobalState>
{
    public enum Backgrounds
    {
        None,
        POCHA_Green,
        POCHA_Red,
        POCHA_Blue
    }

    public enum ConnectionStates
    {
        online,
        offline
    }
	
	public enum LobbyTypes
	{
		PUBLIC,
		PRIVATE,
		JOIN_PRIVATE_LOCAL,
		CREATE_PRIVATE_LOCAL,
		JOIN_PRIVATE_ONLINE,
		CREATE_PRIVATE_ONLINE,
        JOIN_PRIVATE_BLUETOOTH,
        CREATE_PRIVATE_BLUETOOTH,
		OFFLINE
	}

    public enum TutorialCallers
    {
        MainMenu,
        Tutorial
    }

    #region Constant Values Definitions

    public const int GameVersion = 3;

    #endregion

    #region World Related variables

    [Header("PlayFab settings")]
    public string titleId;
    public int initialDeposit;
    public int quickGameCoinsAmount = 10;
    public PlayfabSync playfabSync;

    [Header("OpenIAB settings")]
    public string googlePlayKey;
    public string iOSKey;

    [Header("Push notifications settings")]
    public string googleProjectId;
    public string appleProjectId;

    [Header("Facebook share settings")]
    public string googlePlayURL; // This URL must be alive to make this game works correctly
    public string iTunesURL; // This URL must be alive to make this game works correctly
    public string thumbnailURL; // This URL must be alive to make this game works correctly

    [Header("In-game economy settings")]
    public int shareScoreCoins;
    public int shareAppCoins;
    public int dailyLoginCoins; // Initial assumption of the amount of coin for each daily login

    [Header("Colors")]
    public Color normalColor;
    public Color errorColor;

    #endregion
	
	#region In-game Related variables
	
	/// <summary>
	/// Starts at 2, and only the setter below changes it.
	/// </summary>
	private int offlineThinkingTime = 2;
    private FacebookManager facebookManager;
	private PushNotificationManager pushNotificationManager;

    private LoggedUser loggedUser;
    private List<CatalogItem> catalog;
    private List<PlayfabNew> news;
    private List<PlayerStats> lastGamePlayerRanking;

    private int paidAmount;
    private int numberOfPlayers;
    private Game.EGameLength gameLength;
    private bool isQuickMatch;
    private bool isMatchmakingFromMenu;

    private PochaErrors.EErrorType errorCode;
    private ConnectionStates connectionState;
    private LobbyTypes lobbyType;
    private string friendGameName;

    private DateTime gameplayInitialTime;
    private TutorialCallers tutorialCaller;

    // The FacebookManager is a custom service which can be accessed statically
    public FacebookManager FacebookManager
    {
        get { return facebookManager; }
    }
	
	// The PushNotificationManager is a custom service which can be accessed statically
    public PushNotificationManager PushNotificationManager
    {
        get { return pushNotificationManager; }
        set { pushNotificationManager = value; }
    }

    // The LoggedUser is a custom object designed so it could
    // be easily stored when a GlobalState variable is not null. The
    // getters need to be checked because if a LoggedUser instance needs
    // to be retrieved, a new instance must be created despite that it
    // could not be logged. 
    public LoggedUser LoggedUser
    {
        // Returns a fresh, unsaved LoggedUser when none is stored, so callers never get null, but
        // changes made to that fresh instance are lost because it is not assigned back to the
        // field.
        get { return loggedUser == null ? new LoggedUser() : loggedUser; }
        set { loggedUser = value; }
    }

    // The Catalog list containing all the items to be bought
    // in the main menu's "Buy" screen. 
    public List<CatalogItem> Catalog 
    {
        get { return catalog; }
        set { catalog = value; }
    }

    // News list stores the news offers that are published in the 
    // email template
    public List<PlayfabNew> News
    {
        get { return news; }
        set { news = value; }
    }

    // The LastGamePlayerRanking is a custom object which holds
    // the ranking top 5 players of the last game. It is stored
    // as a GlobalState variable since it could be retrieved 
    // every time that the main menu is loaded
    public List<PlayerStats> LastGamePlayerRanking 
    {
        get { return lastGamePlayerRanking; }
        set { lastGamePlayerRanking = value; }
    }

    // The ammount of coins that are paid to by player
    // to play one game
    public int PaidAmount
    {
        get { return paidAmount; }
        set { paidAmount = value; }
    }

    // The number of players who will play next match
    public int NumberOfPlayers 
    {
        get { return numberOfPlayers; }
        set { numberOfPlayers = value; }
    }

    // The length of the next match to be played 
    public Game.EGameLength GameLength 
    {
        get { return gameLength; }
        set { gameLength = value; }
    }

    // Enables to determine if the match that is being played by two players
    // was started with a matchmaking or a immediate game session connection.
    public bool IsQuickMatch 
    {
        get { return isQuickMatch; }
        set { isQuickMatch = value; }
    }

    // Enables show a proper message when matchmaking
    public bool IsMatchmakingFromMenu
    {
        get { return isMatchmakingFromMenu; }
        set { isMatchmakingFromMenu = value; }
    }

    // Enables show the proper error error depending on the code
    public PochaErrors.EErrorType ErrorCode
    {
        get { return errorCode; }
        set { errorCode = value; }
    }

    // Enables to determine the current connection state to
    // create logic depending on it.
    public ConnectionStates ConnectionState
    {
        get { return connectionState; }
        set { connectionState = value; }
    }

    // Enables to determine the current lobby type to create or 
    // join depending on user's desire 
    public LobbyTypes LobbyType
    {
        get { return lobbyType; }
        set { lobbyType = value; }
    }

    // Enables the possibility of a player to initiate a match
    // with the name set by himself.
    public string FriendGameName
    {
        get { return friendGameName; }
        set { friendGameName = value; }
    }

    public string CurrentLanguage
    {
        get { return PersistenceManager.GetLanguage(); }
        set { PersistenceManager.SetLanguage(value); }
    }
	
	// Stores the initial time of the first round of a session
    public DateTime GameplayInitialTime
    {
        get { return gameplayInitialTime; }
        set { gameplayInitialTime = value; }
    }

    // Stores the last caller previous to the Tutorial scene
    public TutorialCallers TutorialCaller
    {
        get { return tutorialCaller; }
        set { tutorialCaller = value; }
    }

    // Returns the current background that is selected by the user
    public Backgrounds CurrentBackground 
    {
        // The persisted int is cast straight to the enum, so the stored value must stay in step
        // with the member order None=0 through POCHA_Blue=3.
        get { return (Backgrounds)PersistenceManager.GetBackground(); }
        set { PersistenceManager.SetBackground((int)value); }
    }
	
	public int OfflineThinkingTime
	{ 
		get { return offlineThinkingTime; }
		set { offlineThinkingTime = value; }
    }
	
	#endregion

    #region MonoBehaviour automatic methods

    // Use this for initialization 
    protected override void Awake()
    {
        // Make this object singleton and do not destroy
        // between scene transitions
        base.Awake();

        // Set playfab params
        PlayFab.PlayFabSettings.TitleId = titleId;

        // Init global state variables required for gameplay
        facebookManager = new FacebookManager();
        // Loads the locally persisted user so a previous session survives an app restart; the
        // defaults below suit a quick five-player match until the menus change them.
        loggedUser = LoggedUser.LoadLocalUser();
        NumberOfPlayers = 5;
        GameLength = Game.EGameLength.Quick;
        IsQuickMatch = true;
        IsMatchmakingFromMenu = true;
        errorCode = PochaErrors.EErrorType.None;
    }

    // This code controls when the app process is suspended
    void OnApplicationPause(bool pauseStatus)
    {
        // If we already have created a PushNotificationManager, send the pause status
        if (pushNotificationManager != null)
        {
            // Only forwarded once a PushNotificationManager has been assigned, because nothing in
            // Awake creates one.
            pushNotificationManager.UpdateRouting(pauseStatus);
        }
    }

    #endregion

    #region LoggedUser

    public Sprite GetLoggedUserAvatar()
    {
        Sprite loggedUserAvatar = this.LoggedUser.SpritePicture;

        if (loggedUserAvatar == null)
        {
            // With no user picture, the avatar that ResourceLoader returns for an empty key is
            // used as the default image.
            loggedUserAvatar = ImageHelper.ConvertTexture2DToSprite(ResourceLoader.GetAvatar(String.Empty));
        }

        return loggedUserAvatar;
    }

    public string GetLoggedUserName()
    {
        // LoggedUser never returns null, so this check always passes; the empty-string fallback
        // below is what decides the name.
        if (this.LoggedUser != null)
        {
            // When there is no display name, the username is copied into it, so later calls return
            // the username directly.
            if (this.LoggedUser.DisplayName.Equals(String.Empty))
            {
                this.LoggedUser.DisplayName = this.LoggedUser.Username;
            }

            return this.LoggedUser.DisplayName;
        }

        return String.Empty;
    }

    #endregion

    #region Game Mode Methods

    public bool IsOnlinePublicGame()
    {
        return LobbyType == LobbyTypes.PUBLIC;
    }

    public bool IsLocalGame()
    {
        // A local game is either Wi-Fi or Bluetooth; OFFLINE, PRIVATE and the online lobby types
        // are not counted as local.
        return IsLocalWifiGame() || IsLocalBluetoothGame();
    }
    
	public bool IsOnlinePrivateGame()
    {
        return LobbyType == LobbyTypes.CREATE_PRIVATE_ONLINE || LobbyType == LobbyTypes.JOIN_PRIVATE_ONLINE;
    }

    public bool IsLocalBluetoothGame()
    {
        return LobbyType == LobbyTypes.CREATE_PRIVATE_BLUETOOTH || LobbyType == LobbyTypes.JOIN_PRIVATE_BLUETOOTH;
    }

    public bool IsLocalWifiGame()
    {
        return LobbyType == LobbyTypes.CREATE_PRIVATE_LOCAL || LobbyType == LobbyTypes.JOIN_PRIVATE_LOCAL;
    }

    #endregion

    #region Cards Resources utils

    public static Backgrounds GetBackgroundFromString(string background)
    {
        // A null or empty name falls back to the green background.
        if (string.IsNullOrEmpty(background))
        {
            background = Backgrounds.POCHA_Green.ToString();
        }

        Backgrounds backgrounds;
        try
        {
            // Enum.Parse is case-sensitive here, so the text must match a member name exactly, for
            // example "POCHA_Red".
            backgrounds = (Backgrounds)Enum.Parse(typeof(Backgrounds), background);
        }
        catch (ArgumentException)
        {
            // The assignment has no effect because the exception is rethrown, so an unknown name
            // always reaches the caller as an ArgumentException.
            backgrounds = Backgrounds.None;
            throw;
        }

        return backgrounds;
    }

    public CardsResources.Decks CurrentDeck
    {
        // The deck is stored as an int in the same way, so the order of CardsResources.Decks must
        // not change.
        get { return (CardsResources.Decks)PersistenceManager.GetDeck(); }
        set { PersistenceManager.SetDeck((int)value); }
    }

    #endregion

}
