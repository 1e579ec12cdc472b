/*
 * Drives the local player's row of UICard slots. InitPlayer sets up the base player data, then
 * resets every slot and the current card. Each turn, UpdateDealtCards fills the slots with the
 * dealt cards and records how many there are. UpdateAvailableCards then enables only the slots
 * whose card is in the playable list. It relies on that recorded count, so it must run after
 * UpdateDealtCards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIInternalPlayer : UIPlayer
{
	public UICard[] cards;
	public UICard currentCard;

	/// <summary>
	/// Number of slots UpdateDealtCards walks; InitCards and PrepareCardsForNewTurn set it from
	/// cards.Length, so it stays 0 until one of them runs.
	/// </summary>
	private int initialCardsNumber;
	private int dealtCardsNumber;

	public override void InitPlayer(APlayer player, UISpawnPoint spawnPoint)
	{
		base.InitPlayer(player, spawnPoint);

		InitCards();
		InitCurrentCard();
	}

	public void InitCards()
	{
		initialCardsNumber = this.cards.Length;

		for (int i = 0; i < this.cards.Length; ++i)
		{
			this.cards[i].SetSprite(true);
			this.cards[i].SetInteractivity(false);
			this.cards[i].SetVisibility(i < this.cards.Length);
		}
	}

	public void PrepareCardsForNewTurn()
	{
		initialCardsNumber = this.cards.Length;

		for (int i = 0; i < this.cards.Length; ++i)
		{
			this.cards[i].SetInteractivity(false);
			this.cards[i].SetVisibility(i < this.cards.Length);
		}
	}

	public void InitCurrentCard()
	{
		currentCard.SetSprite(true);
		currentCard.SetInteractivity(true);
		currentCard.SetVisibility(true);
	}

	public void ResetSelectedCards()
	{
		for (int i = 0; i < this.cards.Length; ++i)
		{
			this.cards[i].AlreadySelected = false;
		}
	}

	public void DisableCards()
	{
		foreach (UICard card in this.cards)
		{
			card.SetInteractivity(false);
		}
	}

	public void UpdateDealtCards(List<Card> dealtCards)
	{
		// Slots past the dealt count are reset with SetSprite(true). For example, with 10 slots
		// and 7 dealt cards, slots 0 to 6 get cards, 7 to 9 are reset, and all stay visible.
		dealtCardsNumber = dealtCards.Count;
		
		for (int indexUICard = 0; indexUICard < initialCardsNumber; ++indexUICard)
		{
			UICard uiCard = cards[indexUICard];

			if (indexUICard >= dealtCards.Count)
			{
				cards[indexUICard].SetSprite(true);
			}
			else
			{
				Card card = dealtCards[indexUICard];
				uiCard.UpdateCard(card, false);
			}

			uiCard.SetVisibility(true);
		}
	}

	public void UpdateAvailableCards(List<Card> availableCards)
	{
		// Guards the indexing below: a dealt count larger than the slot array would overrun it, so
		// the update is skipped and logged.
		if (cards.Length < dealtCardsNumber)
		{
			TFUtils.TFLog("UpdateAvailableCards - Cards < dealtCardsNumber! - " + cards.Length + " < " + dealtCardsNumber);
			return;
		}

		for (int insertedCards = 0; insertedCards < dealtCardsNumber; ++insertedCards)
		{
			UICard uiCard = this.cards[insertedCards];
			if (uiCard != null)
			{
				uiCard.SetSprite(uiCard.AlreadySelected);
				bool isAvailable = IsAvailable(availableCards, uiCard);
				uiCard.SetInteractivity(isAvailable);
			}
			else
			{
				TFUtils.TFLog("UICard index " + insertedCards + " is null!");	
			}
		}
	}

	private bool IsAvailable(List<Card> cards, UICard card)
	{
		int index = 0;
		bool available = false;

		// Linear scan that stops at the first match, comparing through UICard.Equals with a Card
		// argument.
		while ((index < cards.Count) && (!available))
		{
			if (card.Equals(cards[index]))
			{
				available = true;
			}

			index++;
		}

		return available;
	}

	private UICard SearchCard(Card card)
	{
		int index = 0;
		bool found = false;

		while (index < cards.Length && !found)
		{
			if (cards[index].Equals(card))
			{
				found = true;
			}
			else
			{
				index++;
			}
		}

		if (found)
		{
			return cards[index];
		}

		return null;
	}
}
