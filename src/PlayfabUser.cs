/*
 * Loads the signed-in player's profile, statistics, inventory and achievements according to the
 * login method, writes single profile fields back as PlayFab user data, and manages the friend
 * list and game invites. Most public methods start an asynchronous PlayFab call and report back
 * through this class's events from the success or error callback, so callers must subscribe before
 * calling. Every full profile load ends in LoggedUser.Login on the global state, and every write
 * failure is queued on playfabSync for a later retry. Friends and invites are cached in static
 * lists shared by every instance. Invites live in a shared group named by the player's ID plus a
 * suffix: cloud script is asked to message it from the sender's side, and it is read and pruned
 * here.
 */
using System.Collections.Generic;

using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;

using System.Linq;

using System.Collections;

public class PlayfabUser : PlayfabManager
{
    /// <summary>
    /// Backing store for Friends. It is static, so every PlayfabUser instance reads and rebuilds
    /// the same list, and the property creates it on first access.
    /// </summary>
    private static List<FriendInfo> friends;
    /// <summary>
    /// Backing store for GameInvites. It is static and shared like friends, and it is filled only
    /// by OnCheckForGameInvitesCompleted.
    /// </summary>
    private static List<GameInviteInfo> gameInvites;

    /// <summary>
    /// Receives the message that GetErrorData resolves from a PlayFab error code inside
    /// HandleError.
    /// </summary>
    public delegate void FailedUserDataHandler(string msg);

    /// <summary>
    /// A narrowed view of PlayFab errors for the friend and invite callbacks.
    /// GetFriendErrorFromPlayfabError maps every unrecognised code, and a null error, to None, so
    /// None on a failed call means an unclassified failure rather than success.
    /// </summary>
    public enum FriendErrors
    {
        None,
        PlayerAlreadyFriend,
        PlayerNotFound,
        ServiceUnavailable
    };

    public delegate void OnGetFriendListCompleteDelegate();

    /// <summary>
    /// wasSuccessful carries the outcome, and error is only set to something other than None on the
    /// failure path.
    /// </summary>
    public delegate void OnAddFriendCompleteDelegate(bool wasSuccessful, FriendErrors error = FriendErrors.None);

    public delegate void OnRemoveFriendCompleteDelegate(bool wasSuccessful, FriendErrors error = FriendErrors.None);

    public delegate void OnSendGameInviteToFriendCompleteDelegate(bool wasSuccessful, FriendErrors error = FriendErrors.None);

    public delegate void OnCheckForGameInvitesCompleteDelegate();

    public delegate void OnRemoveGameInviteCompleteDelegate(bool wasSuccessful);

    /// <summary>
    /// isGlobal is not used here; RetrieveOtherUserData passes it from its caller to the handler
    /// unchanged.
    /// </summary>
    public delegate void SuccessOtherUserDataHandler(string playfabId, string displayName, bool isGlobal);
    public delegate void SuccessUserDataHandler();

    /// <summary>
    /// Raised after the own profile is loaded by any login path and also after every successful
    /// UpdateUserData write, so a handler cannot tell a load from a save by this event alone.
    /// </summary>
    public event SuccessUserDataHandler OnUserDataSuccess;
    public event SuccessOtherUserDataHandler OnOtherUserDataSuccess;
    /// <summary>
    /// Raised by HandleError for both profile load failures and write failures.
    /// </summary>
    public event FailedUserDataHandler OnUserDataFail;

    /// <summary>
    /// Raised after both success and failure of GetFriendsList with no flag, so handlers should
    /// read Friends rather than assume it was refreshed.
    /// </summary>
    public event OnGetFriendListCompleteDelegate OnGetFriendListComplete;
    public event OnAddFriendCompleteDelegate OnAddFriendComplete;
    public event OnRemoveFriendCompleteDelegate OnRemoveFriendComplete;
    public event OnSendGameInviteToFriendCompleteDelegate OnSendGameInviteToFriendComplete;
    /// <summary>
    /// Raised only after a successful read of the invites group; the error path and non-premium
    /// accounts in CheckForGameMessages never raise it.
    /// </summary>
    public event OnCheckForGameInvitesCompleteDelegate OnCheckForGameInvitesComplete;
    public event OnRemoveGameInviteCompleteDelegate OnRemoveGameInviteComplete;

    /// <summary>
    /// Never returns null. OnGetFriendsListComplete replaces the backing list with a sorted copy,
    /// so a reference held from an earlier read can go stale.
    /// </summary>
    public static List<FriendInfo> Friends
    {
        get
        {
            if (friends == null)
            {
                friends = new List<FriendInfo>();
            }
            return friends;
        }
    }
    /// <summary>
    /// Never returns null. It is cleared and refilled each time an invite check returns a result.
    /// </summary>
    public static List<GameInviteInfo> GameInvites
    {
        get
        {
            if (gameInvites == null)
            {
                gameInvites = new List<GameInviteInfo>();
            }
            return gameInvites;
        }
    }
    /// <summary>
    /// These suffixes are appended to a PlayFab ID to form shared group IDs. They are static so
    /// that the ID of another player's group can be built, as SendGameInviteToFriend and
    /// SendFriendRequest do.
    /// </summary>
    protected static string InvitesSharedGroupSuffix { get { return "_messages"; } }
    protected static string FriendRequestsSharedGroupSuffix { get { return "_friendRequests"; } }
    /// <summary>
    /// The shared group ID for this player's own invites: an ID of AB12 gives AB12_messages. It
    /// depends on playfabId being set by the base class, and a null ID yields just the suffix,
    /// since C# concatenation treats null as empty.
    /// </summary>
    protected string InvitesSharedGroupKey { get { return playfabId + InvitesSharedGroupSuffix; } }
    protected string FriendRequestsSharedGroupKey { get { return playfabId + FriendRequestsSharedGroupSuffix; } }

