/*
 * Round prediction popup. It shows the trump card with its suit name and lets the player step
 * through the allowed bids. The bid list must be set with SetAvailableBids and trimmed with
 * SetAvailableBid before the popup is enabled. Enabling resets the choice to the first remaining
 * bid, addBid and sustractBid move within the list, and writeBid stores the value in Bet. Suit and
 * rule texts come from the language handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SmartLocalization;

public class UIRoundPopup : UIPopup {
	int bet;
	List<int> availableBids;
	int currentBidIndex;

	public int Bet {
		get {return bet;}
		set {bet = value;}
	}

	[Header("Suit cards")]
	public Image suitCard;
	public CardsResources cardResources;

	[Header("Colors")]
	public Color enabledColor;
	public Color disabledColor;

	[Header("Labels")]
	public Text suitText;
	public Text selectedBidsText;

	[Header("BetList")]
	public UIPlayerBet[] playersBets;
	
	string clubsString;
	string goldString;
	string cupsString;
	string swordsString;
	
	string ruleString;
	
	private void Start() 
	{
		//Language managment
		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnChangeLanguage;
		languageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);
	}

	private void OnDestroy()
	{
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}
	
	void OnEnable() 
	{
		if (availableBids == null) return; // open in the scene, before the table asks for a prediction
		currentBidIndex = 0;
		writeBid ();

		foreach (UIPlayerBet playerBet in playersBets) {
			// Inactive player rows are moved to the end of their parent's child order, so the
			// active rows come first.
			if(!playerBet.isActiveAndEnabled){
				playerBet.gameObject.transform.SetAsLastSibling();
			}
		}
	}

	/// <summary>
	/// Stops at the last bid, so stepping never leaves the list.
	/// </summary>
	public void addBid(){
		if (currentBidIndex < availableBids.Count - 1) {
			currentBidIndex ++;
		}
		writeBid ();
	}
	
	public void sustractBid(){
		if (currentBidIndex > 0) {
			currentBidIndex --;
		}
		writeBid ();
	}

	void writeBid(){
		// Needs at least one bid left in the list; an empty list throws here.
		bet = availableBids[currentBidIndex];
		selectedBidsText.text = bet.ToString ();	
	}

	/// <summary>
	/// Number 0 shows the suit icon rather than a card, as handled by GetCardSprite. An unlisted
	/// suit leaves the name empty.
	/// </summary>
	public void SetCurrentSuit(ECardSuit suit, int number){
		suitCard.sprite = cardResources.GetCardSprite (suit, number);
		suitCard.color = enabledColor;

		string suitName = string.Empty;
		switch(suit){
		case ECardSuit.clubs:
			suitName = clubsString;
			break;
		case ECardSuit.swords:
			suitName = swordsString;
			break;
			
		case ECardSuit.gold:
			suitName = goldString;
			break;
		case ECardSuit.cups:			
			suitName = cupsString;
			break;

		}
		suitText.text = suitName + " " + ruleString;
	}

	/// <summary>
	/// Fills the bids 0 through maxBid inclusive; maxBid 3 gives [0,1,2,3].
	/// </summary>
	public void SetAvailableBids(int maxBid){
		availableBids = new List<int> ();
		for (int i = 0; i <= maxBid; i++) {
			availableBids.Add(i);
		}
	}

	/// <summary>
	/// RemoveAt shifts later entries down, so each index refers to the current list. Removing index
	/// 1 from [0,1,2,3] gives [0,2,3], and a later call with index 2 then removes 3.
	/// </summary>
	public void SetAvailableBid(int index, bool interactable){
		if (!interactable) {
			availableBids.RemoveAt(index);
		}
	}

	#region Languages

	private void OnChangeLanguage (SmartLocalization.LanguageManager thisLanguageManager)
	{
		goldString = thisLanguageManager.GetTextValue("ptg.UIGameMessages.gold");
		cupsString = thisLanguageManager.GetTextValue("ptg.UIGameMessages.cups");
		clubsString = thisLanguageManager.GetTextValue("ptg.UIGameMessages.clubs");
		swordsString = thisLanguageManager.GetTextValue("ptg.UIGameMessages.swords");
		ruleString = thisLanguageManager.GetTextValue("ptg.UIRoundPopup.rule");
	}
	#endregion
}
