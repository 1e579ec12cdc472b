using System.Collections.Generic;

/// <summary>
/// Bid search that does not look at the opponents' real hands: each playout deals them random cards
/// from the rest of the deck.
/// </summary>
public class MCTSPochaBidImperfectInfo : MCTSPochaBid
{
	protected class MCTSPochaBidImperfectInfoNode : MCTSPochaNode
	{
		public MCTSPochaBidImperfectInfoNode(APlayer owner, Turn turn, MCTSNode parent = null, Card cardToPlay = null, Card lastPlayedCard = null) : base (owner, turn, parent, cardToPlay, lastPlayedCard)
		{
		}

		protected override void SimulationPreprocess(ref Turn turn, out Turn turnBk, out List<List<Card>> playersCardsBk, out List<Card> playerCardsBk)
		{
			base.SimulationPreprocess(ref turn, out turnBk, out playersCardsBk, out playerCardsBk);

			// Create a temporal deck that contains all the precreated cards without the bot cards
			int playerCount = turn.Players.Count;
			// A fresh deck sized for the player count, minus the bot's own cards, leaves exactly
			// the cards the opponents could hold.
			Deck tempDeck = new Deck(playerCount);
			tempDeck.RemoveCards(player.Cards);
			tempDeck.Suffle();

			// Redistribute the deck cards among the opponent players
			int cardCount = playerCards.Count;
			List<List<Card>> playerCardsList;
			// One pile per opponent, each the size of the bot's hand, handed out in seat order
			// skipping the bot's own seat.
			tempDeck.Split(playerCount-1, cardCount, out playerCardsList);
			int pileIndex = 0;
			for (int i = 0; i < playerCount; ++i)
			{
				APlayer simPlayer = turn.Players[i];
				if (simPlayer != null && simPlayer != player)
				{
					simPlayer.Cards = playerCardsList[pileIndex++];
				}
			}
		}

		protected override MCTSNode CreateChild(Card card)
		{
			return new MCTSPochaBidImperfectInfoNode(player, turn, this, card, playedCard);
		}
	}

	public MCTSPochaBidImperfectInfo(APlayer owner, Round round) : base(owner, round)
	{
		head = new MCTSPochaBidImperfectInfoNode(owner, turn);
	}
}