    /// <summary>
    /// inBackground is passed to the base constructor unchanged.
    /// </summary>
    public PlayfabUser(bool inBackground = false) : base(inBackground) { }

    /// <summary>
    /// Reads another player's user data but uses only the display name at userDataKeys index 4. It
    /// reports the name through OnOtherUserDataSuccess and never touches LoggedUser.
    /// </summary>
    public void RetrieveOtherUserData(string otherPlayfabId, bool isGlobal)
    {
        HandleInit("DATA", "Retrieving other user info...");
        GetUserDataRequest requestGetUserData =
            new GetUserDataRequest
            {
                Keys = userDataKeys,
                PlayFabId = otherPlayfabId
            };

        PlayFabClientAPI.GetUserData(requestGetUserData,
            (result) =>
            {
                // A missing key yields an empty display name and still counts as success.
                string displayName = TryGetStringValue(result.Data, userDataKeys[4], string.Empty);
                HandleSuccess("DATA", "Success retrieving other user info...",
                    otherPlayfabId, displayName, isGlobal);
            },
            (error) =>
            {
                HandleError("DATA", "Error retrieving other user info...", error.Error);
            }
            );
    }
    /// <summary>
    /// Dispatches on the login method already stored on LoggedUser, so it must run after login has
    /// set that method. Guest and any unlisted method both take the local guest path, which makes
    /// no network call.
    /// </summary>
    public void RetrieveUserData()
    {
        switch (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.LoginMethod)
        {
            case LoginMethod.Facebook:
                RetrieveUserFacebookData();
                break;
            case LoginMethod.Custom:
                RetrieveUserCustomData();
                break;
            case LoginMethod.Guest:
            default:
                RetrieveUserGuestData();
                break;
        }
    }

