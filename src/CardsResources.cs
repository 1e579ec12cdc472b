/*
 * Holds the sprites for one deck's four suits and swaps them at runtime by loading from Resources
 * folders named after a deck. GetDeckFromString turns a stored name into a Decks value. SetDeck
 * fills the card, back and suit-icon sprites. GetCardSprite and GetSuitSprite map a suit and card
 * number onto those arrays. The card arrays skip numbers 8 and 9: numbers 1 to 7 sit at indexes 0
 * to 6, and 10 upward start at index 7.
 */
using System;
using UnityEngine;

public class CardsResources : MonoBehaviour
{
	public Sprite[] clubsCards;
	public Sprite[] swordsCards;
	public Sprite[] goldCards;
	public Sprite[] cupsCards;
	public Sprite background;
	
	public Sprite clubsSuit;
	public Sprite swordsSuit;
	public Sprite goldSuit;
	public Sprite cupsSuit;
	
	/// <summary>
	/// A null or empty name falls back to POCHA. Enum.Parse needs the exact member name and is
	/// case-sensitive, so an unknown name rethrows the ArgumentException to the caller.
	/// </summary>
	static public Decks GetDeckFromString( string deck )
	{
		if(String.IsNullOrEmpty(deck))
		{
			deck = Decks.POCHA.ToString();
		}

		Decks result;
		try
		{
			result = (Decks)Enum.Parse(typeof(Decks), deck);
		}
		catch (ArgumentException)
		{
			result = Decks.None;
			throw;
		}

		return result;
	}

	/// <summary>
	/// None makes SetDeck use its default folder. Every other member's name is used verbatim as a
	/// folder name.
	/// </summary>
	public enum Decks
	{
		None,
		POCHA,
		POCHA_Big,
		Sleepy_French,
		Sleepy_French_Big
	}

	public void SetDeck( Decks deck )
	{
		// For example, Sleepy_French loads from "Images/cards/Sleepy_French/clubs/1" and so on.
		string deckString = "pocha_standar"; //default
		if(deck != Decks.None)
		{
			deckString = deck.ToString();
		}

		// The loop is bounded by clubsCards.Length but writes the same index in all four arrays,
		// so the other arrays must be at least as long.
		for(int i=0; i <clubsCards.Length; i++)
		{
			int cardToload = i+1;
			// The jump over 8 and 9: i = 6 loads file 7, while i = 7 loads file 7+1+2 = 10.
			if(i > 6) 
			{
				cardToload += 2;
			}

			Sprite clubsCardSprite = ImageHelper.LoadSpriteFromResources("Images/cards/" + deckString +"/clubs/" + cardToload);
			// A missing resource leaves the previously assigned sprite in place, so a partial deck
			// folder keeps the old images for the gaps.
			if(clubsCardSprite != null)
			{
				clubsCards[i] = clubsCardSprite;
			}

			Sprite swordsCardSprite = ImageHelper.LoadSpriteFromResources("Images/cards/" + deckString +"/swords/" + cardToload);
			if(swordsCardSprite != null)
			{
				swordsCards[i] = swordsCardSprite;
			}

			Sprite goldCardSprite = ImageHelper.LoadSpriteFromResources("Images/cards/" + deckString +"/gold/" + cardToload);
			if(goldCardSprite != null)
			{
				goldCards[i] = goldCardSprite;
			}

			Sprite cupsCardSprite = ImageHelper.LoadSpriteFromResources("Images/cards/" + deckString +"/cups/" + cardToload);
			if(cupsCardSprite != null)
			{
				cupsCards[i] = cupsCardSprite;
			}
		}

		Sprite backgroundSprite = ImageHelper.LoadSpriteFromResources("Images/cards/" + deckString +"/background");
		if(backgroundSprite != null)
		{
			background = backgroundSprite;
		}
		
		Sprite clubsSuitSprite = ImageHelper.LoadSpriteFromResources("Images/cards/" + deckString +"/clubs/clubs_suit");
		if(clubsSuitSprite != null)
		{
			clubsSuit = clubsSuitSprite;
		}
		
		Sprite swordsSuitSprite = ImageHelper.LoadSpriteFromResources("Images/cards/" + deckString +"/swords/swords_suit");
		if(swordsSuitSprite != null)
		{
			swordsSuit = swordsSuitSprite;
		}
		
		Sprite goldSuitSprite = ImageHelper.LoadSpriteFromResources("Images/cards/" + deckString +"/gold/gold_suit");
		if(goldSuitSprite != null)
		{
			goldSuit = goldSuitSprite;
		}
		
		Sprite cupsSuitSprite = ImageHelper.LoadSpriteFromResources("Images/cards/" + deckString +"/cups/cups_suit");
		if(cupsSuitSprite != null)
		{
			cupsSuit = cupsSuitSprite;
		}
	}

	/// <summary>
	/// The default number 0 gives index -1, which returns the suit icon. For example, 7 maps to
	/// index 6 and 12 to 12-2-1 = 9. An index past the array end throws, is logged and gives null.
	/// An unlisted suit returns the card back.
	/// </summary>
	public Sprite GetCardSprite (ECardSuit suit, int number = 0)
	{
		//convert card number to index and handle the jump of 7 to 10
		int index = (number < 10 ? number : number-2) -1;
		try
		{
			switch(suit)
			{
			case ECardSuit.clubs:
			{
				return index < 0 ? clubsSuit : clubsCards[index];
			}
				
			case ECardSuit.swords:
			{
				return index < 0 ? swordsSuit : swordsCards[index];
			}
				
			case ECardSuit.gold:
			{
				return index < 0 ? goldSuit : goldCards[index];
			}
				
			case ECardSuit.cups:
			{
				return index < 0 ? cupsSuit : cupsCards[index];
			}
				
			default:
			{
				return background;
			}
			}
		}
		catch (Exception e)
		{
			print ("Card index: "+index + ", "+ e.ToString());
		}

		return null;
	}
	
	/// <summary>
	/// Any suit outside the four cases returns the card back sprite.
	/// </summary>
	public Sprite GetSuitSprite (ECardSuit suit)
	{
		switch(suit) 
		{
		case ECardSuit.clubs:
		{
			return clubsSuit;
		}
			
		case ECardSuit.swords:
		{
			return swordsSuit;
		}
			
		case ECardSuit.gold:
		{
			return goldSuit;
		}
			
		case ECardSuit.cups:
		{
			return cupsSuit;
		}				
		}
		
		return background;
	}
}
