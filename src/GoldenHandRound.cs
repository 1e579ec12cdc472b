/*
 * Round whose triumph is always the gold suit, set before the base start logic runs.
 */
using System.Collections.Generic;

public class GoldenHandRound : Round
{
    #region public util methods

    public				GoldenHandRound(List<APlayer> players, Deck deck, int numCardsPerPlayer, int startingPlayerIndex, IGameInterface gameInterface)
        : base(players, deck, numCardsPerPlayer, startingPlayerIndex, gameInterface)
    {
        roundType = ERoundType.GoldenHand;
    }

    protected override void RoundStarted()
    {
        // Set before base.RoundStarted so the triumph is already in place.
        Triumph = new Card(ECardSuit.gold);
        base.RoundStarted();
    }

    #endregion
}
