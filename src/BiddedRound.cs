/*
 * Runs a bidding phase before trick play. After the deal animations end, it clears the bids and
 * asks one player at a time for a bid, starting at startingPlayerIndex. Each bid comes back
 * through a callback, which records it and asks for the next one. Bidding stops when every player
 * has bid or a bid reaches the hand size. The highest bid wins and sets the triumph suit and the
 * next starting player, and it counts as the first play.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BiddedRound : Round
{
    /// <summary>
    /// Highest bet so far, reset to BiddedPlay.BID_NONE when the deal animations end.
    /// </summary>
    private int				maxBid;

    #region public util methods

    private List<BiddedPlay> bids;

    public				BiddedRound(List<APlayer> players, Deck deck, int numCardsPerPlayer, int startingPlayerIndex, IGameInterface gameInterface)
        : base(players, deck, numCardsPerPlayer, startingPlayerIndex, gameInterface)
    {
        roundType = ERoundType.Bid;
    }

    public int			MaxBid { get { return maxBid; } }

    protected override void RoundStarted()
    {
        if (gameInterface != null)
        {
            gameInterface.AddOnTurnEndedDelegate(OnTurnEnded);
            gameInterface.RoundStarted(this);
            gameInterface.AddOnDealAnimationsEndedDelegate(OnDealAnimationsEnded);
        }
    }

    protected override void OnDealAnimationsEnded()
    {
        int count = Players.Count;
        bids = new List<BiddedPlay>(count);
        plays = new List<Play>(count);
        maxBid = BiddedPlay.BID_NONE;
        GetBidsInSteps();
    }

    #endregion

    #region private methods

    private void GetBidsInSteps()
    {
        if (NeedMoreBids())
        {
            GetNextBid();
        }
        else
        {
            AllBetsRetrieved();
        }
    }

    private bool NeedMoreBids()
    {
        bool maxSuitBidNotYetReached = true;
        if (Players != null && Players.Count > 0)
        {
            APlayer player = Players[0];
            if (player != null && player.Cards != null)
            {
                // Bidding can end early. With 5 cards in hand, a bid of 5 stops it. With no
                // players or no cards, only the player count limits it.
                maxSuitBidNotYetReached = maxBid < player.Cards.Count;
            }
        }
        return bids.Count < Players.Count && maxSuitBidNotYetReached;
    }

    private void GetNextBid()
    {
        APlayer player = GetCurrentBiddingPlayer();
        if (gameInterface != null)
        {
            gameInterface.PlayerThinkingBid(player);
        }
        // The callback is registered before GetBidPlay, so a player that answers at once still
        // reaches OnBidRetrieved.
        player.AddOnBidSelectedDelegate(OnBidRetrieved);
        player.GetBidPlay(this);
    }

    public				void OnBidRetrieved(BiddedPlay bid)
    {
        // This has to run before bids.Add; after it, the same formula would give the next player.
        APlayer player = GetCurrentBiddingPlayer();
        player.RemoveOnBidSelectedDelegate(OnBidRetrieved);
		if (gameInterface != null)
		{
			gameInterface.BidPlayed(player, bid);
		}
        bids.Add(bid);
        if (bid.Bet > maxBid)
        {
            maxBid = bid.Bet;
        }
        GetBidsInSteps();
    }

    private APlayer GetCurrentBiddingPlayer()
    {
        int numberOfBids = bids.Count;
        int playerCount = Players.Count;
        // With 4 players, start 2 and 3 bids made, (3 + 2) % 4 = 1.
        int index = (numberOfBids + startingPlayerIndex) % playerCount;
        return Players[index];
    }

    private void AllBetsRetrieved()
    {
        int winnerBidValue = bids.Max(b => b.Bet);
        // On a tie, the earliest bid wins.
        BiddedPlay firstWinner = bids.Where(b => b.Bet == winnerBidValue).First();
        int winnerIndex = bids.IndexOf(firstWinner);
		if (gameInterface != null)
		{
			gameInterface.BidEnded(firstWinner);
		}
        int playerCount = Players.Count;
        // This uses the same mapping as GetCurrentBiddingPlayer. With start 3, winnerIndex 2 and 4
        // players, this gives 1, the winner's seat.
        startingPlayerIndex = (startingPlayerIndex + winnerIndex) % playerCount;
        Triumph = new Card(firstWinner.Suit);
        plays = new List<Play>(playerCount);
        plays.Add(firstWinner);
        GetPlaysInSteps();
    }

    #endregion
}
