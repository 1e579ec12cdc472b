/*
 * Runs the game's social flows and checks them both on screen and in the back end's state, which a
 * session keeps as playfab_title_state.json in its data folder and which Account reads. Most tests
 * register a player, then log out and register or log in as another on the same device, so one
 * session plays both sides of a friendship or an invitation. Facebook identities, service outages
 * and push callbacks are static test switches: the constructor clears the push callbacks before
 * each test, and Dispose resets the identity and the outage after it. The last tests build a
 * version 1 profile and follow its upgrade and the retry of failed uploads.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using PlayFab;
using UnityEngine;
using Xunit;
using static Player;

// The social features and their services: Facebook login, friends, game invitations, push, the
// retry of failed uploads and the profile upgrade, and the log viewer.
public class SocialTests : IDisposable {
    /// <summary>
    /// xUnit builds the class anew for each test, so this clearing runs before every test.
    /// </summary>
    public SocialTests() {
        // A new start of the app has no push handlers; the tests' one process keeps them.
        PlayFabGoogleCloudMessaging._RegistrationReadyCallback = null;
        PlayFabGoogleCloudMessaging._RegistrationCallback = null;
        PlayFabGoogleCloudMessaging._MessageCallback = null;
    }

    public void Dispose() {
        ForgetMenuPanel();
        // These are reset here so that a test which failed before its own reset leaves no
        // signed-in identity or outage for the next test.
        FB.SetTestIdentity(null, null, null, null, null);
        PlayFabClientAPI.SetTestServiceUnavailable(false);
    }

    /// <summary>Logs out to the login screen.</summary>
    static void LogOut(GameSession g) {
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
    }

    /// <summary>On the same device, logs out and registers another player; back on the menu.</summary>
    static void RegisterAnother(GameSession g, string username) {
        LogOut(g);
        Register(g, username, username + "@mail.com", "secret1");
        Reach(g, "menu");
    }

    /// <summary>On the same device, logs out and logs in as that player; back on the menu.</summary>
    static void Switch(GameSession g, string username) {
        LogOut(g);
        LogIn(g, username, "secret1");
        Reach(g, "menu");
    }

    /// <summary>What the back end keeps of the player of that username.</summary>
    static JToken Account(GameSession g, string username) {
        // The file is read afresh on every call, so it shows what the back end holds at that
        // moment; Single throws if the username is missing or repeated.
        JObject state = JObject.Parse(File.ReadAllText(Path.Combine(g.DataFolder, "playfab_title_state.json")));
        return state["Accounts"].Single(a => (string)a["Username"] == username);
    }

    static void Friends(GameSession g) {
        g.Do("UIMenuController.GoToFriends");
        g.Do("wait 1");
    }

    static void AddFriend(GameSession g, string nameOrEmail) {
        g.Do("UIFriendsPanel.OnAddFriendClicked");
        g.Do("type UIInvitePopup.inputField " + nameOrEmail);
        g.Do("UIInvitePopup.OnAcceptButtonClicked");
        g.Do("wait 1");
    }

    static string[] FriendRows() {
        return UnityEngine.Object.FindObjectsOfType<UIFriendListItem>().Select(f => f.friendNameText.text).ToArray();
    }

    /// <summary>
    /// The logged-in player adds that friend, creates a private online game from the friends and
    /// invites the friend from the loading screen, then leaves the game for the menu.
    /// </summary>
    static void Invite(GameSession g, string friend) {
        Friends(g);
        AddFriend(g, friend);
        g.Do("UIFriendsPanel.OnCreateGameClicked");
        g.Do("UIMenuController.PlayNormalGame");
        Reach(g, "loadinggame");
        // The invitation is sent from the loading screen's list, and the game is then cancelled,
        // so the sender ends on the menu.
        g.Do("UILoadingGameController.OnButonInvitePressed");
        g.Do("wait 1");
        g.Do("UIFriendToInviteListItem.OnSendInviteButtonClicked");
        g.Do("wait 0.5");
        g.Do("UILoadingGameController.OnButtonCancelPressed");
        Reach(g, "menu");
    }

    [Fact]
    public void FacebookWithNoSignInShowsItsErrorAndASignedInOneGetsAnAccount() {
        GameSession g = AtLogin();
        g.Do("UILoginController.OnFacebookLoginButtonClicked");
        AssertMessage(g, "Something went wrong. Please try again.");
        Assert.Equal("login", g.Scene);

        // With a test identity set, the same button signs in, and a new account is made from the
        // Facebook name and email.
        FB.SetTestIdentity("token-ana", "Ana Garcia", "ana@example.com", "female", "02/03/1990");
        g.Do("UILoginController.OnFacebookLoginButtonClicked");
        Reach(g, "menu");

        Assert.Equal(LoginMethod.Facebook, User.LoginMethod);
        // Only the start of the username is fixed, taken from the name without its space.
        Assert.StartsWith("AnaGarci", User.Username);
        Assert.Equal("ana@example.com", (string)Account(g, User.Username)["Email"]);
        Assert.Equal("token-ana", (string)Account(g, User.Username)["FacebookToken"]);
        // The birth year is the year part of 02/03/1990.
        Assert.Equal("1990", User.BirthYear);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AFacebookEmailWithAnAccountIsLinkedOnceItsPasswordIsGiven() {
        GameSession g = Registered("ana");
        LogOut(g);
        // The Facebook email is ana's, so instead of a new account being made, a password panel
        // asks for ana's password.
        FB.SetTestIdentity("token-ana", "Ana Garcia", "ana@mail.com", "female", "02/03/1990");
        g.Do("UILoginController.OnFacebookLoginButtonClicked");
        g.Do("wait 1");
        UIPanelPassword password = g.Find<UIPanelPassword>();

        g.Do("type UIPanelPassword.passwordField wrong12");
        g.Do("UIPanelPassword.OnSubmit");
        AssertMessage(g, "The username, email or password is not correct.");
        // A wrong password leaves the panel open for another try.
        Assert.True(password.IsActive());
        g.Do("type UIPanelPassword.passwordField secret1");
        g.Do("UIPanelPassword.OnSubmit");
        Reach(g, "menu");

        Assert.Equal(LoginMethod.Facebook, User.LoginMethod);
        Assert.Equal("ana", User.Username);
        Assert.Equal("token-ana", (string)Account(g, "ana")["FacebookToken"]);
        LogOut(g);
        // With the token linked, the next Facebook login reaches the menu as ana with no password
        // asked.
        g.Do("UILoginController.OnFacebookLoginButtonClicked");
        Reach(g, "menu");
        Assert.Equal("ana", User.Username);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AFriendAddedByEmailIsListedAndRemovedAfterConfirming() {
        GameSession g = Registered("ana");
        RegisterAnother(g, "bea");
        Friends(g);
        Assert.Equal("Username: bea", Text(g, "usernameLabel"));

        AddFriend(g, "ana@mail.com");
        Assert.Equal(new[] { "ana" }, FriendRows());
        g.Do("UIFriendListItem.OnRemoveButtonClicked");
        Assert.Equal("Are you sure you want to remove 'ana' from your friends?", Text(g, "label"));
        g.Do("UIConfirmRemovePopup.OnAcceptButtonClicked");
        g.Do("wait 1");

        Assert.Empty(FriendRows());
        Assert.Null(Text(g, "label"));
        // The removal reaches the back end: bea's account keeps no friends.
        Assert.Empty(Account(g, "bea")["Friends"]);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AddingAnUnknownNameOrAFriendAgainShowsItsMessage() {
        GameSession g = Registered("ana");
        RegisterAnother(g, "bea");
        Friends(g);
        AddFriend(g, "ana");

        // Ana was added once above. Adding her again, or adding an unknown name, only shows a
        // message, and the list stays as it was.
        AddFriend(g, "ana");
        AssertMessage(g, "You are already friends.");
        AddFriend(g, "nobody");
        AssertMessage(g, "That player does not exist.");
        Assert.Equal(new[] { "ana" }, FriendRows());
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AnInvitationShowsOnTheBadgeAndAcceptingItJoinsTheFriendsGame() {
        GameSession g = Registered("ana");
        string ana = (string)Account(g, "ana")["PlayFabId"];
        RegisterAnother(g, "bea");
        Invite(g, "ana");
        Switch(g, "ana");

        // Logged in as ana, the badge counts the one invitation from bea.
        Assert.Equal("1", Text(g, "notText"));
        Friends(g);
        g.Do("UIFriendsPanel.ShowPlayRequests");
        Assert.Equal("bea", g.Find<UIRequestItem>().label.text);
        g.Do("UIRequestItem.OnAcceptButtonClicked");
        g.Do("wait 0.1");

        Assert.Equal(GlobalState.LobbyTypes.JOIN_PRIVATE_ONLINE, GlobalState.Instance.LobbyType);
        // Accepting sets the lobby to join a private online game named by the PlayFab id of bea,
        // the player who sent the invitation.
        Assert.Equal((string)Account(g, "bea")["PlayFabId"], GlobalState.Instance.FriendGameName);
        Reach(g, "loadinggame");
        // The accepted invitation is removed from ana's messages group, which sits at the root of
        // the back end's state.
        Assert.Empty(Account(g, "ana").Root["SharedGroups"][ana + "_messages"]);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void ARejectedInvitationLeavesTheListTheBadgeAndTheBackEnd() {
        GameSession g = Registered("ana");
        RegisterAnother(g, "bea");
        Invite(g, "ana");
        Switch(g, "ana");
        Friends(g);
        g.Do("UIFriendsPanel.ShowPlayRequests");

        g.Do("UIRequestItem.OnCancelButtonClicked");
        g.Do("wait 0.5");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<UIRequestItem>());
        g.Do("UIMenuController.GoToMainMenu");
        // The badge is checked after 31 seconds in the menu, so a later refresh there must not
        // bring the rejected invitation back.
        g.Do("wait 31");

        Assert.Null(Text(g, "notText"));
        Assert.Empty(PlayfabUser.GameInvites);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void WithNoTokenNothingIsRegisteredAPushShowsInTheMenuAndAnInvitationSendsOne() {
        GameSession g = Registered("ana");
        RegisterAnother(g, "bea");
        Assert.False(GlobalState.Instance.PushNotificationManager.IsRegisteredForPush);

        Invite(g, "ana");
        // The invitation still stores one push in ana's account, with a subject and a message
        // naming the sender.
        JToken push = Account(g, "ana")["Pushes"].Single();
        Assert.Equal("New game request", (string)push["Subject"]);
        Assert.Equal("bea invites you to a game of Pocha.", (string)push["Message"]);

        // Delivering a push payload by hand shows its message in the menu.
        PlayFabGoogleCloudMessaging.Receive("{\"Title\":\"New game request\",\"Message\":\"ana invites you to a game of Pocha.\"}");
        AssertMessage(g, "ana invites you to a game of Pocha.");
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void TheLogViewerIsKeptFromTheSplashAndDrawsEveryFrame() {
        GameSession g = Guest();
        Reporter reporter = g.Find<Reporter>();
        int drawn = reporter.DrawCalls;

        g.Do("wait 1");

        Assert.Same(reporter, g.Find<ReporterGUI>().GetComponent<Reporter>());
        // One second of waiting adds 30 draw calls, one per frame of the session; the viewer is
        // the same object that holds ReporterGUI.
        Assert.Equal(drawn + 30, reporter.DrawCalls);
        Assert.Empty(Errors.Take());
    }

    /// <summary>The played games, won games and points on the profile's statistics.</summary>
    static string[] Statistics(GameSession g) {
        g.Do("UIMenuController.GoToProfile");
        g.Do("wait 0.5");
        UIPanelStatistics stats = g.Find<UIPanelStatistics>();
        return new[] { stats.totalGamesStat, stats.wonGamesStat, stats.totalPointsStat }.Select(s => s.text.text).ToArray();
    }

    /// <summary>The player's profile as the first version kept it: its statistics in the user data.</summary>
    static void MakeVersion1(GameSession g) {
        new PlayfabUser(true).UpdateUserProfileVersion("1");
        // Of these arguments, 7, 3 and 45 are the ones the profile shows as played games, won
        // games and points once the profile is upgraded.
        new PlayfabUser(true).UpdateUserStatistics(7, 3, 3700, 600, 45, 1200, 200, 5);
        g.Do("wait 0.1");
    }

    [Fact]
    public void AVersion1ProfileIsUpgradedOnLoginWithItsStatistics() {
        GameSession g = Registered("ana");
        MakeVersion1(g);

        Switch(g, "ana");
        // The first login after the profile is set back to version 1 upgrades it to version 2 in
        // the back end and keeps the statistics.
        Assert.Equal(new[] { "7", "3", "45" }, Statistics(g));
        Assert.Equal("2", (string)Account(g, "ana")["Data"]["profile_version"]["Value"]);

        Switch(g, "ana");
        Assert.Equal(2, User.ProfileVersion);
        Assert.Equal(new[] { "7", "3", "45" }, Statistics(g));
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void ARememberedVersion1PlayerKeepsItsStatisticsOnTheNextStart() {
        GameSession g = Registered("ana");
        MakeVersion1(g);

        // A new session on the same data folder starts the app again and goes to the menu with the
        // player remembered.
        GameSession again = new GameSession(g.DataFolder).Start(22);

        Assert.Equal("menu", again.Scene);
        Assert.Equal(new[] { "7", "3", "45" }, Statistics(again));
        Assert.Empty(Errors.Take());
    }

    // PlayfabSync retries every 100 seconds from the start, one upload at a time.
    [Fact]
    public void AFailedUpgradeIsRetriedToVersion2WithItsStatistics() {
        GameSession g = Registered("ana");
        MakeVersion1(g);
        LogOut(g);
        LogIn(g, "ana", "secret1");
        // This waits up to 30 × 0.03 = 0.9 seconds for the profile to load, so the outage below
        // hits the upgrade that follows it.
        for (int i = 0; i < 30 && !User.IsUserLogged; i++) {
            g.Do("wait 0.03");
        }
        // The profile has come: its upgrade goes out on the next frame, while the back end is out of reach.
        PlayFabClientAPI.SetTestServiceUnavailable(true);
        g.Do("wait 0.03");
        PlayFabClientAPI.SetTestServiceUnavailable(false);
        Reach(g, "menu");
        // Both uploads of the upgrade failed and wait in order: the profile version first, then
        // the statistics.
        Assert.Equal(new[] { PendingSync.UserProfileVersion, PendingSync.StatisticsGeneral }, GlobalState.Instance.playfabSync.PendingSyncs);

        // At one upload every 100 seconds, 200 seconds give each of the two pending uploads one
        // retry, which leaves the list empty.
        g.Do("wait 200");

        Assert.Empty(GlobalState.Instance.playfabSync.PendingSyncs);
        Switch(g, "ana");
        Assert.Equal(2, User.ProfileVersion);
        Assert.Equal(new[] { "7", "3", "45" }, Statistics(g));
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AFailedAchievementIsRetriedAfterAnotherUploadSucceeded() {
        GameSession g = Registered("ana");
        using (new Internet()) {
            PlayFabClientAPI.SetTestServiceUnavailable(true);
            g.Do("UIMenuController.GoToCredits");
            Reach(g, "credits");
            // The outage covers the credits visit, so TheCreation is won on the device but its
            // upload fails.
            PlayFabClientAPI.SetTestServiceUnavailable(false);
        }
        g.Do("UICreditsController.OnBackButtonPressed");
        Reach(g, "menu");
        // The first game asked for offers the tutorial, and uploads that it was offered.
        g.Do("UIMenuController.StartOffline");

        // After 100 seconds the retry has run, following the tutorial-offer upload that succeeded.
        g.Do("wait 100");

        Switch(g, "ana");
        Assert.Contains(AchievementTypes.TheCreation, User.Achievements);
        // The retried upload brings TheCreation back and adds no None entry.
        Assert.DoesNotContain(AchievementTypes.None, User.Achievements);
        Assert.Empty(Errors.Take());
    }
}
