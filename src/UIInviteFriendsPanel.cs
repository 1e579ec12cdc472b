/*
 * Lists the user's friends, each row with a button that invites that friend to the current online
 * game. OnEnable draws rows from the friend list cached on PlayfabUser, subscribes to its
 * completion events and asks for a fresh list, whose callback rebuilds the rows; OnDisable
 * unsubscribes. Sending uses the lobby manager's game info and also pushes a notification to the
 * friend.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using SmartLocalization;

/// <summary>
/// Shows the user friends and one button per friend that will send a game invite to the selected friend.
/// </summary>
public class UIInviteFriendsPanel : UIPanel 
{
    #region PUBLIC_ATTRIBUTES
    public GameObject FriendToInvitePrefab;
    public GameObject FriendsToInviteList;

    [Header("Message and Notifications system")]
    public UIMessagePopup messageSystem;
    #endregion

    #region PRIVATE ATTRIBUTES
    /// <summary>
    /// Rows created by AddFriendToUI, kept so ClearUIFriendList can remove them before a rebuild.
    /// </summary>
    private List<GameObject> friends;

    private PlayfabUser playfabUser;
    #endregion

    #region MONO_BEHAVIOUR_METHODS
    void Awake()
    {
        playfabUser = new PlayfabUser();
        friends = new List<GameObject>();
    }
    void OnEnable()
    {
        PopulateUIFriendList();

        if (playfabUser != null)
        {
            playfabUser.OnGetFriendListComplete += OnGetFriendListComplete;
            playfabUser.OnSendGameInviteToFriendComplete += OnSendGameInviteToFriendComplete;
        }

        RequestFriendList();
    }

    void OnDisable()
    {
        if (playfabUser != null)
        {
            playfabUser.OnGetFriendListComplete -= OnGetFriendListComplete;
            playfabUser.OnSendGameInviteToFriendComplete -= OnSendGameInviteToFriendComplete;
        }        
    }
    #endregion

    public void RequestFriendList()
    {
        if (playfabUser != null)
        {
            playfabUser.GetFriendsList(); 
        }
    }

    public void OnGetFriendListComplete()
    {
        PopulateUIFriendList();
    }

    /// <summary>
    /// Clears before adding so repeated refreshes don't duplicate friends; null cache entries are
    /// skipped.
    /// </summary>
    public void PopulateUIFriendList()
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

    public void OnSendGameInviteToFriend(string friendID)
    {
        // The cast gives null when the network manager is not a PochaLobbyManager, and then
        // neither the invite nor the notification is sent.
        PochaLobbyManager manager = NetworkManager.singleton as PochaLobbyManager;
        if (playfabUser != null && manager != null)
        {
            OnlineGameInfo gameInfo = manager.OnlineGameInfo;
            playfabUser.SendGameInviteToFriend(friendID, gameInfo);

            // push notification
            string notificationMessage = GlobalState.Instance.LoggedUser.Username + " " + LanguageManager.Instance.GetTextValue("ptg.pushnotification.message");
            // The notification goes to the same friend ID, with the sender's username and the
            // localized text as the message and a fixed title.
            string notificationTitle = "New game request";
            GlobalState.Instance.PushNotificationManager.SendPushNotification(friendID, notificationMessage, notificationTitle);
        }
    }

    /// <summary>
    /// Only failures are reported: ServiceUnavailable shows the no-connection text and any other
    /// error the generic one, through the message popup.
    /// </summary>
    public void OnSendGameInviteToFriendComplete(bool wasSuccessful, PlayfabUser.FriendErrors error = PlayfabUser.FriendErrors.None)
    {
        if (!wasSuccessful && messageSystem != null)
        {
            PochaErrors.EErrorType errorType;
            switch (error)
            {
                case PlayfabUser.FriendErrors.ServiceUnavailable:
                    errorType = PochaErrors.EErrorType.InviteFriendNoConnection;
                    break;

                default:
                    errorType = PochaErrors.EErrorType.GenericError;
                    break;
            }

            messageSystem.show(true, true, PochaErrors.GetErrorMessage(errorType), false, 3.0f);
        }
    }

    public void AddFriendToUI(string ID, string playerName)
    {
        GameObject go = Instantiate(FriendToInvitePrefab);
        if (go != null && FriendsToInviteList != null)
        {
            friends.Add(go);
            go.transform.SetParent(FriendsToInviteList.transform);
            // SetParent keeps world scale by default, so the local scale is reset to one to fit
            // the list.
            go.transform.localScale = Vector3.one;

            UIFriendToInviteListItem listItem = go.GetComponent<UIFriendToInviteListItem>();
            if (listItem != null)
            {
                // The row gets OnSendGameInviteToFriend as its callback, which sends the invite
                // for this friend's ID.
                listItem.InitItem(ID, playerName, OnSendGameInviteToFriend);
            }
        }
    }

    /// <summary>
    /// Calls Remove on every tracked row, then empties the list.
    /// </summary>
    void ClearUIFriendList()
    {
        foreach (GameObject item in friends)
        {
            if (item != null)
            {
                UIFriendToInviteListItem listItem = item.GetComponent<UIFriendToInviteListItem>();
                if (listItem != null)
                {
                    listItem.Remove();
                }
            }
        }
        friends.Clear();
    }
}
