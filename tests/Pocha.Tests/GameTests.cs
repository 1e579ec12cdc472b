/*
 * Plays offline games end to end. A guest session is made with the Player helpers, and the menu's
 * global state is either set directly or reached by pressing the menu's buttons through g.Do. The
 * test then waits for popups, turns and scenes to appear. Players and rounds are found through
 * FindObjectOfType, and the table's UI is driven the way a tap would drive it. Every test ends by
 * checking that Errors.Take finds nothing logged during the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using static Player;

// An offline game against the bots, from the menu to the end screen: the table's questions to the
// player, leaving and stalling, the end screen.
public class GameTests {
    /// <summary>
    /// A guest's offline game of that length, on its way from the loading screen to the table, with
    /// the global state that the menu sets up (UIMenuController.StartGame and SetupGameBeforeLoading).
    /// </summary>
    static GameSession OfflineGame(Game.EGameLength length) {
        GameSession g = Guest();
        GlobalState state = GlobalState.Instance;
        state.ConnectionState = GlobalState.ConnectionStates.offline;
        state.LobbyType = GlobalState.LobbyTypes.OFFLINE;
        state.IsQuickMatch = false;
        state.NumberOfPlayers = 5;
        state.GameLength = length;
        state.OfflineThinkingTime = 1;
        // This clears whatever the guest login logged, so each test's final Errors.Take checks
        // only the game.
        Errors.Take();
        // Loading this scene directly skips the menu's buttons. The returned session is still on
        // its way to the table.
        SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.loadinggame);
        return g;
    }

    static T WaitForActive<T>(GameSession g, float seconds = 60) where T : Component {
        // FindObjectOfType skips inactive objects and disabled behaviours, so this waits, for at
        // most the given seconds, until a T is both active and enabled.
        g.WaitFor(() => UnityEngine.Object.FindObjectOfType<T>() != null, seconds);
        return g.Find<T>();
    }

    static HumanPlayer Human() {
        // This gives null once no active HumanPlayer is left, which the stall test relies on.
        return UnityEngine.Object.FindObjectOfType<HumanPlayer>();
    }

    /// <summary>The seat that leads the current round, which moves on a seat each round; -1 before the game starts.</summary>
    static int StartingPlayerIndex() {
        // The game is reached through any active bot. With no bot, no game or no round yet, this
        // gives -1.
        ABotPlayer bot = UnityEngine.Object.FindObjectOfType<ABotPlayer>();
        return bot != null && bot.Game != null && bot.Game.GetCurrentRound() != null ? bot.Game.GetCurrentRound().StartingPlayerIndex : -1;
    }

    /// <summary>The cards of the hand that the player can tap.</summary>
    static List<Card> Playable(GameSession g) {
        // A card counts as playable when its button is interactable and it is not already
        // selected.
        return g.Find<UIGameController>().localPlayer.cards
            .Where(c => c.button.interactable && !c.AlreadySelected).Select(c => c.Card).ToList();
    }

    static List<string> AllTexts(GameSession g, string name) {
        // Texts come as "name: text". The name and its ": " are cut off, so "nickname: bea" gives
        // "bea".
        return g.Texts().Where(t => t.StartsWith(name + ": ")).Select(t => t.Substring(name.Length + 2)).ToList();
    }

    [Fact]
    public void OfflineGameFromTheMenuSeatsThePlayerWithMasterBotsOfTheChosenDifficulty() {
        GameSession g = Guest();
        g.Do("UIMenuController.StartOffline");
        g.Do("UIMenuController.StartOffline");
        // The slider is set and its handler called with the same value; the thinking time then
        // reads 3.
        g.Find<UIDifficultySlider>().GetComponent<Slider>().value = 3;
        g.Do("UIDifficultySlider.OnValueChanged 3");
        g.Do("UIMenuController.PlayNormalGame");
        g.WaitFor(() => g.Scene == "gameplay");
        g.Do("wait 1");

        GlobalState state = GlobalState.Instance;
        Assert.Equal(GlobalState.LobbyTypes.OFFLINE, state.LobbyType);
        Assert.Equal(GlobalState.ConnectionStates.offline, state.ConnectionState);
        Assert.Equal(Game.EGameLength.Short, state.GameLength);
        Assert.Equal(3, state.OfflineThinkingTime);
        APlayer[] seats = Seats();
        // Seat 0 is the local human and seats 1 to 4 are offline master bots, with CustomId
        // numbered in seat order.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, seats.Select(p => p.CustomId));
        Assert.IsType<HumanPlayer>(seats[0]);
        Assert.True(seats[0].isLocalPlayer);
        Assert.All(seats.Skip(1), p => Assert.False(Assert.IsType<MasterBotPlayer>(p).IsOnlineGame));
        // Every seat at the table under its name, the first round under way, and no chat offline.
        Assert.Equal(seats.Select(p => p.Nickname), AllTexts(g, "tName"));
        Assert.Equal(0, StartingPlayerIndex());
        Assert.Null(UnityEngine.Object.FindObjectOfType<UIChatController>());
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void ThePlayerPredictsAndPlaysFromTheTableAndTheTimerPlaysWhenHeWaits() {
        GameSession g = OfflineGame(Game.EGameLength._TestExtraShort);
        UIRoundPopup popup = WaitForActive<UIRoundPopup>(g);
        // The round popup names the trump before the prediction is made.
        Assert.EndsWith(" is trump", popup.suitText.text);
        HumanPlayer human = Human();
        Round round = CurrentGame().GetCurrentRound();
        Assert.Equal(0, round.StartingPlayerIndex);

        // One press of addBid makes the prediction 1, and OnRoundSetUp confirms it and closes the
        // popup.
        g.Do("UIRoundPopup.addBid");
        g.Do("UIGameController.OnRoundSetUp");
        Assert.False(popup.isActiveAndEnabled);
        Assert.Equal(1, human.Play.Bet);

        // The player leads the trick with his only card.
        g.WaitFor(() => human.PlayerState == EPlayerState.ThinkingCard, 20);
        // The human leads the first round, so his whole hand is playable. That hand holds a single
        // card, which ends up on the table.
        Assert.Equal(human.Cards, Playable(g));
        Card card = human.Cards[0];
        g.Find<UIGameController>().localPlayer.cards.Single(c => c.button.interactable).OnCardSelected();
        Assert.Equal(new[] { card }, round.GetCurrentTurn().Cards);
        Assert.Empty(human.Cards);

        // The second round: he lets the clock run out on his prediction and on his card, and it
        // plays a legal card for him.
        g.WaitFor(() => StartingPlayerIndex() == 1, 30);
        round = CurrentGame().GetCurrentRound();
        WaitForActive<UIRoundPopup>(g);
        // THINK_PLAY_TIME plus one second lets the prediction clock run out. A Play existing
        // afterwards shows a bet was made for him.
        g.Do("wait " + ((int)APlayer.THINK_PLAY_TIME + 1));
        Assert.NotNull(human.Play);
        g.WaitFor(() => human.PlayerState == EPlayerState.ThinkingCard, 30);
        List<Card> legal = round.GetCurrentTurn().GetCardsSuitability(human.Cards).ToList();
        // Ordering both lists by hash code compares them as sets, since the hand and the UI may
        // list the cards in different orders.
        Assert.Equal(legal.OrderBy(c => c.GetHashCode()), Playable(g).OrderBy(c => c.GetHashCode()));
        List<Card> hand = human.Cards.ToList();
        g.Do("wait " + ((int)APlayer.THINK_CARD_TIME + 1));
        // The one card missing from the saved hand is the card played for him, and it must be
        // among the legal ones.
        Assert.Contains(hand.Except(human.Cards).Single(), legal);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void ThePlayerWinsTheAuctionWithAWholeHandInGoldAndLeads() {
        GameSession g = OfflineGame(Game.EGameLength._TestBidded);
        UIAuctionPopup auction = WaitForActive<UIAuctionPopup>(g);
        HumanPlayer human = Human();
        for (int i = 0; i < 10; i++) {
            // Ten presses exceed any hand. The assertions below show the bet stops at the number
            // of cards, 8 here.
            g.Do("UIAuctionPopup.addBet");
        }
        Assert.Equal(human.Cards.Count, auction.Bet);
        auction.gold.isOn = true;
        g.Do("UIGameController.OnBiddedRoundSetUp");

        // No one can outbid a whole hand: the auction ends, gold is trump and the player leads with
        // his bid as his prediction, while the others predict theirs.
        Round round = CurrentGame().GetCurrentRound();
        Assert.Equal(ECardSuit.gold, round.Triumph.Suit);
        Assert.Equal(0, round.StartingPlayerIndex);
        Assert.Equal(8, human.Play.Bet);
        Assert.Equal(ECardSuit.gold, Assert.IsType<BiddedPlay>(human.Play).Suit);
        Assert.Contains(AchievementTypes.BetHard, User.Achievements);
        // Ten seconds let the four bots predict, which makes five plays, with the human's first.
        g.Do("wait 10");
        Assert.Equal(5, round.Plays.Count);
        Assert.Same(human.Play, round.Plays[0]);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void TheLastToPredictIsNotOfferedTheBidThatMakesThePredictionsAddUpToTheTricks() {
        GameSession g = OfflineGame(Game.EGameLength._TestExtraShort);
        // The second round starts at seat 1, so the human at seat 0 predicts last, after four
        // plays.
        g.WaitFor(() => StartingPlayerIndex() == 1, 60);
        UIRoundPopup popup = WaitForActive<UIRoundPopup>(g, 30);
        Round round = CurrentGame().GetCurrentRound();
        Assert.Equal(4, round.Plays.Count);

        // The popup is pressed down twice and then up three times, and each offer is recorded.
        // Distinct keeps first-seen order, so the offers must climb through 0, 1, 2 with only the
        // restricted value left out. For example, if the other four bet 1 in total, 1 is
        // restricted and the popup offers 0 and then 2.
        g.Do("UIRoundPopup.sustractBid");
        g.Do("UIRoundPopup.sustractBid");
        List<int> offered = new List<int> { popup.Bet };
        for (int i = 0; i < 3; i++) {
            g.Do("UIRoundPopup.addBid");
            offered.Add(popup.Bet);
        }
        List<int> allowed = new List<int> { 0, 1, 2 };
        if (round.IsBidRestricted) {
            allowed.Remove(round.BidRestriction);
        }
        Assert.Equal(allowed, offered.Distinct());

        g.Do("UIGameController.OnRoundSetUp");
        Assert.Equal(5, round.Plays.Count);
        // Two cards make two tricks, so the five predictions may not add up to 2.
        Assert.NotEqual(2, round.Plays.Sum(p => p.Bet));
        Assert.Empty(Errors.Take());
    }

    // He leaves half a second after his card, while the next bot searches for its own.
    [Fact]
    public void LeavingTheTableGoesBackToTheMenuAndANewGameStarts() {
        GameSession g = OfflineGame(Game.EGameLength._TestExtraShort);
        WaitForActive<UIRoundPopup>(g);
        g.Do("UIRoundPopup.addBid");
        g.Do("UIGameController.OnRoundSetUp");
        g.WaitFor(() => Human().PlayerState == EPlayerState.ThinkingCard, 20);
        g.Do("UICard.OnCardSelected");
        g.Do("wait 0.5");

        g.Do("UIGameController.OnExitButtonClicked");
        g.Do("wait 2");

        Assert.Equal("menu", g.Scene);
        Assert.Empty(Seats());
        // NetworkServer no longer being active shows that leaving also stopped the server.
        Assert.False(NetworkServer.active);
        g.Do("UIMenuController.StartOffline");
        g.Do("UIMenuController.StartOffline");
        g.Do("UIMenuController.PlayNormalGame");
        // The new game must reach its first round with seat 0 leading again.
        g.WaitFor(() => StartingPlayerIndex() == 0);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void APlayerWhoStallsIsReplacedByABotThatTakesUpHisQuestion() {
        GameSession g = OfflineGame(Game.EGameLength._TestExtraShort);
        WaitForActive<UIRoundPopup>(g);
        HumanPlayer human = Human();
        string name = human.Nickname;

        // His clock stops and he answers nothing: the server waits its think time and 15 s more.
        g.Find<UIGameController>().localPlayer.timer.Pause();
        g.Do("wait " + ((int)APlayer.THINK_PLAY_TIME + 5 + 15 + 1));

        Assert.Null(Human());
        // The bot takes over seat 0 with the same CustomId and nickname and becomes the round's
        // player 0, and the game then goes on to its second round.
        MasterBotPlayer bot = Assert.IsType<MasterBotPlayer>(Seats()[0]);
        Assert.Equal(0, bot.CustomId);
        Assert.Equal(name, bot.Nickname);
        Assert.Same(bot, CurrentGame().GetCurrentRound().Players[0]);
        g.WaitFor(() => StartingPlayerIndex() == 1, 60);
        Assert.Empty(Errors.Take());
    }

    [Fact]
    public void TheEndScreenShowsTheRankingTheExperienceAndTheAchievementsThenANewGameStarts() {
        GameSession g = OfflineGame(Game.EGameLength._TestExtraShort);
        // Up to 300 seconds are allowed for the bots and the clock to play the whole game out.
        g.WaitFor(() => g.Scene == "endgame", 300);
        g.Do("wait 5");

        List<PlayerStats> ranking = GlobalState.Instance.LastGamePlayerRanking;
        Assert.Equal(5, ranking.Count);
        // The ranking is sorted by score, highest first, and the screen shows the names and points
        // of its top three in that order.
        Assert.Equal(ranking.Select(p => p.Score).OrderByDescending(s => s), ranking.Select(p => p.Score));
        Assert.Equal(ranking.Take(3).Select(p => p.Nickname), AllTexts(g, "nickname"));
        Assert.Equal(ranking.Take(3).Select(p => p.Score.ToString()), AllTexts(g, "points"));
        int position = ranking.FindIndex(p => p.LocalPlayer);
        // Experience depends on the finishing place: third place, position 2, gives 350 and shows
        // "350 XP", while fourth and fifth both give 100.
        int xp = new[] { 500, 450, 350, 100, 100 }[position];
        Assert.Equal(xp, User.Statistics.Experience.ExperiencePoints);
        Assert.Equal(xp + " XP", Text(g, "newXP"));
        Assert.Equal(User.Statistics.Experience.Level.ToString(), Text(g, "levelIndicator"));
        Assert.Equal(1, User.Statistics.TotalGames);
        // Won games counts 1 only for first place.
        Assert.Equal(position == 0 ? 1 : 0, User.Statistics.WonGames);
        Assert.Contains(AchievementTypes.Rookie, User.Achievements);

        g.Do("UIEndgameController.GoToMenu");
        g.WaitFor(() => g.Scene == "menu");
        g.Do("UIMenuController.StartOffline");
        g.Do("UIMenuController.StartOffline");
        g.Do("UIMenuController.PlayNormalGame");
        g.WaitFor(() => g.Scene == "gameplay");
        g.Do("wait 1");
        // After the end screen, a new game seats 0 to 4 again.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Seats().Select(p => p.CustomId));
        Assert.Empty(Errors.Take());
    }
}
