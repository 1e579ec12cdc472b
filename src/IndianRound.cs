/*
 * Round that only forwards its constructor arguments, so it keeps the base class roundType and
 * triumph.
 */
using System.Collections.Generic;

public class IndianRound : Round
{
    #region public util methods

    public				IndianRound(List<APlayer> players, Deck deck, int numCardsPerPlayer, int startingPlayerIndex, IGameInterface gameInterface)
        : base(players, deck, numCardsPerPlayer, startingPlayerIndex, gameInterface)
    {
    }

    #endregion
}
