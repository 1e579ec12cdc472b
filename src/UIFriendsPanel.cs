/*
 * Runs the friends screen: three switchable panels list friends, friend requests and game
 * invitations, with each row built from a prefab and kept in a list so it can be removed later.
 * OnEnable first draws rows from the lists cached on PlayfabUser, then subscribes to PlayfabUser's
 * completion events and asks the service for fresh data, whose callbacks rebuild the rows;
 * OnDisable drops those subscriptions. Removing a friend goes through a confirm popup, and the row
 * goes before the service answers. Accepting a game invite removes it on the service and, once
 * that call reports back, raises OnFriendGameInviteAccepted with the inviting player's ID.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using SmartLocalization;

public class UIFriendsPanel : UIPanel
{
    /// <summary>
    /// Selects which of the three panels ChangePanel shows.
    /// </summary>
    private enum PanelTypes
    {
        MY_FRIENDS,
        PLAY_REQUESTS,
        FRIEND_REQUESTS
    }

    #region PUBLIC_ATTRIBUTES

    /// <summary>
    /// Its OnSendFriendRequest is routed to SendFriendRequest while the panel is enabled.
    /// </summary>
    public UIInvitePopup invitePopup;
    public UIConfirmRemovePopup removePopup;

    public Text toInviteTxt;
    public Text usernameLabel;

    [Header("Panel Toggles")]
    public Toggle myFriendsToggle;
    public Toggle friendRequestsToggle;
    public Toggle playRequestsToggle;

    [Header("MyFriends")]
    public GameObject FriendListItemPrefab;
    public GameObject friendList;
    
    public GameObject myfriendsPanel;
    public Button addFriendButton;

    [Header("Requests")]
    public GameObject InvitationListItemPrefab;
    public GameObject friendRequestList;
    public GameObject friendRequestPanel;

    public GameObject playRequestList;
    public GameObject playRequestPanel;

    public GameObject gamesInfoContainer;

    [Header("Message and Notifications system")]
    public UIMenuMessages messageSystem;

    [Header("Notifications Indicator")]
    public GameObject notIndicator;
    public Text notText;

    [Header("Accepting Invite Cover")]
    public GameObject cover;

    #endregion

    #region PRIVATE_ATTRIBUTES
    /// <summary>
    /// Rows instantiated for each list, kept so the clear and remove methods can find them and call
    /// Remove on them.
    /// </summary>
    private List<GameObject> friends;
    private List<GameObject> friendRequests;
    private List<GameObject> playRequests;

    /// <summary>
    /// Localized prefix set in OnChangeLanguage and placed before the username for premium
    /// accounts.
    /// </summary>
    private string usernameTitle;

    private PlayfabUser playfabUser;
    /// <summary>
    /// Set by OnGameInviteAccepted and read in OnRemoveGameInviteComplete, so removing a rejected
    /// invite raises no event; both are reset in OnEnable.
    /// </summary>
    private bool gameInviteAccepted;
    private string gameInviteID;
    #endregion

    #region DELEGATES
    /// <summary>
    /// Raised with the inviting player's ID after an accepted invite has been removed on the
    /// service.
    /// </summary>
    public delegate void OnGameInviteAcceptedDelegate(string friendID);
    public event OnGameInviteAcceptedDelegate OnFriendGameInviteAccepted;

    public delegate void OnCreateGameDelegate();
    public event OnCreateGameDelegate OnCreateGame;
    #endregion

    #region MONO_BEHAVIOUR_METHODS
    /// <summary>
    /// Awake runs before OnEnable, so the lists and PlayfabUser exist by the time OnEnable draws
    /// the rows.
    /// </summary>
    void Awake()
    {
        playfabUser = new PlayfabUser();
        friends = new List<GameObject>();
        friendRequests = new List<GameObject>();
        playRequests = new List<GameObject>();
    }

    // Use this for initialization
    public void OnEnable()
    {
        LanguageManager languageManager = LanguageManager.Instance;
        // The handler is subscribed before ChangeLanguage is called, so any OnChangeLanguage
        // raised by that call fills usernameTitle before the label below uses it.
        languageManager.OnChangeLanguage += OnChangeLanguage;
        // bring the correct language
        languageManager.ChangeLanguage(GlobalState.Instance.CurrentLanguage);

        // Draws rows from data already cached on PlayfabUser so the panel is not empty while the
        // requests at the end are pending.
        PopulateUIFriendList();
        PopulateUIGameInvitesList();
        // Drops any accepted invite left from an earlier opening so an unrelated invite removal
        // cannot raise OnFriendGameInviteAccepted.
        gameInviteAccepted = false;
        gameInviteID = string.Empty;

        // These subscriptions pair with the removals in OnDisable, so each enable adds one handler
        // and each disable takes it away.
        if (playfabUser != null)
        {
            playfabUser.OnGetFriendListComplete += OnGetFriendListComplete;
            playfabUser.OnAddFriendComplete += OnAddFriendComplete;
            playfabUser.OnRemoveFriendComplete += OnRemoveFriendComplete;
            playfabUser.OnCheckForGameInvitesComplete += OnCheckForGameInvitesComplete;
            playfabUser.OnRemoveGameInviteComplete += OnRemoveGameInviteComplete;
        }

        if (invitePopup != null)
        {
            invitePopup.OnSendFriendRequest += SendFriendRequest;
        }

		// Only premium accounts see their username and the invite text; for other accounts both
		// are hidden.
		if (GlobalState.Instance.LoggedUser.IsPremiumAccount ())
		{
			usernameLabel.text = usernameTitle + GlobalState.Instance.LoggedUser.Username;
		}
		else
		{
			toInviteTxt.gameObject.SetActive (false);
			usernameLabel.gameObject.SetActive (false);
		}

        // The answers arrive through the handlers subscribed above, which rebuild the rows.
        RequestFriendList();
        RequestGameInvitesList();
    }    

    /// <summary>
    /// Resets to the My Friends panel and its toggle before hiding, so the next opening starts
    /// there.
    /// </summary>
    public override void Hide()
    {
        ChangePanel(PanelTypes.MY_FRIENDS);
        myFriendsToggle.isOn = true;
        friendRequestsToggle.isOn = false;
        playRequestsToggle.isOn = false;
        base.Hide();
    }

    public void OnDisable()
    {
        // Pairs with the subscription made in OnEnable, and runs only while a LanguageManager
        // instance exists.
        if (LanguageManager.HasInstance)
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;

        if (playfabUser != null)
        {
            playfabUser.OnGetFriendListComplete -= OnGetFriendListComplete;
            playfabUser.OnAddFriendComplete -= OnAddFriendComplete;
            playfabUser.OnRemoveFriendComplete -= OnRemoveFriendComplete;
            playfabUser.OnCheckForGameInvitesComplete -= OnCheckForGameInvitesComplete;
            playfabUser.OnRemoveGameInviteComplete -= OnRemoveGameInviteComplete;
        }

        if (invitePopup != null)
        {
            invitePopup.OnSendFriendRequest -= SendFriendRequest;
        }

    }
    #endregion

    /// <summary>
    /// The answer arrives through OnGetFriendListComplete, but only while the panel is enabled and
    /// subscribed.
    /// </summary>
    public void RequestFriendList()
    {
        if (playfabUser != null)
        {
            playfabUser.GetFriendsList();
        }
    }

    /// <summary>
    /// The answer arrives through OnCheckForGameInvitesComplete, which rebuilds the play request
    /// rows and the badge.
    /// </summary>
    public void RequestGameInvitesList()
    {
        if (playfabUser != null)
        {
            playfabUser.CheckForGameInvites();
        }
    }

    public void SendFriendRequest(string nameOrEmail)
    {
        if (playfabUser != null)
        {
            bool isEmail = nameOrEmail.Contains("@");
            if (isEmail)
            {
                playfabUser.AddFriend(null, null, nameOrEmail);
            }
            else
            {
                playfabUser.AddFriend(null, nameOrEmail, null);
            }
        }
    }

    /// <summary>
    /// On success the friend list is requested again so the new friend appears. On failure the
    /// service error is mapped to a message, e.g. PlayerNotFound shows AddFriendDoesNotExist, and
    /// any error without its own case shows GenericError; nothing shows when messageSystem is
    /// unset.
    /// </summary>
    public void OnAddFriendComplete(bool wasSuccessful, PlayfabUser.FriendErrors error = PlayfabUser.FriendErrors.None)
    {
        if (wasSuccessful)
        {
            RequestFriendList();
        }
        else if (messageSystem != null)
        {
            PochaErrors.EErrorType errorType;
            switch (error)
            {
                case PlayfabUser.FriendErrors.PlayerAlreadyFriend:
                    errorType = PochaErrors.EErrorType.AddFriendAlreadyFriend;
                    break;

                case PlayfabUser.FriendErrors.PlayerNotFound:
                    errorType = PochaErrors.EErrorType.AddFriendDoesNotExist;
                    break;

                case PlayfabUser.FriendErrors.ServiceUnavailable:
                    errorType = PochaErrors.EErrorType.AddFriendNoConnection;
                    break;

                default:
                    errorType = PochaErrors.EErrorType.GenericError;
                    break;
            }

            messageSystem.ShowPochaErrorMessage(errorType);            
        }
    }

    /// <summary>
    /// Success needs no work here, because OnRemoveFriendConfirmed has already removed the row.
    /// </summary>
    public void OnRemoveFriendComplete(bool wasSuccessful, PlayfabUser.FriendErrors error = PlayfabUser.FriendErrors.None)
    {
        if (!wasSuccessful)
        {
            if (messageSystem != null)
            {
                PochaErrors.EErrorType errorType;
                switch (error)
                {
                    case PlayfabUser.FriendErrors.ServiceUnavailable:
                        errorType = PochaErrors.EErrorType.RemoveFriendNoConnection;
                        break;

                    default:
                        errorType = PochaErrors.EErrorType.GenericError;
                        break;
                }

                messageSystem.ShowPochaErrorMessage(errorType);                
            }

            // Rebuilds the rows from the cached friends, which brings the removed row back if the
            // cache still holds that friend.
            PopulateUIFriendList();
        }
    }

    public void OnGetFriendListComplete()
    {
        PopulateUIFriendList();
    }

    /// <summary>
    /// Replaces every row: the old ones are cleared first so repeated calls don't duplicate
    /// friends, and null cache entries are skipped.
    /// </summary>
    void PopulateUIFriendList()
    {
        if (playfabUser != null)
        {
            ClearUIFriendList();
            foreach (FriendInfo friend in PlayfabUser.Friends)
            {
                if (friend != null)
                {
                    AddFriendToUI(friend.FriendPlayFabId, friend.Username);
                }                
            }            
        }
    }

    public void OnCheckForGameInvitesComplete()
    {
        PopulateUIGameInvitesList();
    }

    /// <summary>
    /// Only play request rows are rebuilt here and friend request rows are left alone; the badge is
    /// updated even when playfabUser is null.
    /// </summary>
    void PopulateUIGameInvitesList()
    {
        if (playfabUser != null)
        {
            ClearUIGameInvitesList();
            foreach (GameInviteInfo gameInvite in PlayfabUser.GameInvites)
            {
                AddRequest(gameInvite.playerID, gameInvite.playerName, UIRequestItem.RequestTypes.PLAY);
            }
        }

        ShowInvitationNotifications();
    }

    /// <summary>
    /// Calculates and show the notifications indicator.
    /// </summary>
    private void ShowInvitationNotifications()    
    {
        // E.g. three pending invites show the badge with "3"; with none the badge is hidden. The
        // count is written only when both the badge and its text are assigned.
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
    /// <summary>
    /// Each row gets RemoveFriend as its callback, so removing from a row opens the confirm popup.
    /// </summary>
    public void AddFriendToUI(string id, string name)
    {
        GameObject go = Instantiate(FriendListItemPrefab);
        friends.Add(go);
        // SetParent keeps world scale by default, so the local scale is reset to one to match the
        // list's layout.
        go.transform.SetParent(friendList.transform);
        go.transform.localScale = Vector3.one;

        UIFriendListItem listItem = go.GetComponent<UIFriendListItem>();
        if (listItem != null)
        {
            listItem.InitItem(id, name, false, RemoveFriend);
        }
    }

    /// <summary>
    /// Loads and opens the confirmRemoveFriend popup.
    /// </summary>
    public void RemoveFriend(string friendID, string friendName)
    {
        // OnRemoveFriendConfirmed is passed as the popup's callback and gets back the friend's ID;
        // nothing happens when removePopup is unset.
        if (removePopup != null)
        {
            removePopup.Open(friendID, friendName, OnRemoveFriendConfirmed);
        }        
    }

    /// <summary>
    /// Called when the user accepts to remove the friend.
    /// </summary>
    public void OnRemoveFriendConfirmed(string id)
    {
        // Finds the first row with a matching ID, asks the service to remove that friend, then
        // removes the row without waiting for the reply; a failure is handled in
        // OnRemoveFriendComplete.
        foreach (GameObject item in friends)
        {
            if (item != null)
            {
                UIFriendListItem listItem = item.GetComponent<UIFriendListItem>();
                if (listItem != null)
                {
                    if (id.Equals(listItem.FriendID))
                    {
                        if (playfabUser != null)
                        {
                            playfabUser.RemoveFriend(listItem.FriendID);
                        }

                        int index = friends.IndexOf(item);
                        listItem.Remove();
                        friends.RemoveAt(index);
                        // Leaving the loop right after RemoveAt is required, because changing a
                        // List during foreach makes the next iteration throw
                        // InvalidOperationException.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Calls Remove on every tracked row, then empties the list so it tracks none.
    /// </summary>
    void ClearUIFriendList()
    {
        foreach (GameObject item in friends)
        {
            if (item != null)
            {
                UIFriendListItem listItem = item.GetComponent<UIFriendListItem>();
                if (listItem != null)
                {
                    listItem.Remove();
                }
            }
        }        
        friends.Clear();
    }

    /// <summary>
    /// Adds a new request to the matching request list by instantiating an InvitationListItemPrefab.
    /// </summary>
    public void AddRequest(string id, string username, UIRequestItem.RequestTypes type)
    {
        // Each request becomes a row under the list for its type: play rows go to playRequests and
        // friendship rows to friendRequests. The row's accept and reject events are wired to the
        // game invite handlers.
        GameObject go = Instantiate(InvitationListItemPrefab);
        switch (type)
        {
            case UIRequestItem.RequestTypes.PLAY:
                playRequests.Add(go);
                go.transform.SetParent(playRequestList.transform);
                break;

            case UIRequestItem.RequestTypes.FRIENDSHIP:
                friendRequests.Add(go);
                go.transform.SetParent(friendRequestList.transform);
                break;
        }
       
        // Same reset as in AddFriendToUI, because reparenting keeps world scale.
        go.transform.localScale = Vector3.one;

        UIRequestItem listItem = go.GetComponent<UIRequestItem>();
        if (listItem != null)
        {
            listItem.InitItem(id, username, type);
            listItem.OnRequestAccepted += OnGameInviteAccepted;
            listItem.OnRequestRejected += OnGameInviteRejected;
        }
    }

    /// <summary>
    /// Searches friend requests first and play requests only if nothing matched, removing at most
    /// one row with the given ID; each loop breaks right after RemoveAt for the same reason as in
    /// OnRemoveFriendConfirmed.
    /// </summary>
    public void RemoveRequest(string id)
    {
        bool found = false;
        foreach (GameObject item in friendRequests)
        {
            if (item != null)
            {
                UIRequestItem listItem = item.GetComponent<UIRequestItem>();
                if (listItem != null && id.Equals(listItem.RequestID))
                {
                    int index = friendRequests.IndexOf(item);
                    listItem.Remove();
                    friendRequests.RemoveAt(index);

                    found = true;
                    break;
                }
            }
        }
        
        if (!found)
        {
            foreach (GameObject item in playRequests)
            {
                if (item != null)
                {
                    UIRequestItem listItem = item.GetComponent<UIRequestItem>();
                    if (listItem != null && id.Equals(listItem.RequestID))
                    {
                        int index = playRequests.IndexOf(item);
                        listItem.Remove();
                        playRequests.RemoveAt(index);

                        found = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears only the play request rows; friend request rows stay.
    /// </summary>
    public void ClearUIGameInvitesList()
    {
        foreach (GameObject invite in playRequests)
        {
            if (invite != null)
            {
                UIRequestItem listItem = invite.GetComponent<UIRequestItem>();
                if (listItem != null)
                {
                    listItem.Remove();
                }
            }
        }

        playRequests.Clear();
    }

    /// <summary>
    /// Called when a game invitation is accepted.
    /// </summary>
    /// <param name="playerID"></param>
    public void OnGameInviteAccepted(string playerID)
    {
        // Stores the inviting player so OnRemoveGameInviteComplete can raise
        // OnFriendGameInviteAccepted with that ID once the service replies.
        gameInviteAccepted = true;
        gameInviteID = playerID;

        RemoveRequest(playerID);

        if (playfabUser != null)
        {
            playfabUser.RemoveGameInvite(playerID);
        }

        cover.SetActive(true);
    }

    /// <summary>
    /// Unlike acceptance, this leaves gameInviteAccepted false, so the removal reply raises no
    /// event; the badge is recomputed from PlayfabUser.GameInvites.
    /// </summary>
    public void OnGameInviteRejected(string playerID)
    {
        RemoveRequest(playerID);

        if (playfabUser != null)
        {
            playfabUser.RemoveGameInvite(playerID);
        }

        ShowInvitationNotifications();
    }

    /// <summary>
    /// Called after deleting the game invite from the user.
    /// </summary>
    public void OnRemoveGameInviteComplete(bool wasSuccessful)
    {
        // Whether the event is raised depends on gameInviteAccepted alone, and it carries the ID
        // stored by OnGameInviteAccepted.
        if (gameInviteAccepted)
        {
            if (OnFriendGameInviteAccepted != null)
            {
                OnFriendGameInviteAccepted(gameInviteID);
            }
        }
    }

    /// <summary>
    /// Called when the add friend button is clicked.
    /// </summary>
    public void OnAddFriendClicked()
    {
        if (invitePopup != null)
        {
            invitePopup.Open();
        }
    }

    /// <summary>
    /// Called when the create game button is clicked.
    /// </summary>
    public void OnCreateGameClicked()
    {
        // Deactivating first runs OnDisable, so the PlayfabUser handlers are already unsubscribed
        // when listeners of OnCreateGame react.
        gameObject.SetActive(false);
        if (OnCreateGame != null)
        {
            OnCreateGame();
        }
    }

    public void ShowMyFriends()
    {
        ChangePanel(PanelTypes.MY_FRIENDS);
    }

    public void ShowFriendRequests()
    {
        ChangePanel(PanelTypes.FRIEND_REQUESTS);
    }

    public void ShowPlayRequests()
    {
        ChangePanel(PanelTypes.PLAY_REQUESTS);
    }

    /// <summary>
    /// Hides all three panels, the add friend button and the games info, then shows the panel for
    /// the type: the add friend button appears only with My Friends and the games info only with
    /// play requests.
    /// </summary>
    void ChangePanel(PanelTypes type)
    {
        myfriendsPanel.SetActive(false);
        friendRequestPanel.SetActive(false);
        playRequestPanel.SetActive(false);
        addFriendButton.gameObject.SetActive(false);
        gamesInfoContainer.SetActive(false);

        switch (type)
        {
            case PanelTypes.MY_FRIENDS:
                myfriendsPanel.SetActive(true);
                addFriendButton.gameObject.SetActive(true);
                break;

            case PanelTypes.PLAY_REQUESTS:
                playRequestPanel.SetActive(true);
                gamesInfoContainer.SetActive(true);
                break;

            case PanelTypes.FRIEND_REQUESTS:
                friendRequestPanel.SetActive(true);
                break;
        }
    }

    #region LANGUAGE
    /// <summary>
    /// Called when the language has to be changed
    /// </summary>
    private void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        // Stores the translated title with ": " appended; OnEnable puts it in front of the
        // username.
        usernameTitle = thisLanguageManager.GetTextValue("ptg.UIPanelProfile.usernameTitle") + ": ";        
    }
    #endregion
}
