/*
 * Builds in-game announcements, such as a winner, the start of a round, a bid, coins and waiting
 * for a player, and queues them on the shared MessageSystem against this component's popup. The
 * localized pieces sit in static fields that OnChangeLanguage refills on each language change, so
 * every instance shares the same text. Start subscribes the handler and then sets the language,
 * and OnDestroy unsubscribes. The Show/…Message methods only concatenate the cached pieces, so
 * they read whatever text the last language change stored.
 */
using SmartLocalization;
using UnityEngine;

public class UIGameMessages : MonoBehaviour
{
	/// <summary>
	/// Static text cache filled by OnChangeLanguage. A field stays null until that handler has run
	/// at least once.
	/// </summary>
	public static string playfabSyncFail;
	public static string youWin;
	public static string winner;
	public static string roundNum;
	public static string playedCardsStart;
	public static string playedCardsEnd;
	public static string biddedStart;
	public static string biddedMedium;
	public static string noBidded;
	public static string clubs;
	public static string gold;
	public static string swords;
	public static string cups;
	public static string golden;
	public static string bidded;
	public static string normal;
	public static string coinsStart;
	public static string coinsEnd;
	public static string adUnavailable;
	public static string waitingForPlayer;

	public UIMessagePopup popup;

	/// <summary>
	/// Subscribes before calling ChangeLanguage, so any OnChangeLanguage that call raises reaches
	/// this handler and fills the static strings.
	/// </summary>
	void Start(){
		LanguageManager thisLanguageManager = LanguageManager.Instance;
		thisLanguageManager.OnChangeLanguage += OnChangeLanguage;
		thisLanguageManager.ChangeLanguage(GlobalState.Instance.CurrentLanguage);
	}

	void OnDestroy(){
		// The HasInstance check avoids touching the manager when it is already gone, for example
		// during scene teardown.
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	public void PlayfabSyncFailMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(playfabSyncFail, 2.0f, popup);
	}

	/// <summary>
	/// The winner piece carries a leading space, so "Ana" gives "Ana &lt;winner text&gt;".
	/// </summary>
	public void WinnerMessage(string winnerName){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(winnerName + winner, 2.0f, popup);
	}

	public void YouWinMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(youWin, 2.0f, popup);
	}

	/// <summary>
	/// Builds a two-line text. Example: round 3, 5 cards, Bid gives "&lt;roundNum&gt; 3 -
	/// &lt;bidded&gt;", a newline, then "&lt;playedCardsStart&gt; 5 &lt;playedCardsEnd&gt;". The
	/// padding comes from the spaces OnChangeLanguage adds around each piece.
	/// </summary>
	public void StartRoundMessage(int round, int cards, Round.ERoundType type){
		string roundType = string.Empty;
		switch(type){
			case Round.ERoundType.Normal:
			roundType = normal;
			break;
			case Round.ERoundType.Bid:
			roundType = bidded;
			break;
			case Round.ERoundType.GoldenHand:
			roundType = golden;
			break;
			default:
			roundType = "NON PROVIDED ROUNDTYPE";
			break;
		}
		string msg = roundNum + round.ToString() + " - " + roundType + "\n" + playedCardsStart + cards.ToString() + playedCardsEnd;
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(msg, 2.5f, popup);
	}

	public void BiddedMessage(string playerName, int bidNumber, ECardSuit suit){
		string message;
		// "NONE" is the sentinel for no bidder. In that case neither the name nor the bid number
		// appears, only the noBidded and biddedMedium text followed by the suit.
		if(playerName.Equals("NONE")){
			message = noBidded + biddedMedium;
		}
		else{
			message = playerName + biddedStart + bidNumber.ToString() + biddedMedium;
		}

		string suitName;
		switch(suit){
			case ECardSuit.clubs:
			suitName = clubs;
			break;
			case ECardSuit.cups:
			suitName = cups;
			break;
			case ECardSuit.swords:
			suitName = swords;
			break;
			case ECardSuit.gold:
			suitName = gold;
			break;
			default:
			suitName = "WRONG SUIT";
			break;
		}
		message += suitName;
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(message, 2.5f, popup);
	}

	public void ShowAdUnavailableErrorMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(adUnavailable, 2.5f, popup);
	}

	public void ShowCoinsMessage(int coins){
		string coinsMessage = coinsStart + coins.ToString() + coinsEnd;
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(coinsMessage, 2.5f, popup);
	}

	/// <summary>
	/// Uses a longer 15f duration than the other messages. RemoveWaitingForPlayerMessage removes it
	/// early by passing the same string.
	/// </summary>
	public void ShowWaitingForPlayerMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(waitingForPlayer, 15f, popup);
	}

	/// <summary>
	/// Removal passes the same waitingForPlayer string that was added. That string is a fixed
	/// literal rather than a localized value, so a language change in between does not alter it.
	/// </summary>
	public void RemoveWaitingForPlayerMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.RemoveMessage(waitingForPlayer, popup);
	}

	/// <summary>
	/// Spaces are added around the pieces that get joined with numbers or names, so the localized
	/// values themselves need no padding. waitingForPlayer is set to a fixed English literal rather
	/// than looked up.
	/// </summary>
	void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		coinsStart = thisLanguageManager.GetTextValue("ptg.UIGameMessages.coinsStart") + " ";
		coinsEnd = " " + thisLanguageManager.GetTextValue("ptg.UIGameMessages.coinsEnd");
		playfabSyncFail = thisLanguageManager.GetTextValue("ptg.UIGameMessages.playfabSyncFail");
		youWin = thisLanguageManager.GetTextValue("ptg.UIGameMessages.youWin");
		winner= " " + thisLanguageManager.GetTextValue("ptg.UIGameMessages.winner");
		roundNum = thisLanguageManager.GetTextValue("ptg.UIGameMessages.roundNum")+ " ";
		playedCardsStart = thisLanguageManager.GetTextValue("ptg.UIGameMessages.playedCardsStart") + " ";
		playedCardsEnd = " "+ thisLanguageManager.GetTextValue("ptg.UIGameMessages.playedCardsEnd");
		biddedStart = " "+thisLanguageManager.GetTextValue("ptg.UIGameMessages.biddedStart")+" ";
		biddedMedium = " "+thisLanguageManager.GetTextValue("ptg.UIGameMessages.biddedMedium")+" ";
		noBidded = thisLanguageManager.GetTextValue("ptg.UIGameMessages.noBidded")+" ";
		clubs = thisLanguageManager.GetTextValue("ptg.UIGameMessages.clubs");
		gold = thisLanguageManager.GetTextValue("ptg.UIGameMessages.gold");
		swords = thisLanguageManager.GetTextValue("ptg.UIGameMessages.swords");
		cups = thisLanguageManager.GetTextValue("ptg.UIGameMessages.cups");
		bidded = thisLanguageManager.GetTextValue("ptg.UIGameMessages.bidded");
		golden = thisLanguageManager.GetTextValue("ptg.UIGameMessages.golden");
		normal = thisLanguageManager.GetTextValue("ptg.UIGameMessages.normal");
		adUnavailable = thisLanguageManager.GetTextValue("ptg.UIFreeCoinsMessages.getAdUnavailableError");
		waitingForPlayer = "Waiting for player...";
	}
}
