using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Search tree over which card the owner plays next; each node scores random playouts by how close
/// the owner's won tricks land to its bet.
/// </summary>
public class MCTSPocha : MCTS
{
	protected APlayer owner;
	protected Turn turn;

	protected class MCTSPochaNode : MCTSNode
	{
		public APlayer player;
		public Card playedCard;
		public Turn turn;
		public List<Card> playerCards;
		protected float rawScore;

		protected System.Random random;

		/// <summary>
		/// The node keeps its own copy of the owner's hand minus the card its parent played, so
		/// later simulations can swap it in without touching the real hand.
		/// </summary>
		public MCTSPochaNode(APlayer owner, Turn turn, MCTSNode parent = null, Card cardToPlay = null, Card lastPlayedCard = null) : base (parent)
		{
			this.turn = turn;
			player = owner;
			playedCard = cardToPlay;
			rawScore = 0;
			playerCards = new List<Card>();
			foreach (Card card in player.Cards)
			{
				playerCards.Add(card);
			}

			playerCards.Remove(lastPlayedCard);

			random = new System.Random();
		}

		public virtual float Score
		{
			get {
				return rawScore;
			}
		}

		public override bool IsTerminal()
		{
			return player.Cards.Count <= 0;
		}

		public override bool IsFullyExpanded()
		{
			// Counts as full one child short of the hand size, because the card this node itself
			// played is never given a child; the head played none, so each card may have one.
			return childs.Count >= playerCards.Count - (playedCard != null ? 1 : 0);
		}

		// Select a child for expanding and expand it
		public override MCTSNode DoExpansion()
		{
			MCTSNode node = this;

			// Children are taken in the order the turn ranks the cards, and only one new child is
			// added per call; if every card already has a child, this node is returned.
			List<Card> cardsSuitability = turn.GetCardsSuitability(player.Cards);
			foreach (Card card in cardsSuitability)
			{
				if (card == playedCard)
					continue;

				bool found = false;

				foreach (MCTSNode child in childs)
				{
					MCTSPochaNode childNode = child as MCTSPochaNode;
					if (childNode.playedCard == card)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					node = CreateChild(card);
					childs.Add(node);
					break;
				}
			}

			// Return a node that can be simulated, the new node created or node if turn ended
			return node;
		}

		protected virtual MCTSNode CreateChild(Card card)
		{
			return new MCTSPochaNode(player, turn, this, card, playedCard);
		}

		// Simulate a game from this node using a Monte Carlo algorithm
		public override void Simulate()
		{
			// Backup current game state
			Turn turnBk;
			List<List<Card>> playersCardsBk;
			List<Card> playerCardsBk;
			// Turn and hands are swapped for copies here, because the playout below removes cards
			// from them; the postprocess step must run afterwards to put the originals back.
			SimulationPreprocess(ref turn, out turnBk, out playersCardsBk, out playerCardsBk);

			// Create a secondary variable to track the tricks won by each player
			List<int> wonTricks = new List<int>();
			for (int i = 0; i < turn.Players.Count; ++i)
			{
				wonTricks.Add(0);
			}

			// Simulate the rest of the game randomly
			while (player.Cards.Count > 0)
			{
				while (turn.NeedMoreCards())
				{
					APlayer currentPlayer = turn.GetCurrentTurnPlayer();
					List<Card> suitCards = turn.GetCardsSuitability(currentPlayer.Cards);

					Card card = null;

					// If card to play is in suit cards get it, else get one random card
					if (currentPlayer == player && suitCards.Contains(playedCard))
					{
						card = playedCard;
					}
					else
					{
						// Next's upper bound is exclusive, so the index is in range whenever
						// suitCards is not empty; with an empty list it is 0, the log fires and no
						// card is added.
						int index = random.Next(0, suitCards.Count);

						if (index < suitCards.Count)
						{
							card = suitCards[index];
						}
						else
						{
							TFUtils.TFLog("Card index outside suitable cards range!");
						}
					}

					if (card != null)
					{
						currentPlayer.Cards.Remove(card);
						turn.AddCard(card);
					}
				}

				int winnerIdx = turn.CalculateWinnerPlayerIndex();

				turn.Reset();

				// The trick winner leads the next trick, as in the real game.
				turn.StartingPlayerIndex = winnerIdx;
				// Calculate number of wins for each player
				wonTricks[winnerIdx]++;
			}

			// Without a play the bet counts as 0, so the score rewards winning no tricks.
			float requiredWins = player.Play != null ? player.Play.Bet : 0;
			int playerIdx = turn.Players.IndexOf(player);
			float wins = wonTricks[playerIdx];
			numWins += CalculateScore(requiredWins, wins);
			numVisits++;
			// rawScore holds the won tricks of the latest playout only; the bid classes read it as
			// a trick count.
			rawScore = wins;

			SimulationPostprocess(ref turn, turnBk, playersCardsBk, playerCardsBk);
		}

