/*
 * Main menu panel that shows the logged user's balance, level and invites, locks friends and
 * leaderboards behind a premium account, and grants coins. On start it grants the daily login
 * reward and refunds a paid entry after a server disconnect. Both go through UpdateEconomy, which
 * calls the server for premium users or applies the change locally otherwise, and both end in
 * HandleAddVirtualCurrencySuccess. GlobalState.ErrorCode links these steps: it picks the reward or
 * refund message and is cleared afterwards. Premium users also poll for game messages, and the
 * invite count drives the notification badge.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMainMenu : UIPanel
{
    // Main Menu
    [Header("Main Menu")]
    public Button exitButton;
    public GameObject closePopup;
    public Button friendsButton;
	public Button leaderboardsButton;
	public GameObject _NoLoggedButton;
	public GameObject _NoLoggedButton2;

    // In-game economy references
    [Header("In-game economy references")]
    public Text balanceText;

    // Message system
    [Header("Message system")]
    public UIMenuMessages messageSystem;

    [Header("QuickGame Prize Text")]
    public Text quickgamePrice;

    //Experience
    [Header("Experience")]
    public Text levelIndicator;

    //References to Notifications Indicator
    [Header("Notifications Indicator")]
    public GameObject notIndicator;        
    public Text notText;

    // Playfab references
    private PlayfabEconomy playfabEconomy;
    private PlayfabUser playfabUser;

    void Awake()
    {
        playfabEconomy = new PlayfabEconomy(false);
        // Created in Awake so OnEnable can subscribe before Start sends any request.
        playfabUser = new PlayfabUser(true);
    }
	
	void OnEnable()
	{
		// Non-premium users see the no-login overlays over the disabled friends and leaderboards
		// buttons.
		this._NoLoggedButton.SetActive (!GlobalState.Instance.LoggedUser.IsPremiumAccount ());
		this.friendsButton.interactable = GlobalState.Instance.LoggedUser.IsPremiumAccount ();
		
		this._NoLoggedButton2.SetActive (!GlobalState.Instance.LoggedUser.IsPremiumAccount ());
		this.leaderboardsButton.interactable = GlobalState.Instance.LoggedUser.IsPremiumAccount ();


        balanceText.text = GlobalState.Instance.LoggedUser.Inventory.VirtualCurrencyBalance.ToString();
        quickgamePrice.text = GlobalState.Instance.quickGameCoinsAmount.ToString();
        levelIndicator.text = GlobalState.Instance.LoggedUser.Statistics.Experience.Level.ToString();

        // Add delegates

        if (playfabEconomy != null)
        {            
            playfabEconomy.OnVirtualCurrencyOperationSuccess += HandleAddVirtualCurrencySuccess;
            playfabEconomy.OnVirtualCurrencyOperationFail += HandleAddVirtualCurrencyFail;
        }

        if (playfabUser != null)
        {
            playfabUser.OnUserDataSuccess += HandleUserDataSuccess;
            playfabUser.OnUserDataFail += HandleUserDataFail;

			playfabUser.OnCheckForGameInvitesComplete += OnCheckForGameInvitesComplete;
        }

        // Shows the last known invite count right away, before any poll completes.
        ShowInvitationNotifications();
    }
    
    void OnDisable()
    {
        // Remove delegates
        if (playfabEconomy != null)
        {
            // Mirrors the OnEnable subscriptions so a re-enabled panel does not receive each event
            // twice.
            playfabEconomy.OnVirtualCurrencyOperationSuccess -= HandleAddVirtualCurrencySuccess;
            playfabEconomy.OnVirtualCurrencyOperationFail -= HandleAddVirtualCurrencyFail;
        }

        if (playfabUser != null)
        {
            playfabUser.OnUserDataSuccess -= HandleUserDataSuccess;
            playfabUser.OnUserDataFail -= HandleUserDataFail;

			playfabUser.OnCheckForGameInvitesComplete -= OnCheckForGameInvitesComplete;
        }
    }

    // Logic ---------------------------

    void Start()
    {
        if (GlobalState.Instance.LoggedUser.IsPremiumAccount() && playfabUser != null)
        {
            playfabUser.InitGameMessages();
            // Polls every 30 seconds after a 1 second delay; the string must match the method name
            // CheckForGameMessages.
            InvokeRepeating("CheckForGameMessages", 1f, 30f);
        }
        // CheckGamification runs first, and on the first start of a day it resets ErrorCode to
        // None, so CheckForErrors then finds no error.
        CheckGamification();
        CheckForErrors();
    }

    public void CheckForGameMessages()
    {
        if (GlobalState.Instance.LoggedUser.IsPremiumAccount() && playfabUser != null)
        {
            playfabUser.CheckForGameMessages();
        }
    }

    private void CheckGamification()
    {
        DateTime lastLogin = GlobalState.Instance.LoggedUser.LastLogin;
        if (!TFDateUtils.IsToday(lastLogin))
        {
            // Cleared so the grant is reported as a daily reward and not as returned coins.
            GlobalState.Instance.ErrorCode = PochaErrors.EErrorType.None;
            UpdateEconomy(GlobalState.Instance.dailyLoginCoins);
            UpdateLastLogin();
        }
    }

    private void CheckForErrors()
    {
        PochaErrors.EErrorType errorType = GlobalState.Instance.ErrorCode;

        if (errorType != PochaErrors.EErrorType.None)
        {
            if (messageSystem != null)
            {
                messageSystem.ShowPochaErrorMessage(errorType);
            }

            bool errorHandled = false;
            // Only a server disconnect during an online public game refunds PaidAmount. ErrorCode
            // is left set, so the success handler reports returned coins and then clears it.
            if (errorType == PochaErrors.EErrorType.ServerClosedConnectionToClient
                && GlobalState.Instance.IsOnlinePublicGame())
            {
                // O el cliente se estaba movienco y el server le desconectó, o el cliente estaba en BG y el server le 
                // desconectó.
                errorHandled = true;

                // Return money:
                int amount = GlobalState.Instance.PaidAmount;
                UpdateEconomy(amount);
            }

            // Any other error is shown once and cleared here.
            if (!errorHandled)
            {
                GlobalState.Instance.ErrorCode = PochaErrors.EErrorType.None;
            }
        }
    }

    public void OnExitClicked()
    {
        closePopup.SetActive(true);
    }

    private void UpdateEconomy(int amount)
    {
        if (GlobalState.Instance.LoggedUser.IsPremiumAccount())
        {
            // Gives money to the user
            playfabEconomy.AddUserVirtualCurrency(amount);
        }
        else
        {
            // Doesn't has a valid account, just update the coins in the client
            int currentBalance = GlobalState.Instance.LoggedUser.Inventory.VirtualCurrencyBalance;
            // Without a server account the new balance is computed locally, so balance 50 and
            // amount 20 give 70, and then the same handler as a server success runs.
            HandleAddVirtualCurrencySuccess(amount, currentBalance + amount, true);
        }
    }

    private void UpdateLastLogin()
    {
        // DateTime.Today.ToString() uses the current culture's format and holds midnight of today.
        String todayStr = DateTime.Today.ToString();
        if (GlobalState.Instance.LoggedUser.IsPremiumAccount())
        {
            playfabUser.UpdateUserLastLogin(todayStr);
        }
        else
        {
            // Non-premium users skip the server and only update the local last login.
            HandleUserDataSuccess();
        }
    }

    // Playfab delegate -----------------------------------------

    void HandleAddVirtualCurrencySuccess(int amount, int balance, bool consumable)
    {
        // The balance argument replaces the local balance instead of being added to it, and the
        // user is saved before the UI is updated.
        TFUtils.TFLog("Add virtual currency succeeded (Amount=" + amount + ")");

        // Update balance locally:
        GlobalState.Instance.LoggedUser.Inventory.VirtualCurrencyBalance = balance;
        // Persist the data because it changed
        PersistenceManager.SaveLoggedUser(GlobalState.Instance.LoggedUser);

        // And update UI
        balanceText.text = balance.ToString();

        // Check extra coins:
        PochaErrors.EErrorType errorType = GlobalState.Instance.ErrorCode;
        // ErrorCode None means a daily reward and any other value means a refund; it is cleared
        // afterwards in both cases.
        if (errorType == PochaErrors.EErrorType.None)
        {
            messageSystem.CoinsDailyRewardMessage(amount);
        }
        else
        {
            messageSystem.CoinsReturnedMessage(amount);    
        }
        
        GlobalState.Instance.ErrorCode = PochaErrors.EErrorType.None;
    }

    void HandleAddVirtualCurrencyFail(string msg)
    {
        TFUtils.TFLog("Add virtual currency failed: " + msg);
    }

    void HandleUserDataSuccess()
    {
        // LastLogin is set to today locally whatever string was sent, so a later CheckGamification
        // on the same day grants nothing.
        TFUtils.TFLog("Last login date update succeeded");

        // Update last login
        GlobalState.Instance.LoggedUser.LastLogin = DateTime.Today;
        // Persist the data because it changed
        PersistenceManager.SaveLoggedUser(GlobalState.Instance.LoggedUser);
    }

    void HandleUserDataFail(string msg)
    {
        TFUtils.TFLog("Update last login date failed: " + msg);
    }

    // Playfab listeners

	private void OnCheckForGameInvitesComplete()
	{
		ShowInvitationNotifications();
	}

	// Implementation ------------------------------------
	private void ShowInvitationNotifications()
	{
	    // GameInvites is read statically from PlayfabUser. When there are invites the badge shows
	    // their count, but it is left unchanged if notText is missing.
	    if (PlayfabUser.GameInvites.Count > 0)
	    {
	        if (notIndicator != null && notText != null)
	        {
	            notIndicator.SetActive(true);
	            notText.text = PlayfabUser.GameInvites.Count.ToString();
	        }
	    }
	    else
        {
            if (notIndicator != null)
            {
                notIndicator.SetActive(false);
            }
        }
	}

	// UI Listeners -------------------------------------
	public void OnNoLoggedClicked()
	{
		this.messageSystem.InactiveFunctionMessage ();
	}
}
