/// <summary>
/// A bid in an auction round: the tricks offered and the trump suit wanted.
/// </summary>
public class BiddedPlay : Play {
    // No bid yet: the first bidder may then offer 0.
    public const int BID_NONE = -1;

    private ECardSuit suit = ECardSuit.none;

    public BiddedPlay() {
    }

    public BiddedPlay(int bet, ECardSuit suit) : base(bet) {
        this.suit = suit;
    }

    public ECardSuit Suit { get { return suit; } set { suit = value; } }

    public override string ToString() {
        return base.ToString() + ", " + suit;
    }
}
