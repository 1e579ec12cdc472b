using System.Collections.Generic;

/// <summary>
/// One game on the server: it plans the rounds for the length and the number of players, plays
/// them one after the other (each round starts when the interface reports the one before ended),
/// updates the scores through the interface and ends the game after the last round.
/// </summary>
public class Game {

    public enum EGameLength {
        Quick,
        Short,
        Medium,
        Long,
        _TestBidded,
        _TestExtraShort,
    }

    private enum ERoundKind {
        Normal,
        Bid,
        GoldenHand,
        NonTriumph,
        Indian,
    }

    private struct RoundPlan {
        public ERoundKind kind;
        public int numCards;

        public RoundPlan(ERoundKind kind, int numCards) {
            this.kind = kind;
            this.numCards = numCards;
        }
    }

    private List<APlayer> players;
    private EGameLength gameLength;
    private IGameInterface gameInterface;
    private bool isOnlineGame;

    private List<RoundPlan> plans;
    private int currentRoundIndex;
    private Round currentRound;

    public Game(List<APlayer> players, EGameLength gameLength, IGameInterface gameInterface, bool isOnlineGame = true) {
        this.players = players;
        this.gameLength = gameLength;
        this.gameInterface = gameInterface;
        this.isOnlineGame = isOnlineGame;
        currentRoundIndex = -1;
        plans = PlanRounds(gameLength, players.Count);
    }

    public Round GetCurrentRound() {
        return currentRound;
    }

    public void StartGame() {
        foreach (APlayer player in players) {
            player.GameInterface = gameInterface;
            ABotPlayer bot = player as ABotPlayer;
            if (bot != null) {
                bot.Game = this;
                bot.IsOnlineGame = isOnlineGame;
            }
            player.InitGamePlay();
        }

        gameInterface.AddOnRoundEndedDelegate(OnRoundEnded);
        gameInterface.GameStarted(players);
        PlayNextRound();
    }

    private void OnRoundEnded() {
        foreach (APlayer player in players) {
            gameInterface.ScoreUpdated(player);
        }
        PlayNextRound();
    }

    private void PlayNextRound() {
        currentRoundIndex++;
        if (currentRoundIndex < plans.Count) {
            currentRound = CreateRound(plans[currentRoundIndex], currentRoundIndex % players.Count);
            currentRound.PlayRound();
        } else {
            EndGame();
        }
    }

    private void EndGame() {
        currentRound = null;
        gameInterface.RemoveOnRoundEndedDelegate(OnRoundEnded);
        gameInterface.GameEnded();
    }

    // Each round gets a full deck of its own, since dealing takes the cards out of the deck.
    private Round CreateRound(RoundPlan plan, int startingPlayerIndex) {
        Deck deck = new Deck(players.Count);
        switch (plan.kind) {
            case ERoundKind.Bid:
                return new BiddedRound(players, deck, plan.numCards, startingPlayerIndex, gameInterface);
            case ERoundKind.GoldenHand:
                return new GoldenHandRound(players, deck, plan.numCards, startingPlayerIndex, gameInterface);
            case ERoundKind.NonTriumph:
                return new NonTriumphRound(players, deck, plan.numCards, startingPlayerIndex, gameInterface);
            case ERoundKind.Indian:
                return new IndianRound(players, deck, plan.numCards, startingPlayerIndex, gameInterface);
            default:
                return new Round(players, deck, plan.numCards, startingPlayerIndex, gameInterface);
        }
    }

    /// <summary>
    /// The schedule follows the card game's traditional order, one card up to a full hand and back
    /// down, with the one-card and full-hand rounds played once per player; the special full-hand
    /// rounds come in runs of one per player, a single one of each in a quick game (the counter of
    /// UIGameController.OnRoundStarted), which makes a quick 5-seat game about 30 rounds
    /// (UIMenuController.SetupGameBeforeLoading). The longer lengths add more special runs.
    /// </summary>
    private static List<RoundPlan> PlanRounds(EGameLength gameLength, int numPlayers) {
        int fullHand = Deck.GetNumCards(numPlayers) / numPlayers;
        List<RoundPlan> plans = new List<RoundPlan>();

        if (gameLength == EGameLength._TestBidded) {
            AddRun(plans, ERoundKind.Bid, fullHand, numPlayers);
            return plans;
        }
        if (gameLength == EGameLength._TestExtraShort) {
            plans.Add(new RoundPlan(ERoundKind.Normal, 1));
            plans.Add(new RoundPlan(ERoundKind.Normal, 2));
            return plans;
        }

        int specialRun = gameLength == EGameLength.Quick ? 1 : numPlayers;

        AddRun(plans, ERoundKind.Normal, 1, numPlayers);
        for (int numCards = 2; numCards < fullHand; numCards++) {
            plans.Add(new RoundPlan(ERoundKind.Normal, numCards));
        }
        AddRun(plans, ERoundKind.Normal, fullHand, numPlayers);
        AddRun(plans, ERoundKind.Bid, fullHand, specialRun);
        AddRun(plans, ERoundKind.GoldenHand, fullHand, specialRun);
        if (gameLength == EGameLength.Medium || gameLength == EGameLength.Long) {
            AddRun(plans, ERoundKind.NonTriumph, fullHand, numPlayers);
        }
        for (int numCards = fullHand - 1; numCards >= 2; numCards--) {
            plans.Add(new RoundPlan(ERoundKind.Normal, numCards));
        }
        AddRun(plans, ERoundKind.Normal, 1, numPlayers);
        if (gameLength == EGameLength.Long) {
            AddRun(plans, ERoundKind.Indian, 1, numPlayers);
        }
        return plans;
    }

    private static void AddRun(List<RoundPlan> plans, ERoundKind kind, int numCards, int count) {
        for (int i = 0; i < count; i++) {
            plans.Add(new RoundPlan(kind, numCards));
        }
    }
}
