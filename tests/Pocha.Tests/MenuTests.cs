/*
 * Checks the menu scene in a running session: which panel each button shows, the once-a-day coin
 * reward for guests and for back-end players, settings that persist into a new session, the
 * two-step exit, the news ticker and the offline notice. Some tests start a second session on the
 * same data folder to check what was saved. Where the answer of the connectivity check decides
 * what appears, the tests wait with WaitForTheNetwork, and they scope the internet with Internet
 * only where it should be present.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Player;

// The menu: its panels and buttons, the daily coins, the settings, quitting, the news ticker and the
// connectivity check.
public class MenuTests : IDisposable {
    public void Dispose() {
        ForgetMenuPanel();
    }

    static bool Shown(Component panel) {
        // activeInHierarchy is true only when the panel and all its parents are active, so a panel
        // inside a hidden parent counts as not shown.
        return panel.gameObject.activeInHierarchy;
    }

    [Fact]
    public void EachMenuButtonShowsItsOwnPanelOnly() {
        GameSession g = Guest();
        UIMenuController menu = g.Find<UIMenuController>();
        Component[] panels = { menu.mainMenu, menu.settings, menu.gameConfigPanel, menu.profile, menu.friends };
        string[] buttons = { "GoToMainMenu", "GoToSettings", "GoToGameConfig", "GoToProfile", "GoToFriends" };

        // Pressed in reverse order, so the main menu's button comes last; after each press only
        // that button's panel may be shown.
        for (int i = buttons.Length - 1; i >= 0; i--) {
            g.Do("UIMenuController." + buttons[i]);
            g.Do("wait 0.5");
            Assert.Equal(new[] { panels[i] }, panels.Where(Shown));
        }
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AMenuButtonOpensItsScreen() {
        GameSession g = Guest();

        g.Do("UIMenuController.GoToCoinsStore");

        Reach(g, "coinstore");
    }

    [Fact]
    public void AGuestGetsTheDailyCoinsOnceADay() {
        GameSession g = Guest();
        AssertMessage(g, "Daily reward: 50 coins!");
        // A new guest's 1000 coins plus the daily 50 give 1050.
        Assert.Equal("1050", Text(g, "balanceText"));
        Assert.Equal(1050, User.Inventory.VirtualCurrencyBalance);

        // A second session on the same data folder and on the same day gives no second reward: the
        // balance stays 1050 and no message appears.
        GameSession again = new GameSession(g.DataFolder).StartAt(SceneNavigator.Scenes.login);
        again.Do("UILoginController.OnGuestLoginButtonClicked");
        Reach(again, "menu");
        again.Do("wait 3");

        Assert.Equal("1050", Text(again, "balanceText"));
        Assert.Null(Text(again, "smallTxt"));
        Assert.Empty(Errors.Take());
    }

    // The player's coins are the back end's: the reward goes there, with the coin statistics, and
    // the day it was given.
    [Fact]
    public void APlayerGetsTheDailyCoinsOnTheBackEndTheNextDay() {
        GameSession g = Registered("fer");
        Assert.Equal("1000", Text(g, "balanceText"));
        // Sets the back end's last login to yesterday, so the next login counts as a new day.
        new PlayfabUser(true).UpdateUserLastLogin(DateTime.Today.AddDays(-1).ToString());
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");

        LogIn(g, "fer", "secret1");
        Reach(g, "menu");

        AssertMessage(g, "Daily reward: 50 coins!");
        Assert.Equal("1050", Text(g, "balanceText"));
        // The reward also adds 50 to the back end's won-coins statistic.
        Assert.Equal(50, User.Statistics.TotalWonCoins);
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        LogIn(g, "fer", "secret1");
        Reach(g, "menu");
        g.Do("wait 3");
        Assert.Equal(1050, User.Inventory.VirtualCurrencyBalance);
        // A second login on the same day keeps the balance and the statistic, and records today as
        // the last login.
        Assert.Equal(DateTime.Today, User.LastLogin);
        Assert.Equal(50, User.Statistics.TotalWonCoins);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void TheLanguageChangesTheTextsOnScreen() {
        GameSession g = Registered("gala");
        g.Do("UIMenuController.GoToSettings");
        // Option 1 of the dropdown is Spanish, as the language code checked below shows.
        g.Find<UIPanelSettings>().languageDropdown.value = 1;
        g.Do("UIPanelSettings.ChangeLanguage");
        g.Do("UIMenuController.GoToMainMenu");
        g.Do("wait 10");
        // Both the offline notice and the next news item then come in Spanish.
        WaitForTheNetwork(g, () => Text(g, "notificationText") == "Estás sin conexión.");
        Assert.Equal("Estás sin conexión.", Text(g, "notificationText"));
        g.Do("wait 10.5");

        Assert.Contains(Text(g, "notificationText"), new[] { "Nuevas barajas en la tienda: ¡prueba la baraja Sleepy French!", "Las partidas online pueden ir lentas el domingo por la noche entre las 2:00 y las 3:00 mientras se actualizan los servidores." });
        g.Do("UIMenuController.GoToProfile");
        g.Do("wait 0.5");
        Assert.Equal("Usuario: gala", Text(g, "usernameLabel"));
        Assert.Equal("es", GlobalState.Instance.CurrentLanguage);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void MusicAndSoundSwitchedOffStayOff() {
        GameSession g = Guest();
        g.Do("UIMenuController.GoToSettings");
        foreach (Toggle toggle in g.Find<UIPanelSettings>().GetComponentsInChildren<Toggle>()) {
            Assert.True(toggle.isOn);
            // Every toggle starts on and is switched off before the two switch calls read them.
            toggle.isOn = false;
        }
        g.Do("UIMusicSetting.SwitchMusic");
        g.Do("Assets.Scripts.UISoundSetting.SwitchSound");
        Assert.False(PlayerSettings.Instance.isSoundEnabled());

        GameSession again = new GameSession(g.DataFolder).StartAt(SceneNavigator.Scenes.login);
        again.Do("UILoginController.OnGuestLoginButtonClicked");
        Reach(again, "menu");
        again.Do("UIMenuController.GoToSettings");

        // The new session reads the saved settings, so every toggle is off there too.
        Assert.All(again.Find<UIPanelSettings>().GetComponentsInChildren<Toggle>(), t => Assert.False(t.isOn));
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void ExitAsksThenQuits() {
        GameSession g = Guest();

        g.Do("UIPanelMainMenu.OnExitClicked");
        // The first press only asks; the app quits only when the popup's exit is pressed.
        Assert.False(Application.isQuitting);
        g.Do("UICloseAppPopup.OnExitClicked");

        Assert.True(Application.isQuitting);
        Assert.Empty(Errors.Take());
    }

    // The offline notice comes between the news when the connectivity check has its answer, which
    // the news turned at the same time may show before it; the next news follow the notice.
    [Fact]
    public void TheNewsTurnInThePlayersLanguage() {
        GameSession g = Registered("hugo");
        // The welcome line shows first, before any news.
        Assert.Equal("Welcome! Win games to climb the leaderboards and earn coins.", Text(g, "notificationText"));
        g.Do("wait 10");
        WaitForTheNetwork(g, () => Text(g, "notificationText") == "You are offline.");
        g.Do("wait 10.5");
        Assert.Contains(Text(g, "notificationText"), new[] { "New decks in the shop: try the Sleepy French deck!", "Online games may be slow on Sunday night between 2:00 and 3:00 while the servers are updated." });
    }

    [Fact]
    public void OnlineTheNewsTurnOn() {
        GameSession g = Registered("ivan");
        using (new Internet()) {
            g.Do("wait 10");
        }

        // With the internet present, the check reports online and the ticker moves from the
        // welcome to the first news item.
        Assert.Equal(GlobalState.ConnectionStates.online, GlobalState.Instance.ConnectionState);
        Assert.Equal("New decks in the shop: try the Sleepy French deck!", Text(g, "notificationText"));
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void OfflineTheMenuSaysSoAndOffersTheBots() {
        GameSession g = Guest();
        g.Do("wait 10");
        // Waits for whatever the ticker shows once the connectivity check has answered.
        WaitForTheNetwork(g, () => Text(g, "notificationText") != null);
        Assert.Equal("You are offline.", Text(g, "notificationText"));

        User.IsTutorialShowed = true;
        g.Do("UIMenuController.CheckConnectionToQuickGame");
        WaitForTheNetwork(g, () => Text(g, "smallTxt") != null);

        AssertMessage(g, "You are offline. You can still play against the bots.");
        Assert.Equal(GlobalState.ConnectionStates.offline, GlobalState.Instance.ConnectionState);
        // Offline, the quick game is refused with a message and the main menu stays shown.
        Assert.True(Shown(g.Find<UIMenuController>().mainMenu));
        Assert.Empty(Errors.Take());
    }

    // The check waits for its answer while the menu runs on: a slow answer is not taken for no
    // internet, and when it comes the public game goes on.
    [Fact]
    public void TheMenuRunsOnWhileTheCheckWaitsForASlowAnswer() {
        GameSession g = Guest();
        g.Do("wait 3");
        User.IsTutorialShowed = true;
        UIMenuController menu = g.Find<UIMenuController>();

        using (new Internet(slow: true)) {
            g.Do("UIMenuController.CheckConnectionToNormalGame");
            g.Do("wait 1");
            // One second into a slow check no message has appeared and the main menu still shows.
            Assert.Null(Text(g, "smallTxt"));
            Assert.True(Shown(menu.mainMenu));
        }

        // Once the answer comes, the normal game's config panel opens.
        Assert.True(Shown(menu.gameConfigPanel));
        Assert.Empty(Errors.Take());
    }
}
