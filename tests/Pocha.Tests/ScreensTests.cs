/*
 * Opens the menu's screens that have scenes of their own and asserts what each one shows, what it
 * awards and how the scene changes. Open is the shared entry: it waits for the menu, drops the
 * errors gathered so far and taps the menu button, so each test's final Errors check covers only
 * that screen. Named picks one of several alike components by its object name, while bare action
 * names leave the choice to the session. The billing and Facebook test switches are reset in
 * finally blocks, so they are off again even when a step throws.
 */
using System.Linq;
using Facebook.Unity;
using OnePF;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Player;

// The screens the menu opens with their own scene: tutorial, animated tutorial, credits, the
// curtain between scenes, leaderboards, coin store and free coins.
public class ScreensTests {
    /// <summary>Waits for the menu, then taps its button for the screen.</summary>
    static GameSession Open(GameSession g, string menuButton) {
        g.WaitFor(() => g.Scene == "menu", 5);
        // This discards the errors gathered while reaching the menu, so only later errors reach
        // the test's final check.
        Errors.Take();
        g.Do("UIMenuController." + menuButton);
        g.Do("wait 1");
        return g;
    }

    /// <summary>The one of several alike buttons that the player taps, found by its object's name.</summary>
    static T Named<T>(string name) where T : Component {
        return Object.FindObjectsOfType<T>().Single(c => c.name == name);
    }

