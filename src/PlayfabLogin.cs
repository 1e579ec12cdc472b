/*
 * Signs players in through Facebook, email, username, a generated custom ID or offline, registers
 * new accounts and sends recovery emails, all through PlayFab's client API. Each path ends in
 * HandleLoginSuccess, HandleRecoverySuccess or this class's own HandleError, which raise
 * OnLoginSuccess, OnRecoverySuccess or OnLoginFail after the base class's handling. Sign-ins set
 * GlobalState's LoggedUser. The Facebook and email paths also share state through that user's
 * Status. A Facebook login with no PlayFab account marks the user PendingCheckExistingAccount. A
 * later email attempt moves it to CreateFacebookAccount or LinkFacebookAccount. A successful email
 * login in the link state then links Facebook to that account.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;


public class PlayfabLogin : PlayfabManager
{

    /// <summary>
    /// retrieveUserInfo tells subscribers whether to load the player's data afterwards.
    /// Registration and online guest login pass false; every other login passes the default of
    /// true.
    /// </summary>
    public delegate void SuccessfulLoginHandler(bool retrieveUserInfo);
    public delegate void SuccessfulRecoveryHandler ();
    /// <summary>
    /// Receives the message that GetErrorData gives for the failing error code.
    /// </summary>
    public delegate void FailedLoginHandler(string msg);

    public event SuccessfulLoginHandler OnLoginSuccess;
    public event SuccessfulRecoveryHandler OnRecoverySuccess;
    public event FailedLoginHandler OnLoginFail;


    public PlayfabLogin (bool inBackground = false) : base (inBackground)
    {
    }

    //############################################################################################
    // Login outside playfab
    //############################################################################################
    //-------------------------------------------------
    // Facebook login
    //-------------------------------------------------

    /// <summary>
    ///     Facebook login. First it requests permissions for accessing Facebook account, then
    ///     Playfab login is executed when user has allowed that.
    /// </summary>

    public void FacebookLogin(bool createAccount = false)
    {
        HandleInit("FACEBOOK", "Logging user in...");
        // Only logs; the next step depends on FB.IsLoggedIn, not on the token check.
        if (AccessToken.CurrentAccessToken != null) {
            TFUtils.TFLog("Facebook access token available.");
        }
        // With no active Facebook session, the user is prompted for FacebookManager's read
        // permissions and the PlayFab login waits for the callback; otherwise the PlayFab login
        // starts straight away.
        if (!FB.IsLoggedIn) {
            List<string> readPermissions = TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.Permissions;
            // The callback passes createAccount on to the PlayFab login that follows the prompt.
            FB.LogInWithReadPermissions (readPermissions, loginResult => FacebookLoginCallback (loginResult, createAccount));
        }
        else {
            PlayfabFacebookLogin (createAccount);
        }
    }


    void FacebookLoginCallback (ILoginResult loginResult, bool createAccount)
    {
        // Signed in
        if (FB.IsLoggedIn)
        {
            PlayfabFacebookLogin(createAccount);
        }
        else
        {
            // Asks the SDK to refresh its token after a failed or cancelled prompt; the failure is
            // reported right after, without waiting for the refresh.
            FB.Mobile.RefreshCurrentAccessToken();

            // Error handling goes here
            Debug.Log("loginResult.Error: " + loginResult.Error);
            // Any outcome where Facebook is still not logged in is reported as FacebookAPIError;
            // through this class's HandleError, subscribers receive GetErrorData's message for
            // that code rather than this text.
            HandleError("FACEBOOK", "User cancelled login.", PlayFabErrorCode.FacebookAPIError);
        }
    }


    void PlayfabFacebookLogin (bool createAccount = false)
    {
        // Reads the SDK's current access token, so a Facebook session must exist by this point;
        // createAccount decides whether PlayFab may create an account for a Facebook user it does
        // not know.
        LoginWithFacebookRequest request = new LoginWithFacebookRequest()
        {
            TitleId = TFMonoBehaviourSingleton<GlobalState>.Instance.titleId,
            AccessToken = AccessToken.CurrentAccessToken.TokenString,
            CreateAccount = createAccount    
        };
        PlayFabClientAPI.LoginWithFacebook(request,
            (LoginResult result) =>
            {
                // A fresh LoggedUser replaces whatever GlobalState held, so an earlier object
                // carrying PendingCheckExistingAccount or another status is discarded on success.
                LoggedUser user = new LoggedUser();
                user.LoginMethod = LoginMethod.Facebook;

                TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser = user;

                HandleLoginSuccess("FACEBOOK", "User has been logged in with an existing account.", result.PlayFabId);
            },
            (PlayFabError error) =>
            {
                // AccountNotFound means no PlayFab account is tied to this Facebook user. Storing
                // PendingCheckExistingAccount lets the next email login choose between creating an
                // account and linking one. Other errors leave LoggedUser unchanged, and
                // OnLoginFail is raised in every case.
                if (error.Error == PlayFabErrorCode.AccountNotFound)
                {
                    LoggedUser user = new LoggedUser();
                    user.LoginMethod = LoginMethod.Facebook;
                    user.Status = UserStatus.PendingCheckExistingAccount;

                    TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser = user;
                }
                HandleError("FACEBOOK", "Error logging in player with Facebook.", error.Error);
            }
        );
    }

    /// <summary>
    /// Reached from CustomLoginWithEmail when an email login succeeds while the status is
    /// LinkFacebookAccount; playfabId is the id that login returned and is passed on to
    /// HandleLoginSuccess.
    /// </summary>
    public void LinkFacebookAccount(string playfabId)
    {
        HandleInit("DATA", "Linking Facebook account to an existing one...");
        LinkFacebookAccountRequest request = new LinkFacebookAccountRequest()
        {
            AccessToken = AccessToken.CurrentAccessToken.TokenString
        };
        PlayFabClientAPI.LinkFacebookAccount(request,
            (LinkFacebookAccountResult result) =>
            {
                // Let's tell everybody it worked
                LoggedUser user = new LoggedUser();
                user.LoginMethod = LoginMethod.Facebook;

                // Replaces the user object that carried LinkFacebookAccount and records Facebook
                // as the login method, although this session began with an email login.
                TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser = user;

                // Reported under the CUSTOM tag with retrieveUserData true. A link failure reports
                // under DATA instead and leaves the earlier user, still in LinkFacebookAccount, in
                // place.
                HandleLoginSuccess("CUSTOM", "User has been logged in with email (Success linking Facebook account too).", playfabId);
            },
            (PlayFabError error) =>
            {
                HandleError("DATA", "Error linking Facebook account to an existing one.", error.Error);
            }
        );
    }

    //-------------------------------------------------
    // Standard login (pure Playfab)
    //-------------------------------------------------

    public void CustomLogin(string user, string password, bool autologin)
    {
        // We check if it's an email or an username
        if (user.Contains("@")) {
            // Any string containing '@' goes to the email login, e.g. "a@b", while "player1" goes
            // to the username login; only that character is checked.
            CustomLoginWithEmail(user, password, autologin);
        }
        else {
            CustomLoginWithUsername(user, password, autologin);
        }
    }

    void CustomLoginWithEmail(string email, string password, bool autologin)
    {
        HandleInit("CUSTOM", "Logging user in with email...");
        LoginWithEmailAddressRequest request = new LoginWithEmailAddressRequest {
            TitleId = TFMonoBehaviourSingleton<GlobalState>.Instance.titleId,
            Email = email,
            Password = password
        };

        PlayFabClientAPI.LoginWithEmailAddress(request,
            (LoginResult result) => {

                // A pending Facebook link takes over the success path: the current Facebook token
                // is linked to the account just signed into, and no Custom user is stored. On this
                // path autologin and the password are not kept.
                if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Status == UserStatus.LinkFacebookAccount)
                {
                    LinkFacebookAccount(result.PlayFabId);
                }
                else
                {
                    LoggedUser user = new LoggedUser();
                    user.LoginMethod = LoginMethod.Custom;
                    // RememberLogin follows the caller's autologin flag here; registration sets it
                    // to true regardless.
                    user.RememberLogin = autologin;
                    user.Password = password;

                    TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser = user;

                    HandleLoginSuccess("CUSTOM", "User has been logged in with email.", result.PlayFabId);
                }

            },
            (PlayFabError error) => {
                // The if has no braces and governs only the switch, so HandleError below runs for
                // every error. The status changes only after a Facebook login found no account:
                // AccountNotFound gives CreateFacebookAccount, wrong credentials give
                // LinkFacebookAccount, and other errors leave it unchanged.
                if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Status == UserStatus.PendingCheckExistingAccount)
                switch (error.Error) {
                    case PlayFabErrorCode.AccountNotFound :
                        TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Status = UserStatus.CreateFacebookAccount;
                        break;
                    case PlayFabErrorCode.InvalidUsernameOrPassword :
                    case PlayFabErrorCode.InvalidEmailOrPassword :
                        TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Status = UserStatus.LinkFacebookAccount;
                        break;
                    default:
                        break;
                }
                HandleError("CUSTOM", "Error logging in player with email.", error.Error);
            }
        );
    }

    void CustomLoginWithUsername(string username, string password, bool autologin)
    {
        HandleInit("CUSTOM", "Logging user in with username...");
        // Unlike the email path, this login neither reads nor changes the Facebook link status.
        LoginWithPlayFabRequest request = new LoginWithPlayFabRequest {
            TitleId = TFMonoBehaviourSingleton<GlobalState>.Instance.titleId,
            Username = username,
            Password = password
        };

        PlayFabClientAPI.LoginWithPlayFab(request,
            (LoginResult result) => {

                LoggedUser user = new LoggedUser();
                user.LoginMethod = LoginMethod.Custom;
                user.RememberLogin = autologin;
                user.Password = password;

                TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser = user;

                HandleLoginSuccess("CUSTOM", "User has been logged in with username.", result.PlayFabId);
            },
            (PlayFabError error) => {
            
                HandleError("CUSTOM", "Error logging in player with username.", error.Error);
            }
        );
    }

    public void CustomRegister(string email, string username, string password, string gender, string birthYear, string profileVersion, string avatarName, string displayName, string lastLogin, bool isTutorialShowed, bool adFree)
    {
        HandleInit("CUSTOM", "Registering user...");
        RegisterPlayFabUserRequest request = new RegisterPlayFabUserRequest() { 
            TitleId = TFMonoBehaviourSingleton<GlobalState>.Instance.titleId,
            Email = email,
            Username = username,
            Password = password,
            RequireBothUsernameAndEmail = true,
            DisplayName = username + " (" + email + ")"
        };

        PlayFabClientAPI.RegisterPlayFabUser(request,
            (RegisterPlayFabUserResult result) => {

                LoggedUser user = new LoggedUser();
                user.LoginMethod = LoginMethod.Custom;
                user.RememberLogin = true;
                user.Password = password;

                TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser = user;
                // The new id is kept in the shared PlayfabManager.playfabId so
                // UpdateUserPersonalInfo can report it; OnLoginSuccess is not raised until that
                // second call succeeds.
                PlayfabManager.playfabId = result.PlayFabId;

                UpdateUserPersonalInfo(profileVersion, username, email, gender, birthYear, avatarName, displayName, lastLogin, isTutorialShowed, adFree);
            },
            (PlayFabError error) => {

                HandleError("CUSTOM", "Error registering player with email & username.", error.Error);
            }
        );
    }

    /// <summary>
    /// Second step of registration: stores the profile as PlayFab user data, then fills the local
    /// LoggedUser. If this call fails, the PlayFab account already exists, but the error still
    /// reaches OnLoginFail under the USER tag.
    /// </summary>
    void UpdateUserPersonalInfo(string profileVersion, string username, string email, string gender, string birthYear, string avatarName, string displayName, string lastLogin, bool isTutorialShowed, bool adFree)
    {
        HandleInit("USER", "Updating user personal info...");
        // Keys 0 to 7 of userDataKeys hold email, gender, birth year, avatar, display name, last
        // login, profile version and the ad-free flag. User data values are strings, so adFree
        // becomes "True" or "False". Username and isTutorialShowed are not written here.
        Dictionary<string, string> personalInfo = new Dictionary<string, string>() {
            { PlayfabManager.userDataKeys[0], email },
            { PlayfabManager.userDataKeys[1], gender },
            { PlayfabManager.userDataKeys[2], birthYear },
            { PlayfabManager.userDataKeys[3], avatarName },
            { PlayfabManager.userDataKeys[4], displayName },
            { PlayfabManager.userDataKeys[5], lastLogin },
            { PlayfabManager.userDataKeys[6], profileVersion },
            { PlayfabManager.userDataKeys[7], adFree.ToString() }
        };

        UpdateUserDataRequest request = new UpdateUserDataRequest() {
            Data = personalInfo
        };

        PlayFabClientAPI.UpdateUserData(request,
            (UpdateUserDataResult result) => {

                // profileVersion must parse as an integer, e.g. "3", or int.Parse throws
                // FormatException inside this callback. The local user starts with GlobalState's
                // initialDeposit, an empty inventory, eight zero counters and no achievements.
                TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Login(int.Parse(profileVersion), username, email, gender, birthYear, avatarName, displayName, isTutorialShowed, adFree, lastLogin, TFMonoBehaviourSingleton<GlobalState>.Instance.initialDeposit, new List<InventoryItem>(), 0, 0, 0, 0, 0, 0, 0, 0, new List<AchievementTypes>());

                // Passes false for retrieveUserData; the local profile was filled from the
                // registration arguments just above.
                HandleLoginSuccess("CUSTOM", "User has been registered (personal info updated as well).", PlayfabManager.playfabId, false);
            },
            (PlayFabError error) =>
            {
                HandleError("USER", "Error updating user personal info.", error.Error);
            }
        );
    }

    //-------------------------------------------------
    // Recovery
    //-------------------------------------------------

    public void CustomRecovery(string email)
    {
        HandleInit("CUSTOM", "Sending recovery email...");
        SendAccountRecoveryEmailRequest request = new SendAccountRecoveryEmailRequest() {
            TitleId = TFMonoBehaviourSingleton<GlobalState>.Instance.titleId,
            Email = email
        };

        // Success raises OnRecoverySuccess, but a failure goes through the same HandleError as the
        // logins and so raises OnLoginFail.
        PlayFabClientAPI.SendAccountRecoveryEmail(request,
            (SendAccountRecoveryEmailResult result) => {
                
                HandleRecoverySuccess("CUSTOM", "Recovery email has been sent successfully.");
            },
            (PlayFabError error) => {
                
                HandleError("CUSTOM", "Error sending recovery email.", error.Error);
            }
        );
    }

    //-------------------------------------------------
    // Guest login
    //-------------------------------------------------

    public void GuestLogin(bool offlineMode)
    {
        HandleInit("GUEST", "Logging user in...");
 
        // Offline mode makes no PlayFab call: it stores a Guest user and reports success with a
        // null PlayFab id and retrieveUserData true.
        if (offlineMode) {

            LoggedUser user = new LoggedUser();
            user.LoginMethod = LoginMethod.Guest;

            TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser = user;

            HandleLoginSuccess("GUEST", "User has been logged in offline");
        }
        else {
            
            // Takes the title id from PlayFabSettings rather than GlobalState, unlike the other
            // logins. CreateAccount true means the first login with a given custom ID both creates
            // the account and signs in.
            LoginWithCustomIDRequest request = new LoginWithCustomIDRequest()
            {
                TitleId = PlayFabSettings.TitleId,
                CreateAccount = true,
                CustomId = TFUniqueId.GetUniqueID()
            };

            PlayFabClientAPI.LoginWithCustomID(request,
                (LoginResult result) => 
                {
                    // An existing Guest user object is kept, e.g. one stored by an earlier offline
                    // login, so its other fields stay as they were; a user with any other login
                    // method is replaced by a fresh Guest user.
                    if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.LoginMethod != LoginMethod.Guest)
                    {
                        LoggedUser user = new LoggedUser();
                        user.LoginMethod = LoginMethod.Guest;
                        TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser = user;
                    }

                    // NewlyCreated only changes the log text; both cases pass retrieveUserData
                    // false.
                    HandleLoginSuccess("GUEST", "User has been logged in with " + (result.NewlyCreated ? "a new" : "an existing") + " account.", result.PlayFabId, false);
                },
                (PlayFabError error) => {

                    HandleError("GUEST","Error logging in player with custom ID.", error.Error);
                }
            );
        }
    }

    /// <summary>
    /// Every successful login in this class passes through here. For a premium account, a new
    /// PushNotificationManager replaces any earlier one before subscribers are told of the login.
    /// </summary>
    void HandleLoginSuccess (string hashtag, string action, string playfabId = null, bool retrieveUserData = true)
    {
        base.HandleSuccess (hashtag, action, playfabId);

        if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsPremiumAccount())
        {
            TFMonoBehaviourSingleton<GlobalState>.Instance.PushNotificationManager = new PushNotificationManager();
        }

        if (OnLoginSuccess != null)
        {
            OnLoginSuccess.Invoke(retrieveUserData);
        }
    }

    void HandleRecoverySuccess (string hashtag, string action)
    {
        base.HandleSuccess (hashtag, action, null);

        if (OnRecoverySuccess != null)
        {
            OnRecoverySuccess.Invoke ();
        }
    }  

    /// <summary>
    /// new hides the base HandleError, so every error call made inside this class, including the
    /// Facebook cancel path, also raises OnLoginFail. Subscribers get GetErrorData's message for
    /// the code, not the action text.
    /// </summary>
    new void HandleError (string hashtag, string action, PlayFabErrorCode errorCode)
    {
        base.HandleError (hashtag, action, errorCode);

        if (OnLoginFail != null)
        {
            OnLoginFail.Invoke (GetErrorData (errorCode).Message);
        }
    }

}
