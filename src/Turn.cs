/*
 * Plays one trick: each player, in seat order from the leader, is asked for a card through a
 * register-then-callback loop (PlayTurnInSteps, GetNextCard, OnCardReceived). AddCard records each
 * card and tracks the led suit, whether the lead was triumph (dragged) and whether a later triumph
 * cut another lead (failed). GetCardsSuitability uses these flags to work out which cards of a
 * hand may be played next. When every player has played, the highest triumph card, or else the
 * highest card of the led suit, wins. startingPlayerIndex is then overwritten with the winner's
 * seat, and a cloned timer reports the end to the interface after two seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Turn {
    private Card triumph;
    // the triumph of the round

    private List<Card> cards;
    // all of the cards already placed on the table

    private bool hasDragged;
    // if any player has dragged the turn with triumph cards

    private bool hasFailed;
    // if any player has failed the suit, trying to play a different suit

    private ECardSuit startingSuit;
    // the suit of the first card played

    private int startingPlayerIndex;
    /// <summary>
    /// The list the Round passes in, shared by every Turn of that round.
    /// </summary>
    private List<APlayer> players;
    

    private IGameInterface gameInterface;

    /// <summary>
    /// Clone of the "ThinkTimer" template; when it finishes it calls OnTurnEnded, which destroys
    /// it, so each Turn's timer serves one trick.
    /// </summary>
    private UITimer turnEndTimer;

    /// <summary>
    /// Set in AllCardsRetrieved and handed to the interface in OnTurnEnded; stays null when the
    /// winner index is out of range.
    /// </summary>
    private APlayer winnerPlayer;

    /// <summary>
    /// Simulation turns skip the timer, so they do no scene lookup and never reach OnTurnEnded on
    /// their own.
    /// </summary>
    public Turn(List<APlayer> players, IGameInterface gameInterface, bool isSimulation = false) {
        this.players = players;
        this.gameInterface = gameInterface;
        triumph = null;
        cards = new List<Card>();
        hasFailed = false;
        hasDragged = false;
        startingPlayerIndex = 0;

        if (!isSimulation) {
            GameObject timerPref = GameObject.FindGameObjectWithTag("ThinkTimer");
            if (timerPref != null) {
                UITimer defaultTimer = timerPref.GetComponent<UITimer>();
                turnEndTimer = UnityEngine.GameObject.Instantiate(defaultTimer);
                if (turnEndTimer != null) {
                    turnEndTimer.onTimerFinishes += OnTurnEnded;
                }
                turnEndTimer.gameObject.SetActive(false);
            }
        }
    }

    public Card Triumph { get { return triumph; } set { triumph = value; } }
    public List<Card> Cards { get { return cards; } set { cards = value; } }
    public bool HasDragged { get { return hasDragged; } set { hasDragged = value; } }
    public bool HasFailed { get { return hasFailed; } set { hasFailed = value; } }
    public ECardSuit StartingSuit { get { return startingSuit; } set { startingSuit = value; } }
    public int StartingPlayerIndex { get { return startingPlayerIndex; } set { startingPlayerIndex = value; } }
    public List<APlayer> Players { get { return players; } set { players = value; } }

    /// <summary>
    /// Example with triumph hearts: a spade lead sets startingSuit to spades; a later heart sets
    /// hasFailed and a later club changes nothing. A heart lead sets hasDragged instead, and later
    /// hearts match the led suit, so hasFailed stays false. triumph must be set before the first
    /// card.
    /// </summary>
    public void AddCard(Card card) {
        // keep track if any player dragged/failed in this turn
        if (cards.Count == 0) {
            if (card.Suit == triumph.Suit) {
                hasDragged = true;
            }
            startingSuit = card.Suit;
        } else if (card.Suit != startingSuit && card.Suit == triumph.Suit) {
            hasFailed = true;
        }

        cards.Add(card);
    }

    public List<Card> GetCardsSuitability(List<Card> playerCards) {
        List<Card> suitableCards;
        GetCardsSuitability(playerCards, out suitableCards);

        return suitableCards;
    }
    /// <summary>
    /// turnCards lets a caller check against other table cards, but the first-player check, the
    /// dragged and failed flags and startingSuit still come from this Turn. Where any card is
    /// allowed, suitableCards is the playerCards list itself, not a copy.
    /// </summary>
    public void GetCardsSuitability(List<Card> playerCards, out List<Card> suitableCards, List<Card> turnCards=null) {
        if (turnCards == null) {
            turnCards = cards;
        }
        int count = playerCards.Count;
        suitableCards = new List<Card>(count);

        // first player has all the options
        if (IsFirstPlayer()) {
            suitableCards = playerCards;
            return;
        }

        if (hasDragged) { // turn has triumph cards
            // A dragged trick was led with triumph; a player who holds triumph must answer with
            // it.
            int numTriumphCards = playerCards.Where(c => c.Suit == triumph.Suit).Count();
            if (numTriumphCards > 0) {
                // Example: top triumph on the table is worth 7. Hand trumps 3, 9, 11 allow only 9
                // and 11; hand trumps 3, 5 allow both, since neither beats 7.
                int highestPointValue = turnCards.Where(c => c.Suit == triumph.Suit).Max(c => c.PointValue);
                IEnumerable<Card> triumphCards = playerCards.Where(c => c.Suit == triumph.Suit);

                // enough triumph cards to resolve the suitability
                if (triumphCards.Count() > 1) {
                    IEnumerable<Card> higherTriumphCards = playerCards.Where(
                        c => c.Suit == triumph.Suit && c.PointValue > highestPointValue);
                    // the player has higher triumph cards
                    if (higherTriumphCards.Count() > 0) {
                        foreach (Card card in higherTriumphCards) {
                            suitableCards.Add(card);
                        }
                    } else {
                        // Only triumph cards strictly below the table's top value are taken here.
                        IEnumerable<Card> lowerTriumphCards = playerCards.Where(
                            c => c.Suit == triumph.Suit && c.PointValue < highestPointValue);
                        foreach (Card card in lowerTriumphCards) {
                            suitableCards.Add(card);
                        }
                    }
                } else { // only one available triumph card
                    // A single triumph card in hand is forced whether or not it beats the table.
                    foreach (Card card in triumphCards) {
                        suitableCards.Add(card);
                    }
                }
            } else { // no triumph cards in the player hand
                suitableCards = playerCards;
            }
        } else if (hasFailed) { // turn has failed cards
            // Someone cut a non-triumph lead with triumph; following the led suit is then
            // required, but beating any card is not.
            IEnumerable<Card> startingSuitCards = playerCards.Where(c => c.Suit == startingSuit);
            // has starting suit card
            if (startingSuitCards.Count() > 0) {
                foreach (Card card in startingSuitCards) {
                    suitableCards.Add(card);
                }
            } else { // no cards from the starting suit
                IEnumerable<Card> triumphCards = playerCards.Where(c => c.Suit == triumph.Suit);
                IEnumerable<Card> triumphCardsOnTable = turnCards.Where(c => c.Suit == triumph.Suit);

                // Without the led suit, the player must overtrump when able; if no triumph in hand
                // beats the top triumph on the table, any card may be played.
                if (triumphCards.Count() > 0 && triumphCardsOnTable.Count() > 0) {
                    int higherSuitCardOnTable = triumphCardsOnTable.Max(c => c.PointValue);
                    IEnumerable<Card> higherTriumphCards = triumphCards.Where(c => c.PointValue > higherSuitCardOnTable);

                    // the player has higher triumph cards
                    if (higherTriumphCards.Count() > 0) {
                        foreach (Card card in higherTriumphCards) {
                            suitableCards.Add(card);
                        }
                    } else {
                        suitableCards = playerCards;
                    }
                } else {
                    suitableCards = playerCards;
                }
            }
        } else { // no drag, no other suit, just figure out if higher card type is faced 
            // Example: the led suit's top card on the table is worth 4 and the hand holds 2 and 10
            // of that suit, so only 10 is allowed. Without the led suit, every triumph card in
            // hand is allowed and one must be played if held.
            IEnumerable<Card> startingSuitCards = playerCards.Where(c => c.Suit == startingSuit);
            if (startingSuitCards.Count() > 0) {
                int highestPointValue = turnCards.Where(c => c.Suit == startingSuit).Max(c => c.PointValue);
                IEnumerable<Card> higherFaceCards = startingSuitCards.Where(c => c.PointValue > highestPointValue);
                if (higherFaceCards.Count() > 0) {
                    foreach (Card card in higherFaceCards) {
                        suitableCards.Add(card);
                    }
                } else {
                    foreach (Card card in startingSuitCards) {
                        suitableCards.Add(card);
                    }
                }
            } else {
                IEnumerable<Card> triumphCards = playerCards.Where(c => c.Suit == triumph.Suit);
                if (triumphCards.Count() > 0) {
                    foreach (Card card in triumphCards) {
                        suitableCards.Add(card);
                    }
                } else {
                    suitableCards = playerCards;
                }
            }
        }
    }

    public bool IsFirstPlayer() {
        return cards.Count == 0;
    }

    /// <summary>
    /// This is the winner's seat only after Ended has overwritten startingPlayerIndex; before that
    /// it is the leader's seat.
    /// </summary>
    public int GetWinnerPlayerIndex() {
        return startingPlayerIndex;
    }

    public APlayer GetWinnerPlayer() {

        APlayer winner = null;

        if (players != null && startingPlayerIndex < players.Count()) {
            winner = players[startingPlayerIndex];
        }
        
        return winner;
    }

    /// <summary>
    /// A card's position in cards is its play order, so the winning position is shifted by the
    /// leader's seat. Example: leader seat 3, four cards, winner at position 2: (2 + 3) % 4 = seat
    /// 1. The first card always has startingSuit, so one branch finds a winner; ties go to the
    /// earlier card through First.
    /// </summary>
    public int CalculateWinnerPlayerIndex() {
        Card winnerCard = null;
        if (cards.Count <= 0) {
            return StartingPlayerIndex;
		}

        IEnumerable<Card> triumphCards = cards.Where(c => c.Suit == triumph.Suit);
        if (triumphCards.Count() > 0) {
            var winnerValue = triumphCards.Max(c => c.PointValue);
            winnerCard = triumphCards.Where(c => c.PointValue == winnerValue).First();
        } else {
            IEnumerable<Card> startingSuitCards = cards.Where(c => c.Suit == startingSuit);
            if (startingSuitCards.Count() > 0) {
                var winnerValue = startingSuitCards.Max(c => c.PointValue);
                winnerCard = startingSuitCards.Where(c => c.PointValue == winnerValue).First();
            }
        }
        
        int winnerIndex = cards.IndexOf(winnerCard);
        // The number of cards is the modulus; it equals the player count only when every player
        // has played.
        int numPlayers = cards.Count();
        return NormalizePlayerIndex(winnerIndex, numPlayers);
    }

    private int NormalizePlayerIndex(int playerIndex, int numPlayers) {
        return (playerIndex + StartingPlayerIndex) % numPlayers;
    }

    public int GetNextPlayerIndex(int playerIndex, int numPlayers ) {
        return NormalizePlayerIndex(playerIndex, numPlayers);
    }

    /// <summary>
    /// A second call would shift the index by the winner's seat instead of the leader's;
    /// AllCardsRetrieved calls it once per trick.
    /// </summary>
    public void Ended() {
        startingPlayerIndex = CalculateWinnerPlayerIndex();
    }


    /// <summary>
    /// Cards and flags are not cleared here; Reset does that.
    /// </summary>
    public void PlayTurn(Card triumph, int startingPlayerIndex) {
        if (turnEndTimer != null) {
            turnEndTimer.gameObject.SetActive(true);
        }

        this.triumph = triumph;
        this.startingPlayerIndex = startingPlayerIndex;

        if (gameInterface != null) {
            gameInterface.TurnStarted(this);
        }
        PlayTurnInSteps();
    }

    private void PlayTurnInSteps() {
        if (NeedMoreCards()) {
            GetNextCard();
        } else {
            AllCardsRetrieved();
        }
    }

    public bool NeedMoreCards() {
        return Cards.Count < players.Count;
    }

    private void GetNextCard() {
        
        APlayer currentPlayer = GetCurrentTurnPlayer();
        if (gameInterface != null) {
            gameInterface.PlayerThinkingCard(currentPlayer);
        }

        currentPlayer.AddOnCardSelectedDelegate(OnCardReceived);
        currentPlayer.GetCard(this);
    }

    public APlayer GetCurrentTurnPlayer() {
        int numPlayers = players.Count;
        int numCards = Cards.Count;
        // Example: 3 players, leader seat 2, one card down: (1 + 2) % 3 = seat 0.
        int currentPlayerIndex = (numCards + startingPlayerIndex) % numPlayers;
        return players[currentPlayerIndex];
    }

    public void OnCardReceived(Card card) {
        // Resolved before AddCard, which would advance the seat and remove the delegate from the
        // wrong player.
        APlayer currentPlayer = GetCurrentTurnPlayer();
        currentPlayer.RemoveOnCardSelectedDelegate(OnCardReceived);

        if (gameInterface != null) {
            gameInterface.CardPlayed(currentPlayer, card);
        }
        AddCard(card);
        PlayTurnInSteps();
    }

    private void AllCardsRetrieved() {

        Ended();
        int winnerIdx = GetWinnerPlayerIndex();
        winnerPlayer = null;
        // The winner is credited with the trick here; the interface hears about the trick's end
        // only when the timer finishes and OnTurnEnded runs.
        if( winnerIdx < players.Count) {
            winnerPlayer = players[winnerIdx];
            winnerPlayer.WinTrick();
        }

        // After Ended, startingPlayerIndex already holds the winner's seat, and this assignment
        // keeps it.
        startingPlayerIndex = winnerIdx;
        if (turnEndTimer != null) {
            turnEndTimer.Reset();
            turnEndTimer.finalTime = 2.0f;
            turnEndTimer.Play();
        }
    }

    /// <summary>
    /// Destroys this trick's timer clone before notifying the interface; the Round registers its
    /// OnTurnEnded with the interface's turn-ended delegate.
    /// </summary>
    public void OnTurnEnded() {
        if (turnEndTimer != null) {
            turnEndTimer.gameObject.SetActive(false);
            UnityEngine.GameObject.Destroy(turnEndTimer.gameObject);
        }

        if (gameInterface != null) {
            gameInterface.TurnEnded(winnerPlayer);
        }

    }

    /// <summary>
    /// Only the flags and table cards are cleared; triumph, startingSuit, startingPlayerIndex and
    /// winnerPlayer keep their last values.
    /// </summary>
    public void Reset() {

        HasDragged = false;
        HasFailed = false;

        cards.Clear();

    }
}