    [Fact]
    public void OpeningEveryTutorialSectionGivesProfessor() {
        GameSession g = Open(Guest(), "GoToTutorial");
        // Every section but the points system is opened and closed. None of them wins Professor,
        // as the assertion after the loop shows.
        foreach (string section in new[] { "GameConfig", "GameRules", "AvatarInfo", "Cards", "QuickPlay", "PrivateGame", "SpecialRounds", "GameTerminology" }) {
            g.Do("UITutotialController.Show" + section + "Panel");
            g.Do("UITutoPanel.Hide");
        }
        Assert.DoesNotContain(AchievementTypes.Professor, User.Achievements);

        g.Do("UITutotialController.ShowPointsSystemPanel");
        g.Do("wait 0.5");
        Assert.StartsWith("Win exactly the tricks you bid", Text(g, "Page1"));
        g.Do("UITutoPanel.ShowNextPage");
        g.Do("wait 0.1");
        // After ShowNextPage, the first page's text is gone and the second page shows; this is the
        // moment Professor is won.
        Assert.Null(Text(g, "Page1"));
        Assert.StartsWith("Each trick more or less", Text(g, "Page2"));
        Assert.Contains(AchievementTypes.Professor, User.Achievements);
        Assert.Equal("Achievement unlocked: Professor", Text(g, "label"));
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void NextPageOnATutorialSectionsLastPageStaysThere() {
        GameSession g = Open(Guest(), "GoToTutorial");
        g.Do("UITutotialController.ShowCardsPanel");
        // Cards has two pages, so the second ShowNextPage asks for a page past the end and must
        // leave the second page shown.
        g.Do("UITutoPanel.ShowNextPage");
        g.Do("UITutoPanel.ShowNextPage");
        g.Do("wait 0.1");

        Assert.StartsWith("From highest to lowest", Text(g, "Page2"));
        Assert.Empty(Errors.Take());
        // Besides Errors, the screen's own text is checked for the start of .NET's
        // index-out-of-range message.
        Assert.DoesNotContain("Index was outside", g.Screen.ToString());
    }

    [Fact]
    public void AnimatedTutorialWalksItsStagesBackToTheTutorial() {
        GameSession g = Open(Guest(), "GoToTutorial");
        g.Do("UITutotialController.ShowInteractiveTutorial");
        g.Do("wait 1");
        Assert.Equal("animtutorial", g.Scene);
        Assert.Equal(new[] { "Stage01: Welcome to Pocha! Let's play a round together." }, g.Texts().Where(t => t.StartsWith("Stage")));
        // Seven NextState calls walk from Stage01 to Stage08; splitting at ':' keeps only each
        // stage's id for the comparison.
        for (int i = 0; i < 7; i++) {
            g.Do("TutoAnimationcontroller.NextState");
        }
        g.Do("wait 0.1");
        Assert.Equal(new[] { "Stage08" }, g.Texts().Where(t => t.StartsWith("Stage")).Select(t => t.Split(':')[0]));

        // One more NextState after Stage08 leaves the animated tutorial for the tutorial scene.
        g.Do("TutoAnimationcontroller.NextState");
        g.Do("wait 1");
        // Back in the tutorial, whose start changes the language with the stages' texts gone.
        Assert.Equal("tutorial", g.Scene);
        g.Do("UITutotialController.ShowCardsPanel");
        g.Do("wait 0.1");
        Assert.Equal("The cards", Text(g, "Title"));
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void CreditsGiveTheCreation() {
        GameSession g = Open(Guest(), "GoToCredits");

        Assert.Contains(AchievementTypes.TheCreation, User.Achievements);
        Assert.Equal("Achievement unlocked: The Creation", Text(g, "label"));
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void CurtainClosesLoadsTheSceneAndOpensForTheNext() {
        // The session starts straight at credits, with no login or menu.
        GameSession g = new GameSession().StartAt(SceneNavigator.Scenes.credits);

        SceneNavigator.LoadScene(SceneNavigator.Scenes.tutorial);
        g.Do("wait 0.3");
        Assert.Equal("credits", g.Scene);
        // 0.3 seconds after the request, the curtain is still closing: the old scene is loaded and
        // the loading text shows.
        Assert.Equal("Loading...", Text(g, "loadingText"));
        // Asked for another scene while it closes, the curtain keeps the first.
        SceneNavigator.LoadScene(SceneNavigator.Scenes.credits);
        g.Do("wait 2");
        // After 2 seconds the curtain has loaded the first scene asked for, tutorial, not credits.
        Assert.Equal("tutorial", g.Scene);

        // Once the curtain has opened again, it serves the next request normally.
        SceneNavigator.LoadScene(SceneNavigator.Scenes.credits);
        g.Do("wait 2");
        Assert.Equal("credits", g.Scene);
    }

    [Fact]
    public void CurtainAskedAgainWhileClosingStillLoadsTheScene() {
        GameSession g = new GameSession().StartAt(SceneNavigator.Scenes.credits);

        bool arrived = false;
        // The same scene is asked for again every 0.1 seconds, up to 30 times, which is 3 seconds
        // of waiting in all. The test passes only if the scene arrives, so repeated requests must
        // not keep the curtain from loading it.
        for (int i = 0; i < 30 && !arrived; i++) {
            SceneNavigator.LoadScene(SceneNavigator.Scenes.tutorial);
            g.Do("wait 0.1");
            arrived = g.Scene == "tutorial";
        }
        Assert.True(arrived);
    }

    [Fact]
    public void TheSpinnerTurnsOncePlayed() {
        GameSession g = Guest();
        g.Do("UIMenuController.GoToProfile");
        g.Do("UIPanelProfile.ShowSpinner");
        g.Do("wait 0.2");

        // An angle between 1 and 359 degrees shows the wheel has turned away from its rest
        // position and has not stopped on a whole turn.
        Assert.InRange(Named<UISpinner>("Wheel").transform.rotation.eulerAngles.z, 1f, 359f);
    }

    [Fact]
    public void AMessageShownAgainStaysItsWholeTimeInItsOwnText() {
        GameSession g = Open(Guest(), "GoToFreeCoins");
        UIMessagePopup popup = g.Find<UIFreeCoinsMessages>().popup;
        popup.show(true, true, "first", false, 2f);
        g.Do("wait 1");
        popup.show(true, true, "second", true, 2f);
        // The first message asks for 2 seconds from time 0, and the second asks for 2 seconds from
        // time 1. The check at 2.5 falls after the first message's time is over but before the
        // second's ends at 3, so the end of the first must not clear the second.
        g.Do("wait 1.5");

        Assert.Equal("second", Text(g, "bigTxt"));
        Assert.Null(Text(g, "smallTxt"));
    }

    [Fact]
    public void LeaderboardsShowEachStatisticOnItsBoardForAPlayFabPlayer() {
        GameSession g = new GameSession().StartAt(SceneNavigator.Scenes.login);
        FB.SetTestIdentity("token-ana", "Ana Garcia", "ana@example.com", "female", "02/03/1990");
        try {
            g.Do("UILoginController.OnFacebookLoginButtonClicked");
            g.Do("wait 3");
        } finally {
            // The test identity is cleared even when the login throws, so later tests start with
            // no signed-in Facebook user.
            FB.SetTestIdentity(null, null, null, null, null);
        }
        // The statistics that the end of a game uploads.
        new PlayfabLeaderboards(true).UpdateStatistics(4, 2, 600, 250, 120, 3);
        // Read as games 4, won 2, time 600, experience 250, points 120 and level 3, these
        // statistics give the 250, 120 and 2 that the boards must show.
        g.Do("wait 0.1");
        Open(g, "GoToLeaderboards");

        UILeaderboardsController boards = g.Find<UILeaderboardsController>();
        Assert.True(boards.leaderboardsCointainer.activeSelf);
        string[] shown = { "experience", "total_points", "won_games" };
        string[] values = { "250", "120", "2" };
        string[] tabs = { "ShowExperienceLeaderboard", "ShowTotalPointsLeaderboard", "ShowWonGamesLeaderboard" };
        for (int i = 0; i < tabs.Length; i++) {
            g.Do("UILeaderboardsController." + tabs[i]);
            UILeaderboardPanel panel = g.Find<UILeaderboardPanel>();
            Assert.Equal(shown[i], panel.StatName);
            foreach (GameObject list in new[] { panel.globalLeaderboardListContainer, panel.aroundLeaderboardListContainer }) {
                // In both the global list and the list around the player, the first row is
                // position 1, holds the uploaded value and has its name drawn in the highlighted
                // colour.
                UILeaderboardListItem row = list.GetComponentsInChildren<UILeaderboardListItem>().First();
                Assert.Equal("1", row.positionField.text);
                Assert.Equal(values[i], row.valueField.text);
                Assert.Equal(row.highlighted, row.nameField.color);
            }
        }
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void CoinStoreListsThePacksAndUnpaidBillingGivesNoCoins() {
        GameSession g = Open(Guest(), "GoToCoinsStore");
        int balance = User.Inventory.VirtualCurrencyBalance;

        UICoinStoreController store = g.Find<UICoinStoreController>();
        // Prices are written with a decimal comma, and the euro sign is kept apart from the value.
        Assert.Equal(new[] { "Remove ads", "1,99", "€" }, new[] { store.adsStoreItem.textName.text, store.adsStoreItem.textPriceValue.text, store.adsStoreItem.textPriceCurrency.text });
        Assert.Equal(new[] { "1000 0,99", "5000 3,99", "12000 7,99", "30000 14,99" },
            store.coinsStoreItems.Select(i => i.textName.text + " " + i.textPriceValue.text));
        Assert.Equal(balance.ToString(), store.coinsText.text);

        // The bare action taps the Remove ads item; the same call makes the player ad-free in the
        // no-ads test, where payments are accepted. CoinPack1 is then tapped by name.
        g.Do("UIStoreItem.OnClickPurchaseButton");
        Named<UIStoreItem>("CoinPack1").OnClickPurchaseButton();
        g.Do("wait 1");
        // No test payment is accepted here, so neither tap changes the balance, the ad-free flag
        // or the Remove ads item.
        Assert.Equal(balance, User.Inventory.VirtualCurrencyBalance);
        Assert.Equal(balance.ToString(), store.coinsText.text);
        Assert.False(User.AdFree);
        Assert.True(store.adsStoreItem.Enabled);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void PaidCoinPackIsCreditedAndConsumedSoItCanBeBoughtAgain() {
        GameSession g = Open(Guest(), "GoToCoinsStore");
        int balance = User.Inventory.VirtualCurrencyBalance;
        OpenIAB.SetTestPaymentsAccepted(true);
        try {
            Named<UIStoreItem>("CoinPack2").OnClickPurchaseButton();
            g.Do("wait 1");
            Assert.Equal(balance + 5000, User.Inventory.VirtualCurrencyBalance);
            AssertMessage(g, "You got 5000 coins!");

            // Buying CoinPack2 again works because the first purchase was consumed, and 5000 paid
            // twice gives balance + 10000.
            Named<UIStoreItem>("CoinPack2").OnClickPurchaseButton();
            g.Do("wait 1");
        } finally {
            OpenIAB.SetTestPaymentsAccepted(false);
        }
        Assert.Equal(balance + 10000, User.Inventory.VirtualCurrencyBalance);
        Assert.Equal((balance + 10000).ToString(), g.Find<UICoinStoreController>().coinsText.text);
        Assert.False(User.AdFree);
    }

    [Fact]
    public void NoAdsBoughtOnOneDeviceIsRestoredOnAnother() {
        GameSession g = Open(Guest(), "GoToCoinsStore");
        int balance = User.Inventory.VirtualCurrencyBalance;
        OpenIAB.SetTestPaymentsAccepted(true);
        try {
            g.Do("UIStoreItem.OnClickPurchaseButton");
            g.Do("wait 1");
        } finally {
            OpenIAB.SetTestPaymentsAccepted(false);
        }
        Assert.True(User.AdFree);
        Assert.False(g.Find<UICoinStoreController>().adsStoreItem.Enabled);
        Assert.Equal(balance, User.Inventory.VirtualCurrencyBalance);

        // A new guest session stands for another device: ad-free is false again until restoring
        // purchases brings it back.
        g = Open(Guest(), "GoToCoinsStore");
        Assert.False(User.AdFree);
        g.Do("UICoinStoreController.OnRestorePurchasesClicked");
        g.Do("wait 1");
        Assert.True(User.AdFree);
        Assert.False(g.Find<UICoinStoreController>().adsStoreItem.Enabled);
    }

    [Fact]
    public void FreeCoinsWithNoAdOrNoSignInShowTheirMessagesAndGiveNothing() {
        GameSession g = Open(Guest(), "GoToFreeCoins");
        int balance = User.Inventory.VirtualCurrencyBalance;
        // The video pays 200 and the share pays 100; the loading text is left out of the
        // comparison.
        Assert.Equal(new[] { "coinsText: 200", "buttonText: Watch a video", "coinsText: 100", "buttonText: Share", "balanceText: " + balance },
            g.Texts().Where(t => !t.StartsWith("loadingText")));

        g.Do("UIShopItem.OnButtonClick");
        AssertMessage(g, "No video is available right now. Try again later.");

        Named<UIShopItem>("Facebook").OnButtonClick();
        AssertMessage(g, "The post was not shared.");
        Assert.Equal(balance, User.Inventory.VirtualCurrencyBalance);
        Assert.DoesNotContain(AchievementTypes.TheOportunist, User.Achievements);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void FinishedVideoPaysItsRewardAndSkippedPaysNothing() {
        GameSession g = Open(Guest(), "GoToFreeCoins");
        int balance = User.Inventory.VirtualCurrencyBalance;

        // The test ad is ready but reports Skipped, so the video item shows its message and pays
        // nothing.
        Advertisement.SetTestAdReady("rewardedVideo", ShowResult.Skipped);
        g.Do("UIShopItem.OnButtonClick");
        AssertMessage(g, "You skipped the video, so there are no coins this time.");
        Assert.Equal(balance, User.Inventory.VirtualCurrencyBalance);

        Advertisement.SetTestAdReady("rewardedVideo", ShowResult.Finished);
        g.Do("UIShopItem.OnButtonClick");
        // A finished video pays 200 after the wait, updates the shown balance and wins
        // TheOportunist.
        g.Do("wait 3");
        Assert.Equal(balance + 200, User.Inventory.VirtualCurrencyBalance);
        Assert.Equal((balance + 200).ToString(), g.Find<UIFreeCoinsController>().balanceText.text);
        Assert.Contains(AchievementTypes.TheOportunist, User.Achievements);
    }
}
