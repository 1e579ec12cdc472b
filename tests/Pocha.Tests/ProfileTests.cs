/*
 * Drives the profile screen of a running game session through named UI actions, then asserts what
 * it shows and what the player and the back end keep. Customize is the shared entry: it opens the
 * profile, enters editing and shows one tab's list, and the Tap helpers then search that list for
 * an item by id. A purchase is confirmed through the tab's panel, and a choice is saved by a
 * second EditProfile call. Most tests log out and back in, so what they assert is what the next
 * login brings back, not what stayed in memory.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Player;

// The profile: its statistics and achievements, the nickname, and the avatars, decks and table
// backgrounds chosen or bought with coins.
public class ProfileTests : IDisposable {
    /// <summary>
    /// xUnit makes a new instance for every test and disposes it afterwards, so ForgetMenuPanel
    /// runs after each test, whether it passed or failed.
    /// </summary>
    public void Dispose() {
        ForgetMenuPanel();
    }

    /// <summary>On the profile, editing, on the tab of that toggle (the avatars', decks' or backgrounds').</summary>
    static UIPanelProfile Customize(GameSession g, Func<UIPanelProfile, Toggle> tab) {
        g.Do("UIMenuController.GoToProfile");
        g.Do("wait 0.5");
        // The panel is looked up once and returned, so callers can read its fields, such as its
        // avatar image, after later steps.
        UIPanelProfile profile = g.Find<UIPanelProfile>();
        g.Do("UIPanelProfile.EditProfile");
        // The tab is chosen between entering editing and ShowCurrentCustomizePanel, so the panel
        // shown is that tab's; the 2-second wait gives its items time to appear before they are
        // searched.
        tab(profile).isOn = true;
        g.Do("UIPanelProfile.ShowCurrentCustomizePanel");
        g.Do("wait 2");
        return profile;
    }

    /// <summary>Taps the item of that id in the shown list.</summary>
    static void Tap<T>(GameSession g, string id, Func<T, string> idOf, Action<T> select) where T : Component {
        // Single throws when no item or more than one item has that id, so a missing or duplicated
        // item fails the test at the tap instead of selecting another.
        select(UnityEngine.Object.FindObjectsOfType<T>().Single(item => idOf(item) == id));
        g.Do("wait 0.1");
    }

    static void TapDeck(GameSession g, string id) { Tap<UIDeckItem>(g, id, d => d.Id, d => d.OnSelect()); }

    static void TapAvatar(GameSession g, string id) { Tap<UIAvatar>(g, id, a => a.Id, a => a.OnSelect()); }

    static void TapBackground(GameSession g, string id) { Tap<UIBackgroundItem>(g, id, b => b.Id, b => b.OnSelect()); }

    [Fact]
    public void TheProfileShowsThePlayersStatisticsFromTheBackEnd() {
        GameSession g = Registered("ines");
        // The arguments match the shown values as played games 3, won 2, time 3700, experience
        // 600, points 45 and level 2. 3700 is shown as 1h 1' 40'' because 3600 + 60 + 40 = 3700.
        new PlayfabLeaderboards(true).UpdateStatistics(3, 2, 3700, 600, 45, 2);
        // Logging out and in again makes the profile show what the login brings, not what the
        // upload left in memory.
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        LogIn(g, "ines", "secret1");
        Reach(g, "menu");

        g.Do("UIMenuController.GoToProfile");
        g.Do("wait 0.5");

        UIPanelStatistics stats = g.Find<UIPanelStatistics>();
        Assert.Equal(new[] { "2", "3", "2", "1h 1' 40''", "45" },
            new[] { stats.levelStat, stats.totalGamesStat, stats.wonGamesStat, stats.totalTimeStat, stats.totalPointsStat }.Select(s => s.text.text));
        Assert.Equal("ines", Text(g, "nicknameText"));
        Assert.Equal("Username: ines", Text(g, "usernameLabel"));
        Assert.Equal("1000", Text(g, "balanceText"));
        Assert.Equal("2", Text(g, "levelIndicator"));
        Assert.Equal("600", Text(g, "currentXP"));
        Assert.Empty(Errors.Take());
    }

    // Only the nickname changes: the deck and table chosen on an earlier visit stay.
    [Fact]
    public void TheNewNicknameIsSavedAndShownInTheMenu() {
        GameSession g = Registered("juan");
        GlobalState.Instance.CurrentDeck = CardsResources.Decks.Sleepy_French;
        GlobalState.Instance.CurrentBackground = GlobalState.Backgrounds.POCHA_Red;
        Customize(g, p => p.avatarsToggle);
        g.Do("UIPanelProfile.OnEditNickSelected");
        g.Do("type UIPanelProfile.displayNameField Juanito");

        // This second EditProfile call is the save: the nickname, the saved message and the Who Am
        // I? achievement are all checked only after it.
        g.Do("UIPanelProfile.EditProfile");
        g.Do("wait 1");

        Assert.Equal("Juanito", Text(g, "nicknameText"));
        Assert.Equal("Achievement unlocked: Who Am I?", Text(g, "label"));
        AssertMessage(g, "Profile saved.");
        Assert.Equal(CardsResources.Decks.Sleepy_French, GlobalState.Instance.CurrentDeck);
        Assert.Equal(GlobalState.Backgrounds.POCHA_Red, GlobalState.Instance.CurrentBackground);
        g.Do("UIMenuController.GoToMainMenu");
        Assert.Equal("Juanito", Text(g, "nickname"));
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        LogIn(g, "juan", "secret1");
        Reach(g, "menu");
        // The nickname is still there after a fresh login, so the back end kept it.
        Assert.Equal("Juanito", Text(g, "nickname"));
        Assert.Empty(Errors.Take());
    }

    // The guest comes after a registered player who opened the shop on this device and logged out.
    [Fact]
    public void ADeckIsBoughtThenChosen() {
        GameSession g = Registered("ana");
        Customize(g, p => p.decksToggle);
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        g.Do("UILoginController.OnGuestLoginButtonClicked");
        Reach(g, "menu");
        Customize(g, p => p.decksToggle);
        Assert.Equal(new[] { "POCHA", "POCHA_Big", "Sleepy_French", "Sleepy_French_Big" }, UnityEngine.Object.FindObjectsOfType<UIDeckItem>().Select(d => d.Id));

        // A first tap on a deck that is not owned offers it, and the confirmation pays for it. A
        // second tap on the same id chooses it, and EditProfile then saves the choice.
        TapDeck(g, "POCHA_Big");
        g.Do("UIPanelDecks.OnConfirmingPurchase");
        g.Do("wait 0.5");
        AssertMessage(g, "Deck bought!");
        Assert.Equal("750", Text(g, "balanceText"));
        TapDeck(g, "POCHA_Big");
        g.Do("UIPanelProfile.EditProfile");

        Assert.Equal(CardsResources.Decks.POCHA_Big, GlobalState.Instance.CurrentDeck);
        g.Do("UIMenuController.GoToMainMenu");
        g.Do("wait 0.5");
        Assert.Equal("750", Text(g, "balanceText"));
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        LogIn(g, "ana", "secret1");
        Reach(g, "menu");
        // After the guest's purchase, ana's account still has 1000 coins and no items, so nothing
        // the guest bought was charged or given to the player who used the device before.
        Assert.Equal(1000, User.Inventory.VirtualCurrencyBalance);
        Assert.Empty(User.Inventory.InventoryItems);
        Assert.Empty(Errors.Take());
    }

    // A guest's coins are the device's, the purchase the back end's: what it refuses is not bought,
    // what it sells is still paid for at the next start.
    [Fact]
    public void ADeckTheBackEndRefusesStaysOnSale() {
        GameSession g = Guest();
        User.Inventory.VirtualCurrencyBalance = 2000;
        Customize(g, p => p.decksToggle);
        TapDeck(g, "Sleepy_French_Big");
        g.Do("UIPanelDecks.OnConfirmingPurchase");
        g.Do("wait 0.5");

        TapDeck(g, "Sleepy_French");
        g.Do("UIPanelDecks.OnConfirmingPurchase");
        g.Do("wait 0.5");

        AssertMessage(g, "The deck could not be bought.");
        // 2000 becomes 1400: the 600 paid for Sleepy_French_Big is the only charge. The refused
        // Sleepy_French costs nothing and stays on sale and out of the inventory.
        Assert.Equal(1400, User.Inventory.VirtualCurrencyBalance);
        Assert.True(UnityEngine.Object.FindObjectsOfType<UIDeckItem>().Single(d => d.Id == "Sleepy_French").isOnSale);
        Assert.DoesNotContain(User.Inventory.InventoryItems, i => i.Id == "Sleepy_French");

        // A new session on the same data folder is the next start of the app; the guest there must
        // still have 1400.
        GameSession again = new GameSession(g.DataFolder).StartAt(SceneNavigator.Scenes.login);
        again.Do("UILoginController.OnGuestLoginButtonClicked");
        Reach(again, "menu");
        Assert.Equal(1400, User.Inventory.VirtualCurrencyBalance);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AnAvatarIsBoughtThenChosen() {
        GameSession g = Registered("kike");
        UIPanelProfile profile = Customize(g, p => p.avatarsToggle);

        TapAvatar(g, "avatar_03");
        g.Do("UIPanelAvatars.OnConfirmingPurchase");
        g.Do("wait 0.5");
        AssertMessage(g, "Avatar bought!");
        TapAvatar(g, "avatar_03");
        g.Do("UIPanelProfile.EditProfile");
        g.Do("wait 0.5");

        Assert.Equal("avatar_03", profile.avatarImage.sprite.name);
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        LogIn(g, "kike", "secret1");
        Reach(g, "menu");
        // After a fresh login, the back end still has avatar_03 chosen, owned and paid for, with
        // 700 coins left.
        Assert.Equal("avatar_03", User.AvatarName);
        Assert.Equal(700, User.Inventory.VirtualCurrencyBalance);
        Assert.Contains(User.Inventory.InventoryItems, i => i.Id == "avatar_03");
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void ABackgroundIsBoughtThenChosen() {
        GameSession g = Guest();
        Customize(g, p => p.backgroundsToggle);

        TapBackground(g, "POCHA_Red");
        g.Do("UIPanelBackgrounds.OnConfirmingPurchase");
        g.Do("wait 0.5");
        AssertMessage(g, "Table bought!");
        TapBackground(g, "POCHA_Red");
        g.Do("UIPanelProfile.EditProfile");

        Assert.Equal(GlobalState.Backgrounds.POCHA_Red, GlobalState.Instance.CurrentBackground);
        Assert.Equal(650, User.Inventory.VirtualCurrencyBalance);
        Assert.Empty(Errors.Take());
    }

    /// <summary>The player owns that item, as the back end's inventory says.</summary>
    static void Own(string id, ItemClass kind) {
        User.Inventory.InventoryItems.Add(new InventoryItem { Id = id, ItemClass = kind });
    }

    // An item owned is chosen at once; one on sale is offered when the coins reach its price, and
    // refused with a message when they don't.
    [Theory]
    [InlineData(true, 0, false, null)]
    [InlineData(false, 200, true, null)]
    [InlineData(false, 199, false, "You don't have enough coins to buy this.")]
    public void AvatarsAreChosenOrOfferedOrRefused(bool owned, int coins, bool offered, string message) {
        GameSession g = Guest();
        if (owned) {
            Own("avatar_01", ItemClass.AvatarPack);
        }
        UIPanelProfile profile = Customize(g, p => p.avatarsToggle);
        // The coins are set once the panel is open, right before the tap; the owned row passes
        // with 0 coins.
        User.Inventory.VirtualCurrencyBalance = coins;

        TapAvatar(g, "avatar_01");

        // The popup shows for 200 coins and not for 199, so avatar_01's price is 200: 200 reaches
        // it and the avatar is offered, while 199 falls one short and is refused with the message.
        Assert.Equal(offered, profile.avatarsPanel.confirmationPopup.popup.activeSelf);
        // Only an owned avatar becomes current at once; whether offered or refused, the current
        // one stays default.
        Assert.Equal(owned ? "avatar_01" : "default", profile.avatarsPanel.CurrentAvatarId);
        if (message != null) {
            AssertMessage(g, message);
        }
        Assert.Empty(Errors.Take());
    }

    // Online, the achievement the player wins is kept on the back end: the next login brings it.
    [Fact]
    public void AnAchievementWonOnlineIsUploaded() {
        GameSession g = Registered("lola");
        // Internet keeps the session online only for the nickname change; the label and the later
        // login are checked after it is disposed.
        using (new Internet()) {
            Customize(g, p => p.avatarsToggle);
            g.Do("UIPanelProfile.OnEditNickSelected");
            g.Do("type UIPanelProfile.displayNameField Lolita");
            g.Do("UIPanelProfile.EditProfile");
            g.Do("wait 1");
        }
        Assert.Equal("Achievement unlocked: Who Am I?", Text(g, "label"));

        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        LogIn(g, "lola", "secret1");
        Reach(g, "menu");

        Assert.Contains(AchievementTypes.WhoAmI, User.Achievements);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void TheAchievementsListWithTheirDescriptions() {
        GameSession g = Guest();
        User.WinAchievement(AchievementTypes.TheCreation);
        g.Do("UIMenuController.GoToProfile");

        g.Do("UIPanelProfile.ShowSpinner");
        g.Do("wait 1");

        UIAchievement[] all = UnityEngine.Object.FindObjectsOfType<UIAchievement>();
        // Every name of AchievementTypes but one has a row, so one member is never listed.
        Assert.Equal(Enum.GetNames(typeof(AchievementTypes)).Length - 1, all.Length);
        UIAchievement won = all.Single(a => a.Achievement.Type == AchievementTypes.TheCreation);
        Assert.Equal("The Creation", won.nameText.text);
        Assert.Equal(won.achievedColor, won.background.color);
        Assert.All(all.Where(a => !User.Achievements.Contains(a.Achievement.Type)), a => Assert.Equal(a.nonAchievedColor, a.nameText.color));
        // The first row found must be Rookie; its name and description come as one message, split
        // by a line break.
        all[0].OnSelect();
        AssertMessage(g, "ROOKIE\nFinish your first game.");
        Assert.Empty(Errors.Take());
    }
}
