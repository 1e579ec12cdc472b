/*
 * Bot player that chooses bids and cards by Monte Carlo tree search. For a normal bid it builds a
 * search suited to the hand size and runs it, and later reads the best bid from it; for a card it
 * searches the current turn and removes the chosen card from its hand. In an auction it runs one
 * bid search per suit in turn, each pass paced by the think timer: OnThinkBidEnded re-enters
 * EstimateAllBids, which collects the last search's bid, starts the next suit's search, and
 * finally picks the best bid.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;

public class MasterBotPlayer : ABotPlayer 
{
	private MCTSPocha mcts;
	private MCTSPochaBid mctsBid;

	// Auction variables
	private List<MCTSPochaBid> mctsAuctionBids;
	private BiddedRound biddedRound;
	private List<BiddedPlay> bids;

	protected override float OfflineThinkTime
	{
		get 
		{
			// With at most one card the wait is 1 rather than the global thinking time.
			return Cards != null && Cards.Count > 1 ? TFMonoBehaviourSingleton<GlobalState>.Instance.OfflineThinkingTime : 1;
		}
	}

	public override void GetNextPlay(Round round)
	{
		// A single card uses the one-card search, which scores only a win or a loss for that card.
		if (Cards.Count > 1)
		{
			mctsBid = new MCTSPochaBid(this, round);
			mctsBid.Search();
		}
		else
		{
			mctsBid = new MCTSPochaBidOneCard(this, round);
			mctsBid.Search();
		}

		base.GetNextPlay(round);
	}

	public override void GetCard(Turn turn)
	{
		mcts = new MCTSPocha(this, turn);
		mcts.Search();

		ThinkCard();
	}

	protected override Card GetThoughtCard()
	{
		if (mcts != null)
		{
			Card card = mcts.GetBestCard();
			cards.Remove(card);

			cardToPlay = card;

			mcts.Clear();
		}

		return cardToPlay;
	}

	protected override Play GetThoughtPlay()
	{
		play = new Play();
		if (mctsBid != null)
		{
			play.Bet = mctsBid.GetBestBid();

			mctsBid.Clear();
		}

		return play;
	}

	#region Auction
	public override void GetBidPlay(BiddedRound biddedRound)
	{
		this.biddedRound = biddedRound;

		mctsAuctionBids = new List<MCTSPochaBid>();
		bids = new List<BiddedPlay>();

		EstimateAllBids();
	}

	private void EstimateAllBids()
	{
		// If there is estimated bids, get last one as it has the latest call
		if (!IsFirstBidEstimation())
		{
			MCTSPochaBid mctsBid = mctsAuctionBids.Last();
			int bid = mctsBid.GetBestBid();

			// The bid is tagged with the suit whose enum value equals the number of bids collected
			// so far, which matches the triumph its search used.
			ECardSuit suit = (ECardSuit)(bids.Count);
			bids.Add(new BiddedPlay(bid, suit));

			mctsBid.Clear();
		}

		if (NeedMoreBids())
		{
			ECardSuit suit = (ECardSuit)(bids.Count);

			if (suit != ECardSuit.none)
			{
				List<APlayer> players = biddedRound != null ? biddedRound.Players : null;
				Round round = new Round(players, null, 0, 0, null);
				round.Triumph = new Card(suit);

				MCTSPochaBid mctsBid = new MCTSPochaBid(this, round);
				mctsBid.Search();
				mctsAuctionBids.Add(mctsBid);

				ThinkBid();
			}
		}
		else
		{
			play = GetThoughtBid();
			OnBidPlayReceived(play as BiddedPlay);
		}
	}

	private bool IsFirstBidEstimation()
	{
		return mctsAuctionBids != null && mctsAuctionBids.Count <= 0;
	}

	private bool NeedMoreBids()
	{
		int maxBids = System.Enum.GetValues(typeof(ECardSuit)).Length-1;
		int estimatedBids = mctsAuctionBids.Count;
		return mctsAuctionBids != null && estimatedBids < maxBids;
	}

	protected override void ThinkBid()
	{
		if (thinkTimer != null)
		{
			// OnThinkBidEnded removes this handler again, so each pass keeps a single
			// subscription.
			thinkTimer.onTimerFinishes += OnThinkBidEnded;
			thinkTimer.finalTime = OfflineThinkTime + Random.value;
			thinkTimer.Play();
		}
	}

	public override void OnThinkBidEnded()
	{
		if (thinkTimer != null)
		{
			thinkTimer.onTimerFinishes -= OnThinkBidEnded;
			thinkTimer.Reset();
		}

		EstimateAllBids();
	}

	private void OnBidEstimated()
	{
	}

	protected override BiddedPlay GetThoughtBid()
	{
		mctsAuctionBids.Clear();

		BiddedPlay play = SelectBestBid(bids);
		this.play = play;
		return play;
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

		// A winning bid not above the round's current maximum becomes a zero bid; bids 2, 4, 4
		// with maximum 4 give zero.
		if (result.Bet <= biddedRound.MaxBid)
		{
			result = GetZeroBid();
		}

		return result;
	}
	#endregion

	void OnDestroy()
	{
		if (mcts != null)
		{
			mcts.Clear();
		}

		if (mctsBid != null)
		{
			mctsBid.Clear();
		}

		if (mctsAuctionBids != null)
		{
			mctsAuctionBids.ForEach(search => search.Clear());
		}
	}
}
