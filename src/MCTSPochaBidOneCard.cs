using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Bid search for one-card rounds: each playout plays a single trick and counts whether the bot's
/// lone card takes it.
/// </summary>
public class MCTSPochaBidOneCard : MCTSPochaBid
{
	protected class MCTSPochaBidOneCardNode : MCTSPochaNode
	{
		public MCTSPochaBidOneCardNode(APlayer owner, Turn turn, MCTSNode parent = null, Card cardToPlay = null, Card lastPlayedCard = null) : base (owner, turn, parent, cardToPlay, lastPlayedCard)
		{
		}

		public override float Score
		{
			get 
			{
				TFUtils.TFLog("Card: " + playedCard + " - numWins: " + numWins + ", numVisits: " + numVisits + ", ratio: " + numWins / numVisits);
				// Bid 1 when the card won at least half of its playouts, otherwise 0.
				return numWins / numVisits >= 0.5f ? 1 : 0;
			}
		}

		// Simulate a game from this node using a Monte Carlo algorithm
		public override void Simulate()
		{
			// Get remaining card for expanded player
			// Get remaining deck without the player dealt card
			int playerCount = turn.Players.Count;
			// The bot holds exactly one card in this mode, so First is its whole hand.
			Card playerCard = player.Cards.First();
			Deck tempDeck = new Deck(playerCount);
			tempDeck.RemoveCard(playerCard);
			tempDeck.Suffle();

			// Redistribute remaining cards
			List<List<Card>> playerCardsList;
			// Every opponent gets one random card from the deck minus the bot's card; each pile is
			// used once and then removed from the list.
			tempDeck.Split(playerCount-1, 1, out playerCardsList);

			while (turn.NeedMoreCards())
			{
				APlayer currentPlayer = turn.GetCurrentTurnPlayer();

				Card card = null;

				// If player is the bot, play its dealt card
				if (currentPlayer == player)
				{
					card = playerCard;
				}
				else
				{
					// Quick discarding by getting first card
					card = playerCardsList[0].First();
					playerCardsList.RemoveAt(0);
				}

				turn.AddCard(card);
			}

			turn.Ended();
			APlayer roundWinnerPlayer = turn.GetWinnerPlayer();
			if (roundWinnerPlayer == player)
			{
				numWins++;
			}

			// Clearing the table cards lets the next playout reuse the same turn; there is no
			// backup or restore for this mode.
			turn.Cards.Clear();
			numVisits++;
		}
			
		protected override void SimulationPreprocess(ref Turn turn, out Turn turnBk, out List<List<Card>> playersCardsBk, out List<Card> playerCardsBk)
		{
			// Nothing is copied: this mode never changes any hand, only the turn's cards.
			turnBk = null;
			playersCardsBk = null;
			playerCardsBk = null;
		}

		protected override void SimulationPostprocess(ref Turn turn, Turn turnBk, List<List<Card>> playersCardsBk, List<Card> playerCardsBk)
		{
		}

		protected override MCTSNode CreateChild(Card card)
		{
			return new MCTSPochaBidOneCardNode(player, turn, this, card, playedCard);
		}

		// Select a child for expanding and expand it
		public override MCTSNode DoExpansion()
		{
			MCTSNode node = base.DoExpansion();

			// Find next bot dealt card
			if (childs.Count > 0)
			{
				// With a single card there is only one child, so later expansions keep returning
				// that same child to simulate.
				node = childs[0];
			}

			// Return a node that can be simulated, the new node created or node if turn ended
			return node;
		}
	}

	public MCTSPochaBidOneCard(APlayer owner, Round round) : base(owner, round)
	{
		head = new MCTSPochaBidOneCardNode(owner, turn);
	}
}
