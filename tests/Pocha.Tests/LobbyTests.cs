/*
 * Drives whole games through the menu's buttons in a running session and checks the scene reached,
 * the global game settings, the coin balance, the seats and the messages shown. Each test readies
 * a player, presses a button (with the internet present only for that press where a connectivity
 * check comes first), waits for a scene, then checks state. The private helpers share this flow:
 * Ready sets the tutorial flag, Online wraps the press, WaitForScene blocks on the scene, and
 * AssertPlayerAndOnlineBots checks the seating. Dispose clears the test hooks of the login
 * identity and the listed match, so that no test sees another's settings.
 */
using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using Xunit;
using static Player;

// The lobby's games from the menu, on the network stand-ins where nothing else is on the network:
// public quick and normal games and a broken one, Wi-Fi, Bluetooth and friends' games, the end
// screen's video and share, and the test menu's games.
public class LobbyTests : IDisposable {
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so these resets run
    /// after every test, whether it passed or failed.
    /// </summary>
    public void Dispose() {
        ForgetMenuPanel();
        FB.SetTestIdentity(null, null, null, null, null);
        NetworkMatch.SetTestMatch(null, 0, 0);
    }

    /// <summary>
    /// The as cast gives null when the network singleton is not a PochaLobbyManager, so every use
    /// below expects the session to have made one.
    /// </summary>
    static PochaLobbyManager Lobby { get { return NetworkManager.singleton as PochaLobbyManager; } }

    /// <summary>A player on the menu who has seen the tutorial's offer, so that a game button starts the game.</summary>
    static GameSession Ready(GameSession g) {
        // Set before the button press, because the flag is read when the game button is handled.
        User.IsTutorialShowed = true;
        return g;
    }

    /// <summary>Presses a menu button that tests the connection first, with the internet there.</summary>
    static void Online(GameSession g, string button) {
        // The Internet scope is disposed as soon as the press returns, so anything the press
        // leaves for later runs without it.
        using (new Internet()) {
            g.Do("UIMenuController." + button);
        }
    }

    /// <summary>
    /// Waits up to the given seconds for the scene, then lets one more second of the session pass
    /// before the caller checks anything.
    /// </summary>
    static void WaitForScene(GameSession g, string scene, float seconds = 10) {
        g.WaitFor(() => g.Scene == scene, seconds);
        g.Do("wait 1");
    }

    /// <summary>The seats of a game that has started: the player first, then online bots.</summary>
    static void AssertPlayerAndOnlineBots(int seats) {
        APlayer[] players = Seats();
        // CustomId must run 0, 1, … seats−1 in seat order; with five seats that is 0 through 4.
        Assert.Equal(Enumerable.Range(0, seats), players.Select(p => p.CustomId));
        Assert.True(Assert.IsType<HumanPlayer>(players[0]).isLocalPlayer);
        // Every seat after the first must be a bot of an online game and never a MasterBotPlayer.
        Assert.All(players.Skip(1), p => Assert.True(Assert.IsAssignableFrom<ABotPlayer>(p).IsOnlineGame && !(p is MasterBotPlayer)));
    }

    /// <summary>The private game's choice of the game config: Wi-Fi, Bluetooth or online.</summary>
    static void PrivateGame(GameSession g) {
        g.Do("UIMenuController.CheckConnectionToPrivateGame");
        // The half second lets the config panel open before the next button is pressed.
        g.Do("wait 0.5");
    }

    /// <summary>A public game of the test menu, five seats and two short rounds, played to the end screen.</summary>
    static GameSession ExtraShortPublicGameToTheEnd() {
        GameSession g = Ready(Guest());
        Online(g, "CheckConnectionToExtraShortGame 5");
        // A 400-second limit, because two rounds of five seats are played out before the end
        // screen.
        WaitForScene(g, "endgame", 400);
        return g;
    }

