/*
 * Runs one round of a trick-taking card game in two phases: betting, then one trick per card dealt
 * to each player. PlayRound shuffles and deals, then waits for the interface's deal-animation
 * callback. It then asks each player for a Play in seat order from the starting player, through a
 * register-then-callback loop (GetPlaysInSteps, GetNextPlay, OnPlayReceived). Before the last
 * bettor is asked, a restriction is worked out from the earlier bets. Once every player has bet,
 * the Turn objects built in the constructor are played one after another, and each trick's winner
 * leads the next. A cloned timer inserts two-second pauses before each later trick and before the
 * round ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.Networking;


public class Round {
    
    /// <summary>
    /// The round kind is Normal in this class; it is read through RoundType and, being a protected
    /// field, can be set by subclasses.
    /// </summary>
    public enum ERoundType {
        Normal,
        Bid,
        GoldenHand,
    }

    private Card triumph;
    private List<APlayer> players;

    private Deck deck;

    private int numCardsPerPlayer;
    /// <summary>
    /// Seat index in players of the first bettor and of the first trick's leader; it also decides
    /// which dealt hand each seat receives.
    /// </summary>
    protected int startingPlayerIndex;
    private int currentTurnIndex;
    /// <summary>
    /// Seat that leads the next trick; OnTurnEnded replaces it with each trick's winner.
    /// </summary>
    private int turnStartingPlayerIdx;

    /// <summary>
    /// Cards from completed tricks, appended in trick order by OnTurnEnded.
    /// </summary>
    protected List<Card> cardsAlreadyPlayed;
    /// <summary>
    /// One Play per player in betting order: plays[k] came from seat (k + startingPlayerIndex) %
    /// count. It stays null until the deal animations end.
    /// </summary>
    protected List<Play> plays;
    /// <summary>
    /// One Turn per card in a hand, all created in the constructor, so a round of numCardsPerPlayer
    /// cards has that many tricks.
    /// </summary>
    protected List<Turn> turns;

    protected IGameInterface gameInterface;

    /// <summary>
    /// Per-round clone of the scene's "ThinkTimer" object; without it, tricks and the round end
    /// follow each other with no pause.
    /// </summary>
    private UITimer timer;

    private bool isBidRestricted;
    private int bidRestriction;

    protected ERoundType roundType = ERoundType.Normal;


    public Round(List<APlayer> players, Deck deck, int numCardsPerPlayer, int startingPlayerIndex, IGameInterface gameInterface) {
        this.players = players;
        this.deck = deck;
        this.numCardsPerPlayer = numCardsPerPlayer;
        this.startingPlayerIndex = startingPlayerIndex;
        this.gameInterface = gameInterface;
        roundType = ERoundType.Normal;
        IsBidRestricted = false;
        BidRestriction = 0;

        // A null player list gives zero capacity here, but the loop below still passes that null
        // list to each Turn.
        int numPlayers = players != null ? players.Count : 0;
        cardsAlreadyPlayed = new List<Card>(numPlayers*numCardsPerPlayer);

        turns = new List<Turn>(numCardsPerPlayer);
        for (int i = 0; i < numCardsPerPlayer; i++) {
            Turn turn = new Turn(players, gameInterface);
            turns.Add(turn);
        }

        // The tagged object is a template; this round clones it, subscribes to the clone and later
        // destroys only the clone.
        GameObject timerPref = GameObject.FindGameObjectWithTag("ThinkTimer");
        if (timerPref != null) {
            UITimer defaultTimer = timerPref.GetComponent<UITimer>();
            timer = UnityEngine.GameObject.Instantiate(defaultTimer);
            if (timer != null) {
                // Until AllTurnsPlayed swaps the handler, each finish of this timer starts the
                // next trick.
                timer.onTimerFinishes += PlayNextTurn;
                timer.gameObject.SetActive(false);
            }
        }
    }

    /***************************************************
     * Variables
     ***************************************************/

    public Card Triumph { get { return triumph; } set { triumph = value; } }
    public List<APlayer> Players { get { return players; } }
    public Deck Deck { get { return deck; } }
    public int NumCardsPerPlayer { get { return numCardsPerPlayer; } }
    public int StartingPlayerIndex { get { return startingPlayerIndex; } }
    public List<Card> CardsAlreadyPlayed { get { return cardsAlreadyPlayed; } }
    public List<Play> Plays { get { return plays; } }
    public bool IsBidRestricted { get { return isBidRestricted; } set { isBidRestricted = value; } }
    public int BidRestriction { get { return bidRestriction; } set { bidRestriction = value; } }
    public ERoundType RoundType { get { return roundType; } }

    /***************************************************
     * Round Logic
     ***************************************************/
    public void PlayRound() {
        if (timer != null) {
            timer.gameObject.SetActive(true);
        }
        ShuffleAndDealCards();

        RoundStarted();
    }

    protected virtual void RoundStarted() {
        if (gameInterface != null) {
            gameInterface.AddOnTurnEndedDelegate(OnTurnEnded);
            gameInterface.RoundStarted(this);

            // wait until the cards are visible. Show animations are playing in the server cards
            gameInterface.AddOnDealAnimationsEndedDelegate(OnDealAnimationsEnded);
        }
    }

    /// <summary>
    /// Betting starts only here; plays is null until then, so GetCurrentPlayer and NeedMorePlays
    /// would throw if called earlier.
    /// </summary>
    protected virtual void OnDealAnimationsEnded() {
        int numPlayers = players.Count;
        plays = new List<Play>(numPlayers);
        GetPlaysInSteps();
    }

    /// <summary>
    /// Each received Play re-enters here through OnPlayReceived until plays.Count reaches
    /// players.Count; then trick play begins.
    /// </summary>
    protected void GetPlaysInSteps() {
        if (NeedMorePlays()) {
            GetNextPlay();
        } 
        else 
        {
            AllPlaysRetrieved();
        }
    }

    protected bool NeedMorePlays() 
    { 
     return plays.Count < players.Count; 
    }

    /// <summary>
    /// Example: 4 players, startingPlayerIndex 2, one play received: (1 + 2) % 4 = seat 3.
    /// </summary>
    private APlayer GetCurrentPlayer() 
    { 
        int numPlayers = players.Count;
        int numPlays = plays.Count;
        int currentPlayerIndex = (numPlays + startingPlayerIndex) % numPlayers;
        return players[currentPlayerIndex];
    }

    /// <summary>
    /// Same seat mapping for any position in play order, where orderIndex 0 is the starting player;
    /// returns null when there is no player list.
    /// </summary>
    public APlayer GetPlayerFromPlayOrder(int orderIndex)
    {
        APlayer retValue = null;
        if(players != null)
        {
            int playerIndex = (orderIndex + startingPlayerIndex) % players.Count;
            retValue = players[playerIndex];
        }

        return retValue;
    }

    protected void GetNextPlay() 
    {
        APlayer currentPlayer = GetCurrentPlayer();
        if (gameInterface != null) {
            gameInterface.PlayerThinkingPlay(currentPlayer);
        }

        // The player who would complete plays goes through GetLastPlayerPlay, so the bid
        // restriction is set before their GetNextPlay is called.
        bool isLastPlayer = plays.Count == players.Count - 1;
        if (isLastPlayer) 
        {
            GetLastPlayerPlay(plays);
        } 
        else 
        {
            currentPlayer.AddOnPlaySelectedDelegate(OnPlayReceived);
            currentPlayer.GetNextPlay(this);
        }
    }

    protected void AllPlaysRetrieved() {
        // step into the next stage: all plays are retrieved, proceed with turns
        PlayRoundTurns();
    }

    public void OnPlayReceived(Play play) {
        // The seat must be resolved before plays.Add, because it is derived from plays.Count;
        // after adding, it would point at the next seat and the delegate would be removed from the
        // wrong player.
        APlayer currentPlayer = GetCurrentPlayer();
        currentPlayer.RemoveOnPlaySelectedDelegate(OnPlayReceived);

        plays.Add(play);
        if (gameInterface != null) {
            gameInterface.PlayPlayed(currentPlayer, play);
        }
        GetPlaysInSteps();
    }

    protected void GetLastPlayerPlay(List<Play> plays) {
        int numPlayers = players.Count;
        // For plays.Count == count - 1 this is the same seat GetCurrentPlayer returns.
        int lastPlayerIndex = (startingPlayerIndex + numPlayers - 1) % numPlayers;
        APlayer lastPlayer = players[lastPlayerIndex];

        // Cards left unclaimed by the earlier bets. Example: 5 cards, bets 2, 1, 1 gives 1 and
        // restricted; bets 3, 3 gives -1 and not restricted. It is stored on the Round that is
        // passed to the player's GetNextPlay.
        BidRestriction = numCardsPerPlayer - plays.Sum(p => p.Bet);
        IsBidRestricted = BidRestriction >= 0;

        lastPlayer.AddOnPlaySelectedDelegate(OnPlayReceived);
        lastPlayer.GetNextPlay(this);
    }

    /// <summary>
    /// Players receive the triumph, both interface delegates are removed, and the cloned timer is
    /// destroyed.
    /// </summary>
    protected virtual void RoundEnded() {
        foreach (APlayer p in players) {
            if (p != null) {
                p.RoundEnded(Triumph);
            }
        }

        if (gameInterface != null) {
            gameInterface.RemoveOnTurnEndedDelegate(OnTurnEnded);
            gameInterface.RoundEnded(players);

            gameInterface.RemoveOnDealAnimationsEndedDelegate(OnDealAnimationsEnded);
        }

        if (timer != null) {
            timer.gameObject.SetActive(false);
            UnityEngine.GameObject.Destroy(timer.gameObject);
        }
    }

    /***************************************************
     * Round Helper
     ***************************************************/
    private void ShuffleAndDealCards() {
        deck.Suffle();

        int numPlayers = players.Count;
        List<List<Card>> dealedCards;
        // One hand per player; hand i goes to seat (i + startingPlayerIndex) % count, so the first
        // hand goes to the starting player.
        deck.Split(numPlayers, numCardsPerPlayer, out dealedCards);

        for (int i = 0; i < numPlayers; i++) {
            List<Card> playerCards = dealedCards[i];
            int playerIndex = (i + startingPlayerIndex) % numPlayers;
            APlayer player = players[playerIndex];

            if (player != null) {
                player.Cards = playerCards;
                // The local player is told directly; other players have their hand cleared and
                // re-sent card by card over RPC as suit number, card number, point value and hand
                // size.
                if (player.isLocalPlayer) {
                    player.AllCardsDealt();
                } 
                else 
                {
                    player.RpcClearCards();
                    foreach (Card c in playerCards)
                    {
                        player.RpcAddCard((int)c.Suit, c.Number, c.PointValue, numCardsPerPlayer);
                    }
                }
            }
        }

        // The triumph is read from the deck only after the hands are split off.
        triumph = deck.GetTriumph();
    }

    private void PlayRoundTurns() {
        currentTurnIndex = 0;
        // The first trick is led by the round's starting player; later tricks by the previous
        // trick's winner.
        turnStartingPlayerIdx = startingPlayerIndex;
        PlayNextTurn();
    }

    private void PlayNextTurn() {
        if (HasTurnsLeft()) {
            Turn currentTurn = turns[currentTurnIndex];
            currentTurn.PlayTurn(triumph, turnStartingPlayerIdx);
        } else {
            AllTurnsPlayed();
        }
    }

    public void OnTurnEnded(APlayer winnerPlayer) {
        

        // Reads the finished trick's winner seat to lead the next trick and appends its cards.
        // Concat with ToList builds a new list, so a CardsAlreadyPlayed reference taken earlier
        // keeps its old contents.
        Turn currentTurn = turns[currentTurnIndex];
        turnStartingPlayerIdx = currentTurn.GetWinnerPlayerIndex();
        cardsAlreadyPlayed = cardsAlreadyPlayed.Concat(currentTurn.Cards).ToList();

        currentTurnIndex++;

        // With a timer, the next trick starts after a 2-second pause through the handler set in
        // the constructor; without one it starts at once.
        if(timer != null) {
            timer.Reset();
            timer.finalTime = 2.0f;
            timer.Play();
        } else {
            PlayNextTurn();
        }

    }

    private bool HasTurnsLeft() {
        return currentTurnIndex < turns.Count;
    }

    /// <summary>
    /// After the last trick the timer's handler is switched from PlayNextTurn to RoundEnded, so its
    /// next finish ends the round.
    /// </summary>
    private void AllTurnsPlayed() {
        if (timer != null) {
            timer.finalTime = 2.0f;
            timer.onTimerFinishes -= PlayNextTurn;
            timer.onTimerFinishes += RoundEnded;
            timer.Play();
        } else {
            RoundEnded();
        }
    }

    /// <summary>
    /// Returns null once every trick has been played, because currentTurnIndex then equals
    /// turns.Count.
    /// </summary>
    public Turn GetCurrentTurn()
    {
        Turn turn = null;
        if(turns != null && turns.Count > currentTurnIndex)
        {
            turn = turns[currentTurnIndex];
        }
        return turn;
    }
}
