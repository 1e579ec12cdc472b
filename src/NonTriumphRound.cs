/*
 * Round played without a triumph suit.
 */
using System.Collections.Generic;

public class NonTriumphRound : Round
{
    #region public util methods

    public				NonTriumphRound(List<APlayer> players, Deck deck, int numCardsPerPlayer, int startingPlayerIndex, IGameInterface gameInterface)
        : base(players, deck, numCardsPerPlayer, startingPlayerIndex, gameInterface)
    {
    }

    protected override void RoundStarted()
    {
        // A card of suit none marks that no suit is triumph. It is set before base.RoundStarted
        // runs.
        Triumph = new Card(ECardSuit.none);
        base.RoundStarted();
    }

    #endregion
}
