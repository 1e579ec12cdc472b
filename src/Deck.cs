using System.Collections.Generic;

/// <summary>
/// The 40-card Spanish deck (numbers 1-7 and 10-12 in each suit), trimmed of its lowest cards so it
/// splits evenly among the players (36 cards for 6). It uses no Unity API, as the bots' search
/// builds decks on a worker thread.
/// </summary>
public class Deck {
    public const int FULL_DECK_SIZE = 40;

    private static readonly int[] numbers = { 1, 2, 3, 4, 5, 6, 7, 10, 11, 12 };

    private List<Card> cards;
    private Card lastDealtCard;
    private System.Random random;

    public Deck(int numPlayers) {
        random = new System.Random();
        cards = new List<Card>(FULL_DECK_SIZE);
        foreach (ECardSuit suit in new ECardSuit[] { ECardSuit.clubs, ECardSuit.swords, ECardSuit.gold, ECardSuit.cups }) {
            foreach (int number in numbers) {
                cards.Add(new Card(suit, number, GetPointValue(number)));
            }
        }

        // The lowest cards go first (the 2s, then the 4s), in suit order.
        int numRemoved = FULL_DECK_SIZE - GetNumCards(numPlayers);
        List<Card> lowest = new List<Card>(cards);
        lowest.Sort((a, b) => a.PointValue != b.PointValue ? a.PointValue - b.PointValue : a.Suit - b.Suit);
        for (int i = 0; i < numRemoved; i++) {
            cards.Remove(lowest[i]);
        }
    }

    /// <summary>
    /// The deck size for that many players: the most cards that split evenly among them.
    /// </summary>
    public static int GetNumCards(int numPlayers) {
        if (numPlayers <= 0) {
            return FULL_DECK_SIZE;
        }
        return FULL_DECK_SIZE - FULL_DECK_SIZE % numPlayers;
    }

    /// <summary>
    /// Ranks a suit 1 > 3 > 12 > 11 > 10 > 7 > 6 > 5 > 4 > 2, with the ace at 11 and the 3 at 10.
    /// </summary>
    public static int GetPointValue(int number) {
        switch (number) {
            case 1: return 11;
            case 3: return 10;
            case 12: return 7;
            case 11: return 6;
            case 10: return 5;
            case 7: return 4;
            case 6: return 3;
            case 5: return 2;
            case 4: return 1;
            default: return 0;
        }
    }

    public void Suffle() {
        for (int i = cards.Count - 1; i > 0; i--) {
            int j = random.Next(i + 1);
            Card card = cards[i];
            cards[i] = cards[j];
            cards[j] = card;
        }
    }

    /// <summary>
    /// Deals from the top, one card to each pile in turn, and takes the dealt cards out of the deck.
    /// </summary>
    public void Split(int numPiles, int cardsPerPile, out List<List<Card>> piles) {
        piles = new List<List<Card>>(numPiles);
        for (int i = 0; i < numPiles; i++) {
            piles.Add(new List<Card>(cardsPerPile));
        }
        for (int round = 0; round < cardsPerPile; round++) {
            for (int i = 0; i < numPiles && cards.Count > 0; i++) {
                lastDealtCard = cards[0];
                cards.RemoveAt(0);
                piles[i].Add(lastDealtCard);
            }
        }
    }

    /// <summary>
    /// The trump card: the top card of those left. When the whole deck was dealt it is the last card
    /// dealt, the dealer's, as the card game is played.
    /// </summary>
    public Card GetTriumph() {
        if (cards.Count > 0) {
            return cards[0];
        }
        return lastDealtCard != null ? lastDealtCard : new Card(ECardSuit.none);
    }

    public void RemoveCard(Card card) {
        cards.Remove(card);
    }

    public void RemoveCards(List<Card> cardsToRemove) {
        foreach (Card card in cardsToRemove) {
            cards.Remove(card);
        }
    }
}
