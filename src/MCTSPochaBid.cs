/*
 * Picks a bid by searching tricks over a fresh Turn copied from the round's players, starting
 * index and triumph, then reading the best node's score as the bid.
 */
using System.Linq;
using UnityEngine;

public class MCTSPochaBid : MCTSPocha
{
	protected Round round;

	protected class MCTSPochaBidNode : MCTSPochaNode
	{
		public MCTSPochaBidNode(APlayer owner, Turn turn, MCTSNode parent = null, Card cardToPlay = null, Card lastPlayedCard = null) : base (owner, turn, parent, cardToPlay, lastPlayedCard)
		{
		}
	}

	public MCTSPochaBid(APlayer owner, Round round) : base(owner, null)
	{
		this.owner = owner;
		this.round = round;

		if (round != null)
		{
			turn = new Turn(round.Players, null, true);
			turn.StartingPlayerIndex = round.StartingPlayerIndex;
			turn.Triumph = round.Triumph;
		}

		head = new MCTSPochaBidNode(owner, turn);
	}

	public int GetBestBid()
	{
		int bid = 0;
		MCTSPochaNode mctsNode = GetBestNode() as MCTSPochaNode;
		if (mctsNode != null)
		{
			bid = (int)mctsNode.Score;
		}

		// A bid on the restriction moves one step: down if the restriction equals the hand size,
		// else up; 3 cards, restriction 3, bid 3 gives 2.
		if (round.IsBidRestricted && bid == round.BidRestriction)
		{
			if (round.BidRestriction == owner.Cards.Count)
			{
				bid--;
			}
			else
			{
				bid++;
			}
		}

		return bid;
	}

	public override void Clear()
	{
		base.Clear();
		round = null;
	}
}
