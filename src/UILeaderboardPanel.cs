using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;

/// <summary>
/// Shows a global leaderboard and one around the player for a single statistic.
/// </summary>
public class UILeaderboardPanel : UIPanel
{
    #region PUBLIC ATTRIBUTES
    public GameObject globalLeaderboardListContainer;
    public GameObject aroundLeaderboardListContainer;
    public GameObject leaderboardListItemPrefab;

    public string StatName
    {
        get
        {
            return this.statName;
        }

        set
        {
            this.statName = value;
        }
    }
    #endregion

    #region PRIVATE ATTRIBUTES
    private string statName;

    private PlayfabUser playfabUser;
    /// <summary>
    /// Rows waiting for a display name, keyed by player id and board, since one player can be on
    /// both boards.
    /// </summary>
    private Dictionary<string, UILeaderboardListItem> pendingDisplayNameUsers = new Dictionary<string, UILeaderboardListItem>();
    #endregion

    #region METHODS

    /// <summary>
    /// Used when the boards are shown for the first time.
    /// </summary>
    /// <param name="statName"></param>
    public void Init(string statName)
    {
        StatName = statName;
        playfabUser = new PlayfabUser();
        playfabUser.OnUserDataFail += HandleUserDataFail;
        playfabUser.OnOtherUserDataSuccess += HandleUserDataSuccess;
    }

    /// <summary>
    /// Populates the global leaderboard in the UI.
    /// </summary>
    public void PopulateGlobalLeaderboard(List<PlayerLeaderboardEntry> globalLeaderboard)
    {
        Populate(globalLeaderboardListContainer, globalLeaderboard, true);
    }

    /// <summary>
    /// Populates the around leaderboard in the UI.
    /// </summary>
    public void PopulateAroundLeaderboard(List<PlayerLeaderboardEntry> aroundLeaderboard)
    {
        Populate(aroundLeaderboardListContainer, aroundLeaderboard, false);
    }

    /// <summary>
    /// Populates a leaderboard boat in the UI.
    /// </summary>
    private void Populate(GameObject leaderboardListContainer, List<PlayerLeaderboardEntry> leaderboard, bool isGlobal)
    {
        // Rows are only appended; calling this again on the same container adds a second set.
        if (leaderboardListContainer == null || leaderboardListItemPrefab == null || leaderboard == null)
            return;

        foreach (PlayerLeaderboardEntry entry in leaderboard)
        {
            // Instantite the prefab
            GameObject go = GameObject.Instantiate(leaderboardListItemPrefab);
            UILeaderboardListItem item = go.GetComponent<UILeaderboardListItem>();

            if (item != null)
            {
                bool isPlayer = (entry.PlayFabId == PlayfabManager.PlayfabId);
                // Positions from the server start at zero, so position 0 is shown as 1.
                int position = entry.Position + 1;
                string playerName;
                if (entry.DisplayName == null || entry.DisplayName.Equals(string.Empty))
                {
                    // Without a display name a placeholder is shown until the user name is retrieved.
                    playerName = "Facebook_" + entry.PlayFabId;

                    // The user name is requested here and set when it arrives.
                    pendingDisplayNameUsers.Add(GetKey(entry.PlayFabId, isGlobal), item);
                    playfabUser.RetrieveOtherUserData(entry.PlayFabId, isGlobal);
                }
                else if (entry.DisplayName != null && entry.DisplayName.Split(' ').Length > 0)
                {
                    // Get the displayname without the lastname
                    playerName = entry.DisplayName.Split(' ')[0];
                }
                else
                {
                    // Get the fullname
                    playerName = entry.DisplayName;
                }


                int stat = entry.StatValue;

                item.Init(isPlayer, position, playerName, stat);
            }
            go.transform.SetParent(leaderboardListContainer.transform);
            go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        }
        // Add a plain object at the bottom of the container so that the last element
        // doesn't look cropped in the scroll areas.
        GameObject spacer = GameObject.Instantiate(leaderboardListItemPrefab);
        spacer.transform.SetParent(leaderboardListContainer.transform);
        spacer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// Called when a user name by input playfabId was successfully retrieved.
    /// </summary>
    private void HandleUserDataSuccess(string playfabId, string displayName, bool isGlobal)
    {
        UILeaderboardListItem item;
        // The item stays in the dictionary after the name arrives.
        if (pendingDisplayNameUsers.TryGetValue(GetKey(playfabId, isGlobal), out item))
        {
            item.nameField.text = displayName;
        }
    }

    /// <summary>
    /// Called when a user name by input playfabId was not successfully retrieved.
    /// </summary>
    private void HandleUserDataFail(string msg)
    {
        TFUtils.TFLogError("Error when retrieving FB user public info");
    }

    /// <summary>
    /// Is used a key for the item that contains the user leaderboard info.
    /// </summary>
    private string GetKey(string playfabId, bool isGlobal)
    {
        // For example id "AB12" on the global board gives "AB12_True".
        return playfabId + "_" + isGlobal;
    }

    #endregion
}
