/*
 * Drives a GameSession through the account screens the way a player would. The helpers imported
 * from Player start a device, fill in and submit the forms, and wait for a scene. g.Do calls a
 * named UI handler. Each test then checks the static User state, the texts on screen, and that
 * Errors.Take finds nothing. A second GameSession built on the same DataFolder starts from what
 * the first one saved there, so the earlier session decides where the next start opens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Player;

// The account: the start, guest login, register, login by email or username, recovery, logout.
public class AccountTests : IDisposable {
    /// <summary>
    /// xUnit makes a new instance for every test and disposes it afterwards, so ForgetMenuPanel
    /// runs once after each test, whether the test passed or failed.
    /// </summary>
    public void Dispose() {
        ForgetMenuPanel();
    }

    [Fact]
    public void ANewPlayerReachesLoginAndARememberedOneTheMenu() {
        // Registering reaches the menu straight away. After a logout the player logs back in with
        // LogIn's last argument true, and a fresh start on the same data folder then opens on the
        // menu with the nickname shown and User.IsUserLogged set.
        GameSession g = NewDevice().Start(22);
        Assert.Equal("login", g.Scene);
        Register(g, "ana", "ana@mail.com", "secret1");
        Reach(g, "menu");
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        LogIn(g, "ana", "secret1", true);
        Reach(g, "menu");

        GameSession again = new GameSession(g.DataFolder).Start(22);

        Assert.Equal("menu", again.Scene);
        Assert.Equal("ana", Text(again, "nickname"));
        Assert.True(User.IsUserLogged);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AGuestPlaysOnTheDeviceOnly() {
        GameSession g = Guest();

        Assert.Equal(LoginMethod.Guest, User.LoginMethod);
        Assert.StartsWith("GUEST_", Text(g, "nickname"));
        // Reading the saved guest back with LoadLoggedUser(Guest) gives the same username, so the
        // guest account was written to the device.
        Assert.Equal(User.Username, PersistenceManager.LoadLoggedUser(LoginMethod.Guest).Username);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void RegisteringLogsTheNewPlayerIn() {
        GameSession g = Registered("bea");

        Assert.Equal(LoginMethod.Custom, User.LoginMethod);
        Assert.Equal("bea", User.Username);
        Assert.Equal("bea@mail.com", User.Email);
        Assert.Equal("bea", Text(g, "nickname"));
        Assert.Equal("1000", Text(g, "balanceText"));
        Assert.Empty(Errors.Take());
    }

    // Each bad field is marked and nothing is sent: the player stays on the form.
    [Theory]
    [InlineData("bea@mail", "bea", "secret1", "secret1", true, "emailField")]
    [InlineData("bea@mail.com", "be", "secret1", "secret1", true, "usernameField")]
    [InlineData("bea@mail.com", "bea", "short", "short", true, "passwordField")]
    [InlineData("bea@mail.com", "bea", "secret1", "secret2", true, "repeatedPasswordField")]
    [InlineData("bea@mail.com", "bea", "secret1", "secret1", false, "termsAndConditionsField")]
    public void RegisterRefusesABadField(string email, string username, string password, string repeated, bool terms, string field) {
        // Each row breaks exactly one field and keeps the rest valid: an email with no dot after
        // the @, a two-letter username, a five-letter password, a repeat that differs, or the
        // terms left unticked.
        GameSession g = AtLogin();
        Register(g, username, email, password, repeated, terms);
        g.Do("wait 2");

        UIPanelRegister form = g.Find<UIPanelRegister>();
        // The last column is read by reflection as a public field of UIPanelRegister. If one of
        // those fields is renamed, GetField returns null and the test fails.
        Selectable marked = (Selectable)typeof(UIPanelRegister).GetField(field).GetValue(form);
        Assert.Equal(GlobalState.Instance.errorColor, marked.colors.normalColor);
        Assert.Equal("login", g.Scene);
        // A null smallTxt text means no message was shown at all, unlike the refusals below, which
        // AssertMessage checks.
        Assert.Null(Text(g, "smallTxt"));
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void RegisterRefusesATakenName() {
        GameSession g = Registered("bea");
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");

        // Only the username repeats here; the email is a new one.
        Register(g, "bea", "other@mail.com", "secret1");

        AssertMessage(g, "That email or username is already taken.");
        Assert.Equal("login", g.Scene);
        Assert.Empty(Errors.Take());
    }

    [Theory]
    [InlineData("cris@mail.com")]
    [InlineData("cris")]
    public void APlayerLogsInByEmailOrUsername(string user) {
        GameSession g = Registered("cris");
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");

        // The account made by Registered("cris") has secret1 as its password, which is why this
        // login succeeds with either identifier.
        LogIn(g, user, "secret1");
        Reach(g, "menu");

        Assert.Equal("cris", User.Username);
        Assert.Equal("cris", Text(g, "nickname"));
        Assert.Empty(Errors.Take());
    }

    // After a logout the saved player stays on the device: a wrong password is still just refused,
    // in the player's language, and the right one then logs in.
    [Fact]
    public void AWrongPasswordIsRefusedInThePlayersLanguage() {
        const string user = "cris@mail.com";
        GameSession g = Registered("cris");
        g.Do("UIMenuController.GoToSettings");
        // Setting the dropdown to index 1 and calling ChangeLanguage switches to the language of
        // the message checked below, and that choice outlasts the logout.
        g.Find<UIPanelSettings>().languageDropdown.value = 1;
        g.Do("UIPanelSettings.ChangeLanguage");
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");

        LogIn(g, user, "secret2");

        AssertMessage(g, "El usuario, el correo o la contraseña no son correctos.");
        Assert.Equal("login", g.Scene);
        g.Do("wait 3");
        LogIn(g, user, "secret1");
        Reach(g, "menu");
        Assert.Equal("cris", User.Username);
        Assert.Empty(Errors.Take());
    }

    [Theory]
    [InlineData("dani@mail.com", "We have sent you an email to reset your password.")]
    [InlineData("nobody@mail.com", "There is no account with those details.")]
    public void RecoverySendsTheEmailOrSaysThereIsNoSuchAccount(string email, string message) {
        // The first row uses the email that Registered("dani") created; no account has the second
        // one.
        GameSession g = Registered("dani");
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");

        g.Do("UILoginController.OnCustomRecoveryButtonClicked");
        g.Do("type UIPanelRecovery.emailField " + email);
        g.Do("UIPanelRecovery.OnSubmit");

        AssertMessage(g, message);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void LoggingOutLeadsToLoginAndTheNextStartStaysThere() {
        GameSession g = Registered("eva");

        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        Assert.False(User.IsUserLogged);

        // Unlike the first test, the logout leaves no logged user, so the restart on the same data
        // folder opens at login.
        GameSession again = new GameSession(g.DataFolder).Start(22);
        Assert.Equal("login", again.Scene);
        Assert.Empty(Errors.Take());
    }

    // An address whose domain ends in four letters or more is as good as any other.
    [Fact]
    public void AnEmailWithALongDomainEndingRegisters() {
        GameSession g = AtLogin();

        Register(g, "bea", "bea@mail.info", "secret1");
        // Reaching the menu shows the address passed the form's checks.
        Reach(g, "menu");

        Assert.Equal("bea@mail.info", User.Email);
        Assert.Empty(Errors.Take());
    }
}
