/*
 * Bot that bids by the risky estimate and in auctions takes the highest bet. A bid on the
 * restriction is pushed down only when the restriction equals the hand size, otherwise up, then
 * capped at the hand size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;

public class RiskyBotPlayer : ABotPlayer 
{
	public override void GetNextPlay(Round round)
	{
		EstimatePlay(round);

		base.GetNextPlay(round);
	}

	public override void EstimatePlay(Round round)
	{
		play = GetRiskyPlay(round);

		if (round != null && round.IsBidRestricted && play.Bet == round.BidRestriction)
		{
			if (round.BidRestriction == cards.Count)
			{
				play.Bet--;
			}
			else
			{
				play.Bet++;
			}
		}

		play.Bet = Mathf.Min(play.Bet, cards.Count);

		base.EstimatePlay(round);
	}

	protected override BiddedPlay SelectBestBid(List<BiddedPlay> bids)
	{
		BiddedPlay result;
		if (bids.Count > 0)
		{
			int maxBet = bids.Max(b => b.Bet);
			result = bids.Where(b => b.Bet == maxBet).First();
		}
		else
		{
			result = GetZeroBid();
		}

		return result;
	}
}