		protected virtual float CalculateScore(float bet, float wonTricks)
		{
			// The 1.0 keeps the divisor at least 1, so bet 0 with 0 wins gives 1 instead of
			// dividing by zero.
			float[] diffs = { bet, wonTricks, 1.0f };
			float minMaxDiff = Mathf.Max(diffs);
			
			// Example: bet 3, won 1 gives 1 - 2/3 = 0.33; an exact hit always gives 1, and the
			// score never drops below 0.
			return 1 - (Mathf.Abs(bet - wonTricks) / minMaxDiff);
		}

		protected virtual void SimulationPreprocess(ref Turn turn, out Turn turnBk, out List<List<Card>> playersCardsBk, out List<Card> playerCardsBk)
		{
			turnBk = turn;
			// The simulated turn starts with the cards already on the table, so the playout
			// resumes mid-trick.
			turn = new Turn(turnBk.Players, null, true);
			turn.Triumph = turnBk.Triumph;
			turn.StartingPlayerIndex = turnBk.StartingPlayerIndex;

			foreach (Card card in turnBk.Cards)
			{
				turn.AddCard(card);
			}

			playersCardsBk = new List<List<Card>>();

			foreach (APlayer simPlayer in turn.Players)
			{
				List<Card> simCards = simPlayer.Cards;
				playersCardsBk.Add(simCards);
				simPlayer.Cards = new List<Card>();
				foreach (Card card in simCards)
				{
					simPlayer.Cards.Add(card);
				}
			}

			playerCardsBk = new List<Card>();
			foreach (Card card in playerCards)
			{
				playerCardsBk.Add(card);
			}
			// The node's own hand list is handed to the player, so playout removals empty it; the
			// copy above is what the postprocess step restores.
			player.Cards = playerCards;
		}

		protected virtual void SimulationPostprocess(ref Turn turn, Turn turnBk, List<List<Card>> playersCardsBk, List<Card> playerCardsBk)
		{
			turn = turnBk;

			for (int i = 0; i < turn.Players.Count; ++i)
			{
				APlayer playerBk = turn.Players[i];
				List<Card> simCards = playersCardsBk[i];
				playerBk.Cards = simCards;
			}

			playerCards = playerCardsBk;
		}
	}

	public MCTSPocha(APlayer owner, Turn turn)
	{
		this.owner = owner;
		this.turn = turn;
		head = new MCTSPochaNode(owner, turn);
	}


	public Card GetBestCard()
	{
		Card card = null;
		// GetBestNode's choice rule lives in MCTS; null yields no card.
		MCTSPochaNode mctsNode = GetBestNode() as MCTSPochaNode;
		if (mctsNode != null)
		{
			card = mctsNode.playedCard;
		}

		return card;
	}

	public override void Clear()
	{
		base.Clear();

		owner = null;
		turn = null;
	}
}