    /// <summary>
    /// Serves as the entry point and also as the handler for the Facebook manager's success and
    /// fail events. The else branch is the callback path, where a null result means failure. The
    /// method subscribes itself before requesting data and unsubscribes in the callback, so each
    /// request is handled once and handlers do not pile up across calls.
    /// </summary>
    private void RetrieveUserFacebookData(bool firstTime = true, IDictionary<string, object> result = null)
    {
        FacebookManager facebookManager = TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager;
        if (firstTime)
        {
            HandleInit("DATA", "Retrieving user Facebook info...");

            facebookManager.OnFacebookDataSuccess += RetrieveUserFacebookData;
            facebookManager.OnFacebookDataFail += RetrieveUserFacebookData;
            facebookManager.RetrieveUserData();
        }
        else
        {
            facebookManager.OnFacebookDataSuccess -= RetrieveUserFacebookData;
            facebookManager.OnFacebookDataFail -= RetrieveUserFacebookData;

            if (result == null)
            {
                HandleError("DATA", "Error retrieving user Facebook info.", PlayFabErrorCode.AccessTokenDeleted);
                return;
            }
            // RememberLogin is set only once Facebook data has actually arrived.
            TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.RememberLogin = true;

            // The username is built from at most eight characters of the Facebook name with spaces
            // removed, plus four characters. For example, "Ann Marie Lee" becomes "AnnMarieLee",
            // is cut to "AnnMarie", and with a PlayFab ID starting "AB12" gives "AnnMarieAB12".
            string name = TryGetStringValue(result, "name", string.Empty).Replace(" ", string.Empty);
            name = name.Substring(0, name.Length > 8 ? 8 : name.Length);
            // Without a PlayFab ID, a random number from 1000 to 9998 is used instead, because the
            // upper bound of the integer Random.Range is exclusive.
            string id = playfabId != null ? playfabId.Substring(0, 4) : UnityEngine.Random.Range(1000, 9999).ToString();
            TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Username = name + id;
            TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Email = TryGetStringValue(result, "email", string.Empty);
            TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Gender = TryGetStringValue(result, "gender", string.Empty);
            // BirthYear is set only when the value has at least three slash-separated parts, and
            // it takes the third part. A missing birthday splits into one empty element and leaves
            // BirthYear unchanged.
            string[] birthday = TryGetStringValue(result, "birthday", string.Empty).Split('/');
            if (birthday != null && birthday.Length >= 3)
            {
                TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.BirthYear = birthday[2];
            }

            // Only a user still in START status gets a username and password attached, followed by
            // a full PlayFab load that keeps the Facebook email, gender and birth year. Both calls
            // start at once, so the load may see no account username yet and then keeps the one
            // built above. Any other status ends in an error, even though the Facebook fields were
            // already copied onto LoggedUser.
            if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Status == UserStatus.START)
            {
                AddUsernamePassword();

                RetrieveUserCustomData(true);
            }
            else
            {
                Debug.Log("email: " + TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Email);
                HandleError("DATA", "Data from Faceebok has been retrieved but there's a pending request yet.", PlayFabErrorCode.Unknown);
            }
        }
    }

    /// <summary>
    /// Fetches account info, inventory, virtual currency and user data in one GetUserCombinedInfo
    /// call, then passes the parsed fields to the HandleSuccess overload that logs the user in.
    /// With retrieveSubset true, which is the Facebook path, email, gender and birth year come from
    /// LoggedUser instead of the stored keys.
    /// </summary>
    private void RetrieveUserCustomData(bool retrieveSubset = false)
    {
        string msgSuccess;

        HandleInit("DATA", "Retrieving user custom info...");

        // Requests the profile keys, the statistics keys and every achievement name in one list,
        // because achievements are stored as user data keyed by their names.
        List<string> keys = (userDataKeys.Concat(statisticsDataKeys).Concat(Achievement.GetEnumAsList())).ToList();
        var request = new GetUserCombinedInfoRequest()
        {
            GetAccountInfo = true,
            GetInventory = true,
            GetVirtualCurrency = true,
            GetUserData = true,
            UserDataKeys = keys,
            GetReadOnlyData = false
        };
        // The failure message is chosen before the call so that the error callback reports which
        // path failed.
        string msgFail = retrieveSubset ? "Error retrieving user Facebook info." : "Error retrieving user custom info.";

        PlayFabClientAPI.GetUserCombinedInfo(request,
            (result) =>
            {
                string username;
                string email;
                string gender;
                string birthYear;

                if (!retrieveSubset)
                {
                    msgSuccess = "User custom info has been retrieved.";
                    email = TryGetStringValue(result.Data, userDataKeys[0], string.Empty);
                    gender = TryGetStringValue(result.Data, userDataKeys[1], string.Empty);
                    birthYear = TryGetStringValue(result.Data, userDataKeys[2], string.Empty);
                }
                else
                {
                    msgSuccess = "User Facebook info has been retrieved.";
                    LoggedUser user = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser;
                    email = user.Email;
                    gender = user.Gender;
                    birthYear = user.BirthYear;
                }

                // A non-empty PlayFab account username wins. Otherwise the name already on
                // LoggedUser is kept, for example the one built from Facebook data.
                if (result != null && result.AccountInfo != null
                    && result.AccountInfo.Username != null && !result.AccountInfo.Username.Equals(string.Empty))
                {
                    username = result.AccountInfo.Username;
                }
                else
                {
                    username = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Username;
                }
                // Missing keys fall back to defaults: profile version 1, false for the flags,
                // empty strings for text and 0 for counters.
                int profileVersion = TryGetIntValue(result.Data, userDataKeys[6], 1);
                string avatarName = TryGetStringValue(result.Data, userDataKeys[3], string.Empty);
                bool isTutorialShowed = TryGetBoolValue(result.Data, userDataKeys[8], false);
                bool adFree = TryGetBoolValue(result.Data, userDataKeys[7], false);
                string displayName = TryGetStringValue(result.Data, userDataKeys[4], string.Empty);
                string lastLogin = TryGetStringValue(result.Data, userDataKeys[5], string.Empty);
                // The balance is read from the VirtualCurrency map under the currency code at
                // economyDataKeys index 0, not from user data.
                int balance = TryGetIntValue(result.VirtualCurrency, economyDataKeys[0], 0);
                List<InventoryItem> inventory = PlayfabCatalog.ConvertListToInventoryItem(result.Inventory);
                int totalGames = TryGetIntValue(result.Data, statisticsDataKeys[0], 0);
                int wonGames = TryGetIntValue(result.Data, statisticsDataKeys[1], 0);
                int totalTime = TryGetIntValue(result.Data, statisticsDataKeys[2], 0);
                int experience = TryGetIntValue(result.Data, statisticsDataKeys[3], 0);
                int totalPoints = TryGetIntValue(result.Data, statisticsDataKeys[4], 0);
                // Total won coins defaults to the global initialDeposit rather than 0, so an
                // account without this key reports the initial deposit as already won.
                int totalWonCoins = TryGetIntValue(result.Data, statisticsDataKeys[5], TFMonoBehaviourSingleton<GlobalState>.Instance.initialDeposit);
                int totalSpentCoins = TryGetIntValue(result.Data, statisticsDataKeys[6], 0);
                int top3Games = TryGetIntValue(result.Data, statisticsDataKeys[7], 0);
                List<AchievementTypes> achievements = new List<AchievementTypes>();
                // Walks the AchievementTypes values 0 to count-1 by number, so it relies on the
                // enum values being consecutive from 0. An achievement counts as earned when its
                // key holds any non-empty value.
                for (int i = 0; i < System.Enum.GetNames(typeof(AchievementTypes)).Length; i++)
                {
                    string achievementKey = System.Enum.GetName(typeof(AchievementTypes), i);
                    string achievementDate = TryGetStringValue(result.Data, achievementKey, string.Empty);
                    if (!string.IsNullOrEmpty(achievementDate))
                    {
                        achievements.Add((AchievementTypes)System.Enum.Parse(typeof(AchievementTypes), achievementKey));
                    }
                }
                HandleSuccess("DATA", msgSuccess, result.PlayFabId, username, email, gender, birthYear, profileVersion, avatarName,
                    isTutorialShowed, adFree, displayName, lastLogin, balance, inventory, totalGames, wonGames, totalTime,
                    experience, totalPoints, totalWonCoins, totalSpentCoins, top3Games, achievements);
            },
            (error) =>
            {
                HandleError("DATA", msgFail, error.Error);
            }
        );
    }

    /// <summary>
    /// Guest data comes only from local persistence. When nothing is saved, a fresh guest
    /// LoggedUser is created. The user is installed on GlobalState before HandleSuccess because
    /// HandleSuccess calls Login on that instance.
    /// </summary>
    private void RetrieveUserGuestData()
    {
        LoggedUser loggedUser = PersistenceManager.LoadLoggedUser(LoginMethod.Guest);
        if (loggedUser == null)
        {
            loggedUser = new LoggedUser();
            loggedUser.LoginMethod = LoginMethod.Guest;
        }

        TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser = loggedUser;

        int profileVersion = loggedUser.ProfileVersion;
        string avatarName = loggedUser.AvatarName;
        // A guest without a username gets GUEST_ plus a random number from 1000 to 9999, such as
        // GUEST_4821, and the display name falls back to that username.
        string username = loggedUser.Username.Equals(string.Empty) ?
                          "GUEST_" + UnityEngine.Random.Range(1000, 10000).ToString() : loggedUser.Username;
        bool isTutorialShowed = loggedUser.IsTutorialShowed;
        bool adFree = loggedUser.AdFree;
        string displayName = loggedUser.DisplayName.Equals(string.Empty) ? username : loggedUser.DisplayName;
        string lastLogin = loggedUser.LastLogin.ToString();
        int balance = loggedUser.Inventory.VirtualCurrencyBalance;
        List<InventoryItem> inventory = loggedUser.Inventory.InventoryItems;
        int totalGames = loggedUser.Statistics.TotalGames;
        int wonGames = loggedUser.Statistics.WonGames;
        int totalTime = loggedUser.Statistics.TotalTime;
        int experience = loggedUser.Statistics.Experience.ExperiencePoints;
        int totalPoints = loggedUser.Statistics.TotalPoints;
        int totalWonCoins = loggedUser.Statistics.TotalWonCoins;
        int totalSpentCoins = loggedUser.Statistics.TotalSpentCoins;
        int top3Games = loggedUser.Statistics.Top3Games;
        List<AchievementTypes> achievements = loggedUser.Achievements;
        // The PlayFab ID is null and email, gender and birth year are empty, because a guest has
        // none of them.
        HandleSuccess("DATA", "User guest info has been retrieved.", null, username, string.Empty, string.Empty, string.Empty,
            profileVersion, avatarName, isTutorialShowed, adFree, displayName, lastLogin, balance, inventory,
            totalGames, wonGames, totalTime, experience, totalPoints, totalWonCoins, totalSpentCoins, top3Games, achievements);
    }

    /// <summary>
    /// Each Update method packs one or more keys into a dictionary and hands it to UpdateUserData.
    /// If the write fails, the PendingSync value given here is added to the pending sync list.
    /// </summary>
    public void UpdateUserProfileVersion(string profileVersion)
    {
        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { userDataKeys[6], profileVersion }
        };
        // Stored under index 6, the key that RetrieveUserCustomData reads back as the profile
        // version with a default of 1.
        UpdateUserData(data,
            "Updating user profile version...", "User profile version has been updated.", "Error updating user profile version.", PendingSync.UserProfileVersion);
    }

    public void UpdateUserAvatar(string avatarName)
    {
        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { userDataKeys[3], avatarName }
        };
        UpdateUserData(data,
            "Updating user avatar...", "User avatar has been updated.", "Error updating user avatar.", PendingSync.UserProfile);
    }

    public void UpdateTutorialStatus(bool tutorialShowed)
    {
        // The bool is stored through ToString as "True" or "False" and read back with
        // TryGetBoolValue.
        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { userDataKeys[8], tutorialShowed.ToString() }
        };
        UpdateUserData(data,
            "Updating user tutorial status...", "User tutorial status has been updated.", "Error updating user tutorial status.", PendingSync.None);
    }

    public void UpdateUserAdStatus(bool adFree)
    {
        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { userDataKeys[7], adFree.ToString() }
        };
        UpdateUserData(data,
            "Updating user ad status...", "User ad status has been updated.", "Error updating user ad status.", PendingSync.None);
    }

    public void UpdateUserDisplayName(string displayName)
    {
        // Written with private permission here. Only UpdateUserProfile writes this key as public.
        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { userDataKeys[4], displayName }
        };
        UpdateUserData(data,
            "Updating user display name...", "User display name has been updated.", "Error updating user display name.", PendingSync.UserProfile);
    }

    public void UpdateUserLastLogin(string lastLogin)
    {
        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { userDataKeys[5], lastLogin }
        };
        UpdateUserData(data,
            "Updating user last login...", "User last login has been updated.", "Error updating user last login.", PendingSync.UserLastLogin);
    }

    /// <summary>
    /// The only write made with public permission, so the avatar and display name become readable
    /// by other players, as RetrieveOtherUserData does for the display name.
    /// </summary>
    public void UpdateUserProfile(string avatarName, string displayName)
    {
        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { userDataKeys[3], avatarName },
            { userDataKeys[4], displayName }
        };
        UpdateUserData(data,
            "Updating user profile...", "User profile has been updated.", "Error updating user profile.", PendingSync.UserProfile, true);
    }

    public void UpdateUserStatistics(int totalGames, int wonGames, int totalTime, int experience, int totalPoints, int totalWonCoins, int totalSpentCoins, int top3Games)
    {
        // Every counter is stored as its decimal string, and RetrieveUserCustomData parses each
        // one back with TryGetIntValue under the same key.
        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { statisticsDataKeys[0], totalGames.ToString() },
            { statisticsDataKeys[1], wonGames.ToString() },
            { statisticsDataKeys[2], totalTime.ToString() },
            { statisticsDataKeys[3], experience.ToString() },
            { statisticsDataKeys[4], totalPoints.ToString() },
            { statisticsDataKeys[5], totalWonCoins.ToString() },
            { statisticsDataKeys[6], totalSpentCoins.ToString() },
            { statisticsDataKeys[7], top3Games.ToString() }
        };
        UpdateUserData(data,
            "Updating user statistics...", "User statistics have been updated.", "Error updating user statistics.", PendingSync.None);
    }

    /// <summary>
    /// code is used directly as the key, which matches the achievement names that
    /// RetrieveUserCustomData looks up. Any non-empty date marks the achievement as earned, and on
    /// success UpdateUserData clears FailedAchievement.
    /// </summary>
    public void UpdateUserAchievement(string code, string date)
    {
        Dictionary<string, string> data = new Dictionary<string, string>
        {
            { code, date }
        };
        UpdateUserData(data,
           "Updating user statistics...", "User statistics have been updated.", "Error updating user statistics.", PendingSync.UserAchievement);
    }

    //Get friend errors from playfab  
    private FriendErrors GetFriendErrorFromPlayfabError(PlayFabError error)
    {
        // Only three PlayFab codes are told apart. Every other code, and a null error, becomes
        // None.
        FriendErrors errorType = FriendErrors.None;
        if (error != null)
        {
            switch (error.Error)
            {
                case PlayFabErrorCode.UsersAlreadyFriends:
                    errorType = FriendErrors.PlayerAlreadyFriend;
                    break;
                case PlayFabErrorCode.AccountNotFound:
                    errorType = FriendErrors.PlayerNotFound;
                    break;
                case PlayFabErrorCode.ServiceUnavailable:
                    errorType = FriendErrors.ServiceUnavailable;
                    break;
                default:
                    errorType = FriendErrors.None;
                    break;
            }
        }

        return errorType;
    }
    #region Friend Management
    /// <summary>
    /// Get our current friend list
    /// </summary>
    public void GetFriendsList()
    {
        // The request has no options, and the outcome arrives only through the two callbacks
        // below.
        GetFriendsListRequest request = new GetFriendsListRequest();

        PlayFabClientAPI.GetFriendsList(request, OnGetFriendsListComplete, OnGetFriendsListError);
    }

    /// <summary>
    /// Get our current friend list callback
    /// </summary>
    /// <param name="result">The result of the operation</param>
    public void OnGetFriendsListComplete(GetFriendsListResult result)
    {
        TFUtils.TFLog("Friend list retrieved sucessfully");

        if (result != null)
        {
            // The cache is emptied before refilling so that friends removed on the server
            // disappear. A friend ID repeated in the response is kept once, and afterwards the
            // backing field is replaced by a copy sorted by Username.
            Friends.Clear();

            foreach (FriendInfo friend in result.Friends)
            {
                string username = friend.Username;
                string friendPlayFabId = friend.FriendPlayFabId;
                TFUtils.TFLog("Received friend: UserName: " + username + ", PlayFabId: " + friendPlayFabId);

                //If we don't have this friend already in our list add them
                if (Friends.Where(f => f.FriendPlayFabId == friendPlayFabId).Count() <= 0)
                {
                    Friends.Add(friend);
                }
            }

            //Order the friends by their name
            friends = Friends.OrderBy(f => f.Username).ToList();
        }

        // Raised even when result is null, in which case Friends is left untouched.
        if (OnGetFriendListComplete != null)
        {
            OnGetFriendListComplete();
        }
    }

    /// <summary>
    /// An error has occured trying to get the friend list
    /// </summary>
    /// <param name="error"></param>
    public void OnGetFriendsListError(PlayFabError error)
    {
        // The cached Friends list keeps its previous contents on error.
        TFUtils.TFLog("Could not retrieve friend list: " + error);

        if (OnGetFriendListComplete != null)
        {
            OnGetFriendListComplete();
        }
    }

    /// <summary>
    /// Add a friend by their Playfab ID
    /// </summary>
    /// <param name="friendPlayFabId">Friend's Playfab ID</param>
    /// <param name="friendUsername">Friend's username if not using the ID</param>
    /// <param name="friendEmail">Friend's email address if not using the ID</param>
    public void AddFriend(string friendPlayFabId = null, string friendUsername = null, string friendEmail = null)
    {
        // At least one identifier is required. With none, the method returns without any PlayFab
        // call or event.
        if (friendPlayFabId == null && friendUsername == null && friendEmail == null)
        {
            TFUtils.TFLogWarning("AddFriend - Need to be specified atleast one of: playfabId, name, email in order to add a friend.");
            return;
        }

        AddFriendRequest request = new AddFriendRequest();

        // Every identifier that is supplied is set, so several can be sent together.
        if (friendPlayFabId != null)
        {
            request.FriendPlayFabId = friendPlayFabId;
        }
        if (friendUsername != null)
        {
            request.FriendUsername = friendUsername;
        }
        if (friendEmail != null)
        {
            request.FriendEmail = friendEmail;
        }
        PlayFabClientAPI.AddFriend(request, OnAddFriendCompleted, OnAddFriendError);
    }

    /// <summary>
    /// Add a friend by their Playfab ID completion callback
    /// </summary>
    /// <param name="result">The result of the operation</param>
    public void OnAddFriendCompleted(AddFriendResult result)
    {
        // Created is only logged, and OnAddFriendComplete reports true whatever its value.
        if (result != null && result.Created)
        {
            TFUtils.TFLog("Added friend: " + result.Created);
        }

        if (OnAddFriendComplete != null)
        {
            OnAddFriendComplete(true, FriendErrors.None);
        }
    }

    /// <summary>
    /// An error has occured trying to add a friend
    /// </summary>
    /// <param name="error"></param>
    public void OnAddFriendError(PlayFabError error)
    {
        TFUtils.TFLog("Could not add friend: " + error.Error);

        if (OnAddFriendComplete != null)
        {
            FriendErrors friendErrorType = GetFriendErrorFromPlayfabError(error);
            OnAddFriendComplete(false, friendErrorType);
        }
    }

    /// <summary>
    /// Remove a friend by their Playfab ID
    /// </summary>
    /// <param name="friendPlayFabId">Friend's Playfab ID</param>
    public void RemoveFriend(string friendPlayFabId)
    {
        RemoveFriendRequest request = new RemoveFriendRequest();
        request.FriendPlayFabId = friendPlayFabId;

        // The friend's ID goes along as custom data so that OnRemoveFriendCompleted can read it
        // back from result.CustomData and update the cache.
        PlayFabClientAPI.RemoveFriend(request, OnRemoveFriendCompleted, OnRemoveFriendError, friendPlayFabId);
    }

    /// <summary>
    /// Remove a friend by their Playfab ID completed callback
    /// </summary>
    /// <param name="result">The result of the operation</param>
    public void OnRemoveFriendCompleted(RemoveFriendResult result)
    {
        if (result != null)
        {
            //Get the FriendPlayfabID from the custom data sent along with the operation
            if (result.CustomData != null)
            {
                // Only the first cached match is removed. If the ID is not cached or the custom
                // data is missing, the cache stays as it is, but success is still reported.
                string friendID = result.CustomData as string;
                if (friendID != null)
                {
                    TFUtils.TFLog("Successfully removed friend: " + friendID);

                    //Find the friend in our list and remove them
                    List<FriendInfo> matchingFriends = Friends.Where(f => f.FriendPlayFabId == friendID).ToList();
                    if (matchingFriends != null && matchingFriends.Count > 0)
                    {
                        FriendInfo friendToRemove = matchingFriends.First();
                        Friends.Remove(friendToRemove);
                    }
                }
            }
        }

        if (OnRemoveFriendComplete != null)
        {
            OnRemoveFriendComplete(true, FriendErrors.None);
        }
    }

    /// <summary>
    /// An error has occured trying to remove a friend
    /// </summary>
    /// <param name="error"></param>
    public void OnRemoveFriendError(PlayFabError error)
    {
        TFUtils.TFLog("Could not remove friend: " + error.Error);

        if (OnRemoveFriendComplete != null)
        {
            FriendErrors friendErrorType = GetFriendErrorFromPlayfabError(error);
            OnRemoveFriendComplete(false, friendErrorType);
        }
    }
    #endregion

    #region App Messages
    public void InitGameMessages()
    {
        InitGameInviteSharedGroup();
    }

    /// <summary>
    /// Creates this player's invites group. An InvalidSharedGroupId error is not logged, any other
    /// failure is logged, and no event is raised either way.
    /// </summary>
    private void InitGameInviteSharedGroup()
    {
        var createSharedGroupRequest = new CreateSharedGroupRequest();
        createSharedGroupRequest.SharedGroupId = InvitesSharedGroupKey;

        PlayFabClientAPI.CreateSharedGroup(createSharedGroupRequest,
            (result) => {
                TFUtils.TFLog("Successfully created messages shared group");
            }, (createError) => {
                if (createError != null && createError.Error != PlayFabErrorCode.InvalidSharedGroupId)
                {
                    TFUtils.TFLog("Error creating messages shared group: " + createError);
                }
            },
            null
        );
    }

    private void InitFriendRequestsSharedGroup()
    {
        var createSharedGroupRequest = new CreateSharedGroupRequest();
        createSharedGroupRequest.SharedGroupId = FriendRequestsSharedGroupKey;

        PlayFabClientAPI.CreateSharedGroup(createSharedGroupRequest,
            (result) => {
                TFUtils.TFLog("Successfully created friend requests shared group");
            }, (createError) => {
                if (createError != null && createError.Error != PlayFabErrorCode.InvalidSharedGroupId)
                {
                    TFUtils.TFLog("Error creating friend requests shared group: " + createError);
                }
            },
            null
        );
    }

    /// <summary>
    /// Invites are checked only for premium accounts, and other accounts get no callback at all.
    /// </summary>
    public void CheckForGameMessages()
    {
        //Only check for invites for premium users
        if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsPremiumAccount())
        {
            CheckForGameInvites();
        }
    }

    #region Friend Requests
    /// <summary>
    /// Reads this player's friend requests group. If the group is missing, the error handler
    /// creates it.
    /// </summary>
    public void CheckForFriendRequests()
    {
        var request = new GetSharedGroupDataRequest();
        request.SharedGroupId = FriendRequestsSharedGroupKey;

        PlayFabClientAPI.GetSharedGroupData(request, OnCheckForFriendRequestsCompleted, OnCheckForFriendRequestsError);
    }

    public void OnCheckForFriendRequestsCompleted(GetSharedGroupDataResult result)
    {
        TFUtils.TFLog("Successfully retrieved friends requests info");

        if (result != null)
        {
            var data = result.Data;
            if (data != null && data.Count > 0)
            {
            }
        }
    }

    /// <summary>
    /// A missing group shows up as InvalidSharedGroupId on read, and the group is then created so
    /// the next check can read it. Other errors are dropped without a log or event.
    /// </summary>
    public void OnCheckForFriendRequestsError(PlayFabError error)
    {
        //If the shared group has not been created yet, create it now
        if (error.Error == PlayFabErrorCode.InvalidSharedGroupId)
        {
            var request = new CreateSharedGroupRequest();
            request.SharedGroupId = FriendRequestsSharedGroupKey;

            PlayFabClientAPI.CreateSharedGroup(request,
                (result) => {
                    TFUtils.TFLog("Successfully created friend requests shared group");
                }, (createError) => {
                    TFUtils.TFLog("Error creating friend requests shared group: " + createError);
                },
                null
            );
        }
    }
    /// <summary>
    /// A null friend sends nothing.
    /// </summary>
    public void SendFriendRequest(FriendInfo friend)
    {
        //Send them a friend request
        //We'll just name the request the same as my ID
        //So when they check the shared group as the host, they'll get my ID
        if (friend != null)
        {
            //Send a PlayStream event so we can check the guys event stream to see if we really have any requests
            string sharedGroupKey = friend.FriendPlayFabId + FriendRequestsSharedGroupSuffix;

            // Delegates delivery to the cloud script function messageToPlayer, with the target
            // group ID (the friend's ID plus the friend-requests suffix) and the text Request. A
            // PlayStream event is generated for the call.
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "messageToPlayer",
                FunctionParameter = new { Player = sharedGroupKey, Message = "Request" },
                GeneratePlayStreamEvent = true
            };


            // The outcome is only logged, and no event is raised for friend requests.
            PlayFabClientAPI.ExecuteCloudScript(request, OnSendFriendRequestComplete, OnSendFriendRequestError, null);
        }
    }

    public void OnSendFriendRequestComplete(ExecuteCloudScriptResult result)
    {
        TFUtils.TFLog("Friend request sent to player: " + result.Request);
    }

    public void OnSendFriendRequestError(PlayFabError error)
    {
        TFUtils.TFLog("Could not send friend request to friend: " + error.Error);
    }
    #endregion

    #region Game Invitations
    public void CheckForGameInvites()
    {
        TFUtils.TFLog("CheckForGameInvites in shared group id = " + InvitesSharedGroupKey);
        var request = new GetSharedGroupDataRequest();
        request.SharedGroupId = InvitesSharedGroupKey;

        PlayFabClientAPI.GetSharedGroupData(request, OnCheckForGameInvitesCompleted, OnCheckForGameInvitesCompletedWithError);
    }

    public void OnCheckForGameInvitesCompleted(GetSharedGroupDataResult result)
    {
        TFUtils.TFLog("Successfully retrieved invites info");

        if (result != null)
        {
            // The list is cleared only when a result arrives, so after an error the earlier
            // invites stay cached.
            GameInvites.Clear();

            var data = result.Data;
            if (data != null && data.Count > 0)
            {
                foreach (var item in data)
                {
                    // Each entry's key is taken as the sender's ID and its value as the sender's
                    // name. Because shared group keys are unique, each sender appears at most once
                    // per check.
                    string senderName = item.Value.Value;
                    string senderID = item.Key;
                    TFUtils.TFLog("Found a game invite request from: " + senderID);

                    GameInviteInfo invite;
                    invite = new GameInviteInfo();
                    invite.playerID = senderID;
                    invite.playerName = senderName;

                    if (!GameInvites.Contains(invite))
                    {
                        GameInvites.Add(invite);
                    }
                }
            }
            else
            {
                TFUtils.TFLog("No invites found");
            }
        }

        if (OnCheckForGameInvitesComplete != null)
        {
            OnCheckForGameInvitesComplete();
        }
    }

    /// <summary>
    /// Raises no event. When the invites group does not exist yet, it is created so that later
    /// checks can read it.
    /// </summary>
    public void OnCheckForGameInvitesCompletedWithError(PlayFabError error)
    {
        if (error.Error == PlayFabErrorCode.InvalidSharedGroupId)
        {
            var request = new CreateSharedGroupRequest();
            request.SharedGroupId = InvitesSharedGroupKey;

            PlayFabClientAPI.CreateSharedGroup(request,
                (result) => {
                    TFUtils.TFLog("Successfully created messages shared group");
                }, (createError) => {
                    TFUtils.TFLog("Error creating messages shared group: " + createError);
                },
                null
            );
        }
    }

    /// <summary>
    /// Removes the first cached invite from that player. It starts the server-side removal and then
    /// drops the invite locally at once without waiting for the result. The loop breaks right after
    /// Remove, so the list is not enumerated after it changes.
    /// </summary>
    public void RemoveGameInvite(string playerID)
    {
        foreach (var invite in GameInvites)
        {
            if (invite.playerID == playerID)
            {
                RemoveGameInvite(invite);
                GameInvites.Remove(invite);
                break;
            }
        }
    }

    /// <summary>
    /// Deletes the sender's key from this player's invites group, and the outcome is reported
    /// through OnRemoveGameInviteComplete.
    /// </summary>
    private void RemoveGameInvite(GameInviteInfo gameInvite)
    {
        var keysToRemove = new List<string>(1);
        keysToRemove.Add(gameInvite.playerID);

        var request = new UpdateSharedGroupDataRequest();
        request.SharedGroupId = InvitesSharedGroupKey;
        request.KeysToRemove = keysToRemove;

        PlayFabClientAPI.UpdateSharedGroupData(request, OnRemoveGameInviteCompleted, OnRemoveGameInviteError);
    }

    public void OnRemoveGameInviteCompleted(UpdateSharedGroupDataResult result)
    {
        TFUtils.TFLog("Invite successfully removed");

        if (OnRemoveGameInviteComplete != null)
        {
            OnRemoveGameInviteComplete(true);
        }

    }

    public void OnRemoveGameInviteError(PlayFabError error)
    {
        TFUtils.TFLog("Could not remove invite");

        if (OnRemoveGameInviteComplete != null)
        {
            OnRemoveGameInviteComplete(false);
        }
    }

    /// <summary>
    /// The invite message is only gameInfo.ownerName, aimed at the friend's invites group (the
    /// friend's ID plus _messages) through messageToPlayer. A null friend ID sends nothing and
    /// raises no event.
    /// </summary>
    public void SendGameInviteToFriend(string friendPlayFabID, OnlineGameInfo gameInfo)
    {
        if (friendPlayFabID != null)
        {
            //Send a PlayStream event so we can check the guys event stream to see if we have any invites
            string sharedGroupKey = friendPlayFabID + InvitesSharedGroupSuffix;

            string invite = gameInfo.ownerName;
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "messageToPlayer",
                FunctionParameter = new { Player = sharedGroupKey, Message = invite },
                GeneratePlayStreamEvent = true
            };

            PlayFabClientAPI.ExecuteCloudScript(request, OnSendGameInviteToFriendCompleted, OnSendGameInviteToFriendError);
        }
    }

    public void OnSendGameInviteToFriendCompleted(ExecuteCloudScriptResult result)
    {
        TFUtils.TFLog("Game invite sent to player: " + result.Request);

        if (OnSendGameInviteToFriendComplete != null)
        {
            OnSendGameInviteToFriendComplete(true);
        }
    }

    public void OnSendGameInviteToFriendError(PlayFabError error)
    {
        TFUtils.TFLog("Could not send game invite to friend: " + error.Error);

        if (OnSendGameInviteToFriendComplete != null)
        {
            // Cloud script failures are mapped like friend errors, so most of them arrive as None.
            FriendErrors friendErrorType = GetFriendErrorFromPlayfabError(error);
            OnSendGameInviteToFriendComplete(false, friendErrorType);
        }
    }
    #endregion
    #endregion
    /// <summary>
    /// The shared write path for every Update method. Data is sent with private permission unless
    /// isPublic is true. On success, a UserAchievement write clears FailedAchievement and then
    /// OnUserDataSuccess fires. On failure, syncType is queued on playfabSync.PendingSyncs before
    /// the error is reported.
    /// </summary>
    private void UpdateUserData(Dictionary<string, string> data,
        string initMessage, string successMessage, string errorMessage,
        PendingSync syncType, bool isPublic = false)
    {
        HandleInit("USER", initMessage);
        UpdateUserDataRequest requestUpdateData =
            new UpdateUserDataRequest
            {
                Data = data,
                Permission = isPublic ? UserDataPermission.Public : UserDataPermission.Private
            };

        PlayFabClientAPI.UpdateUserData(requestUpdateData,
            (result) =>
            {
                if (syncType == PendingSync.UserAchievement)
                TFMonoBehaviourSingleton<GlobalState>.Instance.playfabSync.FailedAchievement = AchievementTypes.None;

                HandleSuccess("USER", successMessage);
            },
            (error) =>
            {
                // Queued before HandleError, so an OnUserDataFail handler already sees the pending
                // entry.
                TFMonoBehaviourSingleton<GlobalState>.Instance.playfabSync.PendingSyncs.Add(syncType);

                HandleError("USER", errorMessage, error.Error);
            }
        );
    }

    /// <summary>
    /// Attaches the username and email held on LoggedUser to the current PlayFab account. The
    /// result is only logged and raises no event, so nothing waits for it.
    /// </summary>
    private void AddUsernamePassword()
    {
        string username = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Username;
        string email = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Email;

        HandleInit("DATA", "Adding username '" + username + "' and email '" + email + "' to Facebook user...");

        var request = new AddUsernamePasswordRequest()
        {
            Username = username,
            Email = email,
            Password = "PASSWORD_PLACEHOLDER"
        };

        PlayFabClientAPI.AddUsernamePassword(request,
            (result) =>
            {
                TFUtils.TFLog("Success adding username to Facebook user.");
            },
            (error) =>
            {
                string errorMsg = "Error adding username to Facebook user ("
                    + error.Error + "): "
                    + error.ErrorMessage + " - "
                    + error.ErrorDetails;
                TFUtils.TFLog(errorMsg);
            }
        );
    }

    /// <summary>
    /// Each HandleSuccess overload first calls the three-argument version inherited from the base
    /// class and then raises its own event. This one is used by UpdateUserData writes.
    /// </summary>
    private void HandleSuccess(string hashtag, string action)
    {
        HandleSuccess(hashtag, action, null);
        if (OnUserDataSuccess != null)
        {
            OnUserDataSuccess();
        }
    }

    /// <summary>
    /// Used only by RetrieveOtherUserData, and it raises OnOtherUserDataSuccess instead of
    /// OnUserDataSuccess.
    /// </summary>
    private void HandleSuccess(string hashtag, string action,
        string playfabId, string displayName, bool isGlobal)
    {
        HandleSuccess(hashtag, action, null);
        if (OnOtherUserDataSuccess != null)
        {
            OnOtherUserDataSuccess(playfabId, displayName, isGlobal);
        }
    }

    private void HandleSuccess(string hashtag, string action,
        string playfabId, string username, string email, string gender, string birthYear, int profileVersion, string avatarName,
        bool isTutorialShowed, bool adFree, string displayName, string lastLogin, int balance, List<InventoryItem> inventory,
        int totalGames, int wonGames, int totalTime, int experience, int totalPoints, int totalWonCoins, int totalSpentCoins,
        int top3Games, List<AchievementTypes> achievements)
    {
        // Passes the loaded PlayFab ID to the base class. Login runs before the event so that
        // handlers see the fully loaded user.
        HandleSuccess(hashtag, action, playfabId);

        TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Login(profileVersion, username, email, gender, birthYear,
            avatarName, displayName, isTutorialShowed, adFree,
            lastLogin, balance, inventory,
            totalGames, wonGames, totalTime, experience, totalPoints, totalWonCoins, totalSpentCoins,
            top3Games, achievements);
        if (OnUserDataSuccess != null)
        {
            OnUserDataSuccess();
        }
    }

    /// <summary>
    /// Calls the base version and then sends OnUserDataFail the message that GetErrorData gives for
    /// the code.
    /// </summary>
    private void HandleError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        base.HandleError(hashtag, action, errorCode);
        if (OnUserDataFail != null)
        {
            OnUserDataFail(GetErrorData(errorCode).Message);
        }
    }
}
