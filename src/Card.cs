/// <summary>
/// A card of the Spanish deck. Two cards are equal when suit and number match, so a card rebuilt
/// from the ints sent over the network finds its twin in a hand. The == operator is left as
/// reference equality, which the bots' search relies on. Number 0 is a suit without a number.
/// </summary>
public class Card {
    private ECardSuit suit;
    private int number;
    private int pointValue;

    public Card() {
    }

    public Card(ECardSuit suit) {
        this.suit = suit;
    }

    public Card(ECardSuit suit, int number, int pointValue) {
        this.suit = suit;
        this.number = number;
        this.pointValue = pointValue;
    }

    public ECardSuit Suit { get { return suit; } set { suit = value; } }
    public int Number { get { return number; } set { number = value; } }
    // The rank within the suit: the higher value wins the trick.
    public int PointValue { get { return pointValue; } set { pointValue = value; } }

    public override bool Equals(object obj) {
        Card other = obj as Card;
        return other != null && other.suit == suit && other.number == number;
    }

    public override int GetHashCode() {
        return (int)suit * 16 + number;
    }

    public override string ToString() {
        return number + " of " + suit;
    }
}
