/*
 * Bot that bids by the safe estimate and in auctions takes the lowest bet. A bid on the
 * restriction is pushed up only when the restriction is zero, otherwise down, then capped at the
 * hand size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;

public class SafeBotPlayer : ABotPlayer 
{
	public override void GetNextPlay(Round round)
	{
		EstimatePlay(round);

		base.GetNextPlay(round);
	}

	public override void EstimatePlay(Round round)
	{
		play = GetSafePlay(round);

		if (round != null && round.IsBidRestricted && play.Bet == round.BidRestriction)
		{
			if (round.BidRestriction == 0)
			{
				play.Bet++;
			}
			else
			{
				play.Bet--;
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
			int minBet = bids.Min(b => b.Bet);
			result = bids.Where(b => b.Bet == minBet).First();
		}
		else
		{
			result = GetZeroBid();
		}

		return result;
	}
}
