/// <summary>
/// A player's prediction for a round: the bet, and the tricks won so far against it.
/// </summary>
public class Play {
    private int bet;
    private int wonTricks;

    public Play() {
    }

    public Play(int bet) {
        this.bet = bet;
    }

    public int Bet { get { return bet; } set { bet = value; } }
    public int WonTricks { get { return wonTricks; } }

    public void WinTrick() {
        wonTricks++;
    }

    public bool IsBetReached() {
        return wonTricks >= bet;
    }

    public override string ToString() {
        return "bet " + bet + ", won " + wonTricks;
    }
}
