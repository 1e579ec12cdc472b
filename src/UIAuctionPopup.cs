/*
 * Drives a bidding popup: the player raises or lowers a bet with addBet and substractBet inside
 * the range set through MinBet and MaxBet, and picks a trump suit from four toggles that GetSuit
 * reads back. Every change to Bet is mirrored into the bid label. Each time the popup is enabled
 * it loads the suit sprites, marks a first bid when MinBet equals BiddedPlay.BID_NONE, and clears
 * every suit toggle, so the player must choose again.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using SmartLocalization;

public class UIAuctionPopup : UIPopup
{

	/// <summary>
	/// Toggles (glows)
	/// </summary>
	[Header("Toggles (Glows)")]
	public ToggleGroup suitsToggleGroup;
	public Toggle cups;
	public Toggle gold;
	public Toggle swords;
	public Toggle clubs;

	/// <summary>
	/// Card suit images.
	/// </summary>
	[Header("Cards images")]
	public Image imgCups;
	public Image imgGold;
	public Image imgSwords;
	public Image imgClubs;
	public CardsResources res;

	[Header("Others")]
	public Button passButton;   // Button to pass playing this game
	public Text bid;		    // Text to show current bid
	public Text playerName;     // Name of player who follows my bid (if applys)
	public Text playerBid;      // Bid of player who follows me (if applys)

	// Internal data
	private int maxBet;	// Max allowed bet
	private int minBet;	// Min allowed bet
	private int bet;		    // Current bet
	/// <summary>
	/// Static, so one value is shared by every popup; OnChangeLanguage replaces it with the
	/// localized text.
	/// </summary>
	public static string FIRST_BID_TEXT = "First bid"; // i8n. first bid text

	public string PlayerName{
		get { return playerName.text; } 
		set { playerName.text = value; }
	}

	public int PlayerBid
	{
		// Parses the label back, so a label that is not an integer makes Int32.Parse throw.
		get { return Int32.Parse(playerBid.text); }
		set { playerBid.text = value.ToString(); }
	}

	public int MaxBet
	{	
		set { maxBet = value; }
	}

	public int MinBet
	{
		get { return minBet; } 
		set 
		{ 
			minBet = value;
			// Setting the minimum also resets the bet to it: MinBet = 70 sets bet to 70 and the
			// label to "70".
			Bet = minBet;
		}
	}

	public int Bet
	{
		get { return bet; } 
		
		set 
		{ 
			bet = value;
			bid.text = bet.ToString();
		}
	}

	void Start() {
		LanguageManager tmpLanguageManager;
		tmpLanguageManager = LanguageManager.Instance;
		tmpLanguageManager.OnChangeLanguage += OnChangeLanguage;
		tmpLanguageManager.ChangeLanguage( TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage );
	}

	void OnDestroy() {
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}
	
	// Increments the current bet
	public void addBet()
	{
		// Going through the Bet property keeps the label in step; with maxBet 100 and bet 100
		// nothing changes.
		if ( bet < maxBet)
		{
			Bet++;
		}
	}

	// Decrements the current bet
	public void substractBet()
	{
		if ( bet > minBet)
		{
			Bet--;
		}
	}

	public ECardSuit GetSuit()
	{
		// Check radio buttons
		if (cups.isOn)
		{
			return ECardSuit.cups;
		}
		else if (gold.isOn)
		{
			return ECardSuit.gold;
		}
		else if (swords.isOn)
		{
			return ECardSuit.swords;
		}
		else if (clubs.isOn)
		{
			return ECardSuit.clubs;
		}
		// Reached when no toggle is on, as right after OnEnable clears them all.
		TFUtils.TFLogError("Not selected suit");
		return ECardSuit.none;
	}

	void OnEnable()
	{
		SetCardsImages();
		bool isFirstBidder = MinBet == BiddedPlay.BID_NONE;

		
		if(playerName != null && isFirstBidder){
			PlayerName = FIRST_BID_TEXT;
		}
		
		if (playerBid != null){
			playerBid.gameObject.SetActive(!isFirstBidder);
		}

		if (suitsToggleGroup != null)
		{
			// With allowSwitchOff false a Unity ToggleGroup turns the last toggle back on, so
			// switching off is allowed briefly to clear all four, then disallowed again so a
			// chosen suit cannot be deselected.
			suitsToggleGroup.allowSwitchOff = true;
		}
		ToggleAllTriumphsOff();
		if (suitsToggleGroup != null)
		{
			suitsToggleGroup.allowSwitchOff = false;
		}
	}

	void ToggleAllTriumphsOff()
	{
		ToggleTriumphOff(cups);
		ToggleTriumphOff(gold);
		ToggleTriumphOff(swords);
		ToggleTriumphOff(clubs);
	}

	void ToggleTriumphOff(Toggle triumphToggle)
	{
		if (triumphToggle != null)
		{
			triumphToggle.isOn = false;
		}
	}

	private void OnChangeLanguage(LanguageManager thisLanguageManager) {
		FIRST_BID_TEXT = thisLanguageManager.GetTextValue( "ptg.UIAuctionPopup.firstBidText" );
	}

	public void SetCardsImages()
	{
		if(res != null)
		{
			if(imgClubs != null)
			{
				imgClubs.sprite = res.clubsSuit;
			}

			if(imgGold != null)
			{
				imgGold.sprite = res.goldSuit;
			}

			if(imgCups != null)
			{
				imgCups.sprite = res.cupsSuit;
			}

			if(imgSwords != null)
			{
				imgSwords.sprite = res.swordsSuit;
			}
		}
	}
}