    [Fact]
    public void AQuickGameFillsTheBarTakesTheFeeAndSeatsOnlineBots() {
        GameSession g = Ready(Guest());
        // Read before the press, so the fee can be checked as the difference once the table is
        // reached.
        int balance = User.Inventory.VirtualCurrencyBalance;

        Online(g, "CheckConnectionToQuickGame");
        WaitForScene(g, "loadinggame");
        GlobalState state = GlobalState.Instance;
        Assert.Equal(GlobalState.LobbyTypes.PUBLIC, state.LobbyType);
        Assert.Equal(Game.EGameLength.Quick, state.GameLength);
        Assert.Equal(5, state.NumberOfPlayers);

        // The bar fills with the time waited and the scene's load; full, it lets the table in.
        g.Do("wait 20");
        Slider bar = g.Find<UILoadingGameController>().progressBar;
        // After 20 seconds the bar holds at least the time waited, yet is still one short of full,
        // so the loading scene must still be showing.
        Assert.InRange(bar.value, 20f, bar.maxValue - 1);
        Assert.Equal("loadinggame", g.Scene);
        WaitForScene(g, "gameplay", 60);

        // The quick game's fee is the global quickGameCoinsAmount, taken by the time the table is
        // reached.
        Assert.Equal(balance - state.quickGameCoinsAmount, User.Inventory.VirtualCurrencyBalance);
        AssertPlayerAndOnlineBots(5);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void TheLoadingScreenShowsATipAndTheTableCountsDownToTheStart() {
        GameSession g = Ready(Guest());
        Online(g, "CheckConnectionToQuickGame");
        WaitForScene(g, "loadinggame");
        // Builds the twenty tip keys tip01 to tip20, since the "00" format pads the number to two
        // digits; the shown tip must be one of their texts.
        string[] tips = Enumerable.Range(1, 20).Select(i => SmartLocalization.LanguageManager.Instance.GetTextValue("ptg.tips.tip" + i.ToString("00"))).ToArray();
        Assert.Contains(g.Find<UILoadingPanel>().tipsText.text, tips);

        WaitForScene(g, "gameplay", 60);
        Text count = g.Find<UIStartCountdownPanel>().numTxt;
        // The countdown shows 2 on arrival and 0 two seconds later, then Good luck! a second after
        // that; one more second and the panel is gone.
        Assert.Equal("2", count.text);
        g.Do("wait 2");
        Assert.Equal("0", count.text);
        g.Do("wait 1");
        Assert.Equal("Good luck!", count.text);
        g.Do("wait 1");
        Assert.Null(UnityEngine.Object.FindObjectOfType<UIStartCountdownPanel>());
    }

    [Fact]
    public void TheChatOfAPublicTableSendsThePlayersLineToTheTable() {
        GameSession g = Ready(Guest());
        Online(g, "CheckConnectionToQuickGame");
        WaitForScene(g, "gameplay", 70);
        UIChatController chat = g.Find<UIChatController>();
        // Takes the errors logged while reaching the table, so the last check covers the chat
        // alone.
        Errors.Take();

        g.Do("type UIChatController.field Good luck all");
        g.Do("UIChatController.OnSubmit");
        g.Do("wait 1");
        // The sender's own line is shown with a You: prefix, the field is emptied, and the line
        // also appears among the session's texts with a message: prefix.
        Assert.Contains("You: Good luck all", chat.textComp.text);
        Assert.Equal("", chat.field.text);
        Assert.Contains("message: Good luck all", g.Texts());
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void APlayerWithoutTheFeeIsRefusedTheQuickGame() {
        GameSession g = Ready(Guest());
        // One coin short of the fee, so the refusal comes from the balance check and not from an
        // empty wallet.
        User.Inventory.VirtualCurrencyBalance = GlobalState.Instance.quickGameCoinsAmount - 1;

        Online(g, "CheckConnectionToQuickGame");

        AssertMessage(g, "You don't have enough coins to play this game.");
        Assert.Equal("menu", g.Scene);
        // The refused press leaves the balance as it was.
        Assert.Equal(GlobalState.Instance.quickGameCoinsAmount - 1, User.Inventory.VirtualCurrencyBalance);
    }

    [Fact]
    public void ANormalPublicGameHasTheChosenSeatsLengthAndBet() {
        GameSession g = Ready(Guest());
        int balance = User.Inventory.VirtualCurrencyBalance;
        Online(g, "CheckConnectionToNormalGame");
        UIGameConfig config = g.Find<UIGameConfig>();
        Assert.True(config.SelectBet.activeSelf);

        config.toggleSix.isOn = true;
        config.mediumToggle.isOn = true;
        // The bet comes from the slider and the prizes are worked out only by calculatePrizes, so
        // that call must come before reading the prize text.
        config.currentBetSlider.value = 40;
        g.Do("UIGameConfig.calculatePrizes");
        // With a bet of 40 the prizes are 120, 80 and 40, three, two and one times the bet, as the
        // last check after the game starts also shows.
        Assert.Equal("120", config.bigPrizeText.text);
        g.Do("UIMenuController.PlayNormalGame");
        WaitForScene(g, "gameplay", 70);

        Assert.Equal(Game.EGameLength.Medium, GlobalState.Instance.GameLength);
        // A normal game takes the chosen bet, here 40 coins, and not the quick game's fee.
        Assert.Equal(balance - 40, User.Inventory.VirtualCurrencyBalance);
        AssertPlayerAndOnlineBots(6);
        Assert.Equal(new[] { "120", "80", "40" }, new[] { "bigPrize", "mediumPrize", "smallPrize" }.Select(t => Text(g, t)));
        Assert.Empty(Errors.Take());
    }

    // A listed game is joined, and its host never answers here: that break comes before the fee and
    // returns nothing. A registered player's fee is taken on the back end, not from the balance he
    // sees; the network layer reports the broken connection to the lobby as it would to any client.
    [Fact]
    public void APublicGameWhoseConnectionBreaksReturnsTheFeeInTheMenu() {
        GameSession g = Ready(Registered("eva"));
        int balance = User.Inventory.VirtualCurrencyBalance;
        // Lists a match that the quick game joins; with no host answering, the lobby reports that
        // no game was found and the player stays in the menu.
        NetworkMatch.SetTestMatch("ana", 1, 5);
        Online(g, "CheckConnectionToQuickGame");
        AssertMessage(g, "No game could be found. Please try again.");
        Assert.Equal("menu", g.Scene);
        Assert.Equal(balance, User.Inventory.VirtualCurrencyBalance);

        // Clears the listed match, so the second press starts a game of its own.
        NetworkMatch.SetTestMatch(null, 0, 0);
        Online(g, "CheckConnectionToQuickGame");
        WaitForScene(g, "gameplay", 70);
        Assert.Equal(balance, User.Inventory.VirtualCurrencyBalance);

        // Reports a broken connection to the lobby as the network layer would.
        Lobby.OnClientDisconnect(new NetworkConnection());
        WaitForScene(g, "menu");

        AssertMessage(g, "The connection to the game was lost.");
        AssertMessage(g, "We have returned 10 coins to you.");
        // The menu shows the same balance the player had before, the returned 10 coins matching
        // the fee taken on the back end.
        Assert.Equal(balance.ToString(), Text(g, "balanceText"));
        Assert.Equal(PochaErrors.EErrorType.None, GlobalState.Instance.ErrorCode);
        Assert.Empty(Seats());
        // Besides the message, the return clears the error code and the seats and stops the
        // server.
        Assert.False(NetworkServer.active);
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        // Logging out and back in reloads the balance from the back end, checking that the return
        // was kept there too.
        LogIn(g, "eva", "secret1");
        Reach(g, "menu");
        Assert.Equal(balance, User.Inventory.VirtualCurrencyBalance);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AWiFiGameIsBroadcastAndItsHostStartsItWithBots() {
        GameSession g = Ready(Guest());
        int balance = User.Inventory.VirtualCurrencyBalance;
        PrivateGame(g);
        g.Do("UIGameConfig.ShowLocalOptionsPanel");
        g.Do("UIGameConfig.OnButtonCreatePressed");
        g.Do("UIMenuController.PlayNormalGame");
        WaitForScene(g, "loadinggame");

        UILoadingGameController loading = g.Find<UILoadingGameController>();
        Assert.True(loading.createLocalPanel.gameObject.activeSelf);
        Assert.Equal(User.DisplayName, loading.playersFive[0].Nickname);
        Assert.False(loading.playersFive[1].IsJoined);
        Assert.True(Lobby.discovery.running && Lobby.discovery.isServer);
        // The broadcast holds three fields separated by colons; the second is the seat count, 5,
        // and the third is the game length as a number.
        Assert.Equal("3:5:" + (int)Game.EGameLength.Short, Lobby.discovery.broadcastData);

        // Another device's client adds its player with its own details, as the network layer hands them to the host.
        ClientScene.AddPlayer(new NetworkConnection(), 0, new PochaLobbyManager.PlayerInfoMessage { nickname = "bea", avatarName = "default", username = "bea", level = 3 });
        Assert.Equal("bea", loading.playersFive[1].Nickname);

        g.Do("UILoadingGameController.OnButtonStartPressed");
        WaitForScene(g, "gameplay");

        // Starting the game stops the broadcast.
        Assert.False(Lobby.discovery.running);
        APlayer[] seats = Seats();
        Assert.Equal(Enumerable.Range(0, 5), seats.Select(p => p.CustomId));
        Assert.Equal(new[] { User.DisplayName, "bea" }, seats.Take(2).Select(p => p.Nickname));
        Assert.Equal(3, seats[1].Level);
        Assert.False(Assert.IsType<HumanPlayer>(seats[1]).isLocalPlayer);
        // The seats left empty after the two humans are filled with bots up to five.
        Assert.All(seats.Skip(2), p => Assert.IsAssignableFrom<ABotPlayer>(p));
        // A Wi-Fi game takes no coins.
        Assert.Equal(balance, User.Inventory.VirtualCurrencyBalance);

        // The host is ready to leave the table; it waits for bea.
        Lobby.OnPlayerReadyToLeaveGame(seats[0]);
        // With the second player not yet ready to leave, the server keeps running after the host's
        // call.
        Assert.True(NetworkServer.active);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AWiFiJoinListensHearsNoGameAndCancelsToTheMenu() {
        GameSession g = Ready(Guest());
        PrivateGame(g);
        g.Do("UIGameConfig.ShowLocalOptionsPanel");
        g.Do("UIGameConfig.OnButtonJoinPressed");
        WaitForScene(g, "loadinggame");
        Assert.True(g.Find<UILoadingGameController>().joinLocalPanel.gameObject.activeSelf);
        // A join runs discovery as a client, listening for broadcasts rather than sending them.
        Assert.True(Lobby.discovery.running && Lobby.discovery.isClient);

        g.Do("wait 30");
        // Thirty seconds with no broadcast heard still leaves the player waiting on the loading
        // scene.
        Assert.Equal("loadinggame", g.Scene);

        g.Do("UILoadingGameController.OnButtonCancelPressed");
        WaitForScene(g, "menu");
        Assert.False(Lobby.discovery.running);
        // Cancelling stops both discovery and the lobby's network.
        Assert.False(Lobby.isNetworkActive);
        Assert.Empty(Errors.Take());
    }

    // A broadcast heard as the network layer hands it to discovery: another version is refused; the
    // right one is joined, and a client to another device here never comes up.
    [Fact]
    public void AWiFiJoinRefusesAHostOfAnotherVersionAndTakesTheSettingsOfTheRightOne() {
        GameSession g = Ready(Guest());
        PrivateGame(g);
        g.Do("UIGameConfig.ShowLocalOptionsPanel");
        g.Do("UIGameConfig.OnButtonJoinPressed");
        WaitForScene(g, "loadinggame");

        // A broadcast whose first field differs from this game's is refused: the player returns to
        // the menu with the version message and discovery stops.
        g.Do("PochaNetworkDiscovery.OnReceivedBroadcast 127.0.0.2 2:5:1");
        WaitForScene(g, "menu");
        AssertMessage(g, "The other players have a different version of the game.");
        Assert.False(Lobby.discovery.running);

        PrivateGame(g);
        g.Do("UIGameConfig.ShowLocalOptionsPanel");
        g.Do("UIGameConfig.OnButtonJoinPressed");
        WaitForScene(g, "loadinggame");
        // The accepted broadcast sets the game's seats from its second field (6) and its length
        // from its third (Medium), and the host's address becomes the one to connect to.
        g.Do("PochaNetworkDiscovery.OnReceivedBroadcast 127.0.0.2 3:6:2");
        Assert.Equal(6, GlobalState.Instance.NumberOfPlayers);
        Assert.Equal(Game.EGameLength.Medium, GlobalState.Instance.GameLength);
        Assert.Equal("127.0.0.2", Lobby.networkAddress);
        // Six seats switch the loading screen to its six-seat list.
        Assert.True(g.Find<UILoadingGameController>().playersSixObj.activeSelf);

        WaitForScene(g, "menu");
        // With no host answering, the join ends in the menu with the host-closed message.
        AssertMessage(g, "The host has closed the game.");
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void ABluetoothGameSeatsFiveAndItsHostStartsWithBotsAndAJoinWaitsUntilCancelled() {
        GameSession g = Ready(Guest());
        PrivateGame(g);
        UIGameConfig config = g.Find<UIGameConfig>();
        g.Do("UIGameConfig.ShowBluetootOptionsPanel");
        // Bluetooth reuses the local options panel but hides the six- and eight-seat choices, so
        // its games always have five seats.
        Assert.True(config.localOptionsPanel.activeSelf);
        Assert.False(config.toggleSix.gameObject.activeSelf || config.toggleEight.gameObject.activeSelf);

        g.Do("UIGameConfig.OnButtonCreatePressed");
        g.Do("UIMenuController.PlayNormalGame");
        WaitForScene(g, "loadinggame");
        Assert.Equal(GlobalState.LobbyTypes.CREATE_PRIVATE_BLUETOOTH, GlobalState.Instance.LobbyType);
        Assert.Equal(5, GlobalState.Instance.NumberOfPlayers);
        Assert.Equal(User.DisplayName, g.Find<UILoadingGameController>().playersFive[0].Nickname);
        // A Bluetooth host runs the server already on the loading scene.
        Assert.True(NetworkServer.active);

        g.Do("UILoadingGameController.OnButtonStartPressed");
        WaitForScene(g, "gameplay");
        AssertPlayerAndOnlineBots(5);
        g.Do("UIGameController.OnExitButtonClicked");
        WaitForScene(g, "menu");
        // Leaving the table shuts the lobby's network down, so the join below starts from nothing.
        Assert.False(Lobby.isNetworkActive);

        // No other device is near: the join waits on the device list until the player cancels.
        PrivateGame(g);
        g.Do("UIGameConfig.ShowBluetootOptionsPanel");
        g.Do("UIGameConfig.OnButtonJoinPressed");
        WaitForScene(g, "loadinggame", 5);
        g.Do("wait 10");
        Assert.Equal("loadinggame", g.Scene);
        g.Do("UILoadingGameController.OnButtonCancelPressed");
        WaitForScene(g, "menu");
        Assert.False(Lobby.isNetworkActive);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void AFriendsGameIsNamedForItsOwnerAndTheInvitedFriendSeesTheInvitation() {
        GameSession g = Ready(Registered("bea"));
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");
        // A second account is registered, so that the one first registered becomes the friend
        // invited.
        Register(g, "ana", "ana@mail.com", "secret1");
        Reach(g, "menu");
        User.IsTutorialShowed = true;
        // Kept to check the match's name and the invitation's sender later.
        string ana = PlayfabManager.PlayfabId;
        g.Do("UIMenuController.GoToFriends");
        g.Do("UIFriendsPanel.SendFriendRequest bea");
        g.Do("wait 1");

        g.Do("UIFriendsPanel.OnCreateGameClicked");
        g.Do("UIMenuController.PlayNormalGame");
        WaitForScene(g, "loadinggame");
        UILoadingGameController loading = g.Find<UILoadingGameController>();
        Assert.True(loading.inviteButtonContainer.activeSelf);
        Assert.Equal("ana", loading.playersFive[0].Nickname);
        // A friends' game is named after its owner's PlayFab id, with the owner's username as its
        // owner name.
        Assert.Equal(new[] { "ana", ana }, new[] { Lobby.OnlineGameInfo.ownerName, Lobby.OnlineGameInfo.matchName });

        g.Do("UILoadingGameController.OnButonInvitePressed");
        g.Do("wait 1");
        Assert.Equal("bea", Text(g, "userName"));
        g.Do("UIFriendToInviteListItem.OnSendInviteButtonClicked");
        g.Do("wait 1");
        g.Do("UILoadingGameController.OnButtonCancelPressed");
        WaitForScene(g, "menu");
        g.Do("UIMenuController.LogOut");
        Reach(g, "login");

        LogIn(g, "bea", "secret1");
        Reach(g, "menu");
        g.Do("wait 1");
        // The friend sees one notification when next in the menu.
        Assert.Equal("1", Text(g, "notText"));
        g.Do("UIMenuController.GoToFriends");
        g.Do("UIFriendsPanel.ShowPlayRequests");
        g.Do("wait 1");
        Assert.Equal("ana", Text(g, "label"));
        // The invitation is held under the sender's PlayFab id, and there is only one.
        Assert.Equal(new[] { ana }, PlayfabUser.GameInvites.Select(i => i.playerID));
        Assert.Empty(Errors.Take());
    }

    // Listed with room, the friend's game is joined, and its host never answers here.
    [Fact]
    public void JoiningAFriendsGameThatIsNotFoundOrDoesNotAnswerGoesBackToTheMenuWithItsMessage() {
        GameSession g = Ready(Registered("cai"));

        g.Do("UIMenuController.OnFriendGameInviteAccepted 5E1A0C2B3D4F");
        // With no such game listed, the accept ends back in the menu.
        WaitForScene(g, "menu");

        AssertMessage(g, "Your friend's game is no longer available.");
        Assert.Equal(GlobalState.LobbyTypes.JOIN_PRIVATE_ONLINE, GlobalState.Instance.LobbyType);
        // The failed join still leaves the lobby type and the friend's game name in the global
        // state.
        Assert.Equal("5E1A0C2B3D4F", GlobalState.Instance.FriendGameName);
        Assert.False(Lobby.isNetworkActive);

        NetworkMatch.SetTestMatch("5E1A0C2B3D4F", 1, 5);
        // This time the match is listed, so the join goes ahead but ends with the host-closed
        // message.
        g.Do("UIMenuController.OnFriendGameInviteAccepted 5E1A0C2B3D4F");
        AssertMessage(g, "The host has closed the game.");
        Assert.Equal("menu", g.Scene);
        Assert.False(Lobby.isNetworkActive);
        Assert.Empty(Errors.Take());
    }

    // The guest came with 1000 coins and the day's 50 and paid 10; the pot is the fees of the five
    // seats, split 3:2:1 among the first three.
    [Fact]
    public void TheEndScreenPaysThePrizeOfTheRankAndItsVideoAndShareReachTheAdsAndTheSignIn() {
        GameSession g = ExtraShortPublicGameToTheEnd();
        int rank = GlobalState.Instance.LastGamePlayerRanking.FindIndex(p => p.LocalPlayer);
        // Rank is the local player's place in the last game's ranking; the first three get 24, 16
        // or 8 coins and the rest nothing.
        int prize = rank < 3 ? new[] { 24, 16, 8 }[rank] : 0;
        // For example, in first place: 1050 − 10 + 24 = 1064; in fourth: 1040.
        int balance = 1050 - 10 + prize;
        Assert.Equal(balance, User.Inventory.VirtualCurrencyBalance);
        // The end screen lists the three paid amounts, read from the texts that start with coins:
        // and stripped of that seven-character prefix.
        Assert.Equal(new[] { "24", "16", "8" }, g.Texts().Where(t => t.StartsWith("coins: ")).Select(t => t.Substring(7)));
        // The video and share buttons show only for a paid rank.
        Assert.Equal(rank < 3, g.Find<UIEndgameController>().buttons.videoButton.gameObject.activeSelf);
        Assert.Equal(rank < 3, g.Find<UIEndgameController>().buttons.shareButton.gameObject.activeSelf);

        g.Do("UIEndgameController.OnWatchRewardedVideoClicked");
        // With no ad ready, the video press gives the no-video message and pays nothing.
        AssertMessage(g, "No video is available right now. Try again later.");

        // A video watched to the end pays the prize of the player's rank once more.
        balance += prize;
        // Makes a rewarded video ready that reports it was watched to the end.
        Advertisement.SetTestAdReady("rewardedVideo", ShowResult.Finished);
        g.Do("UIEndgameController.OnWatchRewardedVideoClicked");
        g.Do("wait 0.5");
        Assert.Equal(balance, User.Inventory.VirtualCurrencyBalance);
        // Once paid, the video button is hidden, so the reward can be had only once.
        Assert.False(g.Find<UIEndgameController>().buttons.videoButton.gameObject.activeSelf);

        FB.SetTestIdentity("token-ana", "Ana Garcia", "ana@mail.com", "female", "02/03/1990");
        g.Do("UIEndgameController.ShareScore");
        AssertMessage(g, "You won 100 coins!");
        // Sharing after the login identity is set pays shareScoreCoins on top of the balance, 100
        // coins as the message says.
        Assert.Equal(balance + GlobalState.Instance.shareScoreCoins, User.Inventory.VirtualCurrencyBalance);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void TheTestMenuGamesStartWithTheirLengths() {
        GameSession g = Ready(Guest());
        g.Do("TEST.Test");
        // The test menu's action also grants the Chameleon achievement.
        Assert.Contains(AchievementTypes.Chameleon, User.Achievements);
        Online(g, "CheckConnectionToTestBiddedGame 6");
        // The test helper shows the seats filling while the bar runs: the player, then one every 10 s.
        WaitForScene(g, "loadinggame");
        g.Do("wait 10");
        // After 10 seconds the six-seat list shows the player and one more seat joined.
        Assert.Equal(new[] { "Player 1", "Player 2" }, g.Find<UILoadingGameController>().playersSix.Where(a => a.IsJoined).Select(a => a.Nickname));
        WaitForScene(g, "gameplay", 70);
        Round round = CurrentGame().GetCurrentRound();
        Assert.Equal(Game.EGameLength._TestBidded, GlobalState.Instance.GameLength);
        Assert.IsType<BiddedRound>(round);
        // A test bidded game deals six cards to each player.
        Assert.Equal(6, round.NumCardsPerPlayer);
        AssertPlayerAndOnlineBots(6);

        g.Do("UIGameController.OnExitButtonClicked");
        WaitForScene(g, "menu");
        Online(g, "CheckConnectionToExtraShortGame 5");
        WaitForScene(g, "gameplay", 70);
        Assert.Equal(Game.EGameLength._TestExtraShort, GlobalState.Instance.GameLength);
        // A test extra-short game deals one card to each player.
        Assert.Equal(1, CurrentGame().GetCurrentRound().NumCardsPerPlayer);
        AssertPlayerAndOnlineBots(5);
        Assert.Empty(Errors.Take());
    }
}
