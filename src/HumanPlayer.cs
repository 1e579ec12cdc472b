/*
 * Networked human player for a card game, with play split between the server and the owning
 * client. The server asks for a card, play or bid and forwards the request by ClientRpc. The
 * owning client's GameInterface collects the choice and sends it back by Command as plain ints.
 * The server rebuilds the object, stops the think timer, sets Idle and passes it to the base
 * notification. Server-side timers allow the think time plus a delay, then a 15 second wait, after
 * which the lobby manager is told the player stalled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using SmartLocalization;

public class HumanPlayer : APlayer {

	/// <summary>
	/// Grace seconds added to every think time, e.g. a card think time of 10 gives a timer of 15.
	/// </summary>
	const float timersDelay = 5f;
	
	UITimer thinkTimer;
	UITimer waitForPlayerTimer;


	/// <summary>
	/// Lazily clones the scene's tagged timer on first access and hooks OnThinkTimeEnds; if no
	/// template exists it returns null and retries on every later access.
	/// </summary>
	UITimer ThinkTimer {
		get {
			if(thinkTimer == null) {
				UITimer uiTimer = GetSceneUITimerComponent();
				if(uiTimer != null) {
					thinkTimer = GameObject.Instantiate(uiTimer);
					thinkTimer.onTimerFinishes += OnThinkTimeEnds;
				}
			}
			return thinkTimer;
		}
	}

	/// <summary>
	/// A second clone of the same template, so the wait timer runs and is reset independently of
	/// the think timer.
	/// </summary>
	UITimer WaitForPlayerTimer {
		get {
			if(waitForPlayerTimer == null) {
				UITimer uiTimer = GetSceneUITimerComponent();
				if(uiTimer != null) {
					waitForPlayerTimer = GameObject.Instantiate(uiTimer);
					waitForPlayerTimer.onTimerFinishes += OnWaitForPlayerTimeEnds;
				}
			}
			return waitForPlayerTimer;
		}
	}

	/// <summary>
	/// Returns null when no object carries the tag or it has no UITimer component.
	/// </summary>
	private UITimer GetSceneUITimerComponent() {
		UITimer uiTimer = null;
		GameObject timerObject = GameObject.FindGameObjectWithTag("ThinkTimer");
		if(timerObject != null) {
			uiTimer = timerObject.GetComponent<UITimer>();
		}
		return uiTimer;
	}


	void Start () {
		LocalPlayer = isLocalPlayer;
	}

	//gameplay
	public override void InitGamePlay() {
		base.InitGamePlay();
		// Called on the server but runs on every client; only the owning client's copy registers
		// the chat delegate.
		RpcInitChatDelegates();
	}

	[ClientRpc]
	private void RpcInitChatDelegates() {
		if(isLocalPlayer && GameInterface != null) {
			GameInterface.AddOnSendChatMessageDelegate(OnSendChatMessage);
		}
	}


	public override void GetCard (Turn turn) {
		base.GetCard(turn);
		// Fills suitableCards on this (server) copy from the full hand.
		turn.GetCardsSuitability(this.cards, out suitableCards, null);


		// The host's copy already holds the list, so the card UI opens at once; a remote owner
		// must first fetch the list from the server.
		if(isLocalPlayer) {
			AllSuitableCardsReceived();
		} else {
			RpcGetCard();
		}

	}

	[ClientRpc]
	public void RpcGetCard() {
		if(isLocalPlayer) {
			SuitableCards.Clear();
			// Asks the server copy, which holds the computed list, to stream it back.
			CmdGetSuitableCards();
		}
	}

	[Command]
	public void CmdGetSuitableCards() {
		SendSuitableCards();
	}
	
	
	
	public void SendSuitableCards () {
		
		// Each card goes as separate primitives with the total count, so the receiver knows when
		// the list is complete.
		foreach(Card card in suitableCards) {//can't send a list easily since only this method is dependant of suitable cards and would imply to be a cmd or rpc and delegate suitable card list to another class
			int suit = (int) card.Suit;
			int number = card.Number;
			int pointValue = card.PointValue;
			RpcReceiveSuitableCard(suit, number, pointValue, suitableCards.Count);
		}

		StartThinkCardTimer();
	}

	[ClientRpc]
	public void RpcReceiveSuitableCard(int suit, int number, int pointValue, int numSuitableCards) {
		if(isLocalPlayer) {

			// A list already full from an earlier request is cleared on the first new card; e.g.
			// with 3 stale cards and a total of 3, the first arrival resets it.
			if(suitableCards.Count >= numSuitableCards) {
				suitableCards.Clear();
			}

			Card card = new Card();
			card.Suit = (ECardSuit) suit;
			card.Number = number;
			card.PointValue = pointValue;
			suitableCards.Add(card);

			// The card UI opens only after the last expected card has arrived.
			if(suitableCards.Count >= numSuitableCards) {
				AllSuitableCardsReceived();
			}
		}
	}

	public void AllSuitableCardsReceived() {
		if(GameInterface != null) {
			// Removed again in OnCardReceived, so each request delivers one card.
			GameInterface.AddOnCardReceivedDelegate(OnCardReceived);
			GameInterface.GetCard(this);
		}
	}

	public override void OnCardReceived (Card card) {
		base.OnCardReceived (card);
		if(!isLocalPlayer) {
			return;
		}
		if(GameInterface != null) {
			GameInterface.RemoveOnCardReceivedDelegate(OnCardReceived);
		}

		// On the host, the card is removed from the shared hand in CmdNotifiyCardSelected;
		// removing it here too would drop it twice.
		if(!isServer) {
			cards.Remove(card);
		}

		int suit = (int) card.Suit;
		int number = card.Number;
		int pointValue = card.PointValue;
		CmdNotifiyCardSelected(suit, number, pointValue);
		
	}

	[Command]
	protected void CmdNotifiyCardSelected(int suit, int number, int pointValue) {//->hack for avoid trying to send cards and only pass their params to server and construct a card and add the card to players one
		Card card = new Card();
		card.Suit = (ECardSuit) suit;
		card.Number = number;
		card.PointValue = pointValue;

		// The server accepts only a card that is both in the hand and suitable, compared with
		// Card's equality; on rejection the think timer keeps running.
		if(cards == null || suitableCards == null || !cards.Contains(card) || !suitableCards.Contains(card)) {
			return;
		}

		// The timer is stopped and the state set to Idle before the selection is passed on.
		StopThinkCardTimer();
		PlayerState = EPlayerState.Idle;
		cards.Remove(card);

		//only real player can send to server cause sync lists are only shared at beggining
		NotifiyCardSelected(card);	
	}

	
	public override void GetNextPlay (Round round) {
		
		base.GetNextPlay(round);
		StartThinkPlayTimer();

		// Only the restriction flag and amount reach the client, not the Round itself.
		RpcGetNextPlay(round.IsBidRestricted, round.BidRestriction);
	}

	[ClientRpc]
	public void RpcGetNextPlay(bool isBetRestricted, int restrictedAmount) {
		if(isLocalPlayer && GameInterface != null) {
			GameInterface.AddOnPlayReceivedDelegate(OnPlayReceived);
			GameInterface.GetPlay(this, isBetRestricted, restrictedAmount);
		}
	}


	public override void OnPlayReceived (Play play) {
		base.OnPlayReceived (play);
		if(GameInterface != null) {
			GameInterface.RemoveOnPlayReceivedDelegate(OnPlayReceived);
		}
		
		this.play = play;

		CmdNotifiyPlaySelected(play.Bet);
	}
	[Command]
	protected void CmdNotifiyPlaySelected(int playedBet) {
		StopThinkPlayTimer();
		PlayerState = EPlayerState.Idle;
		// Only the bet crosses the network; the server rebuilds the Play from it alone.
		Play play = new Play(playedBet);

		//only real player can send to server cause sync lists are only shared at beggining
		NotifiyPlaySelected(play);	
	}
	
	
	

	public override void GetBidPlay (BiddedRound biddedRound) {
		
		base.GetBidPlay(biddedRound);
		StartThinkBidTimer();

		// A null round is sent as BID_NONE.
		int maxBid = biddedRound != null ? biddedRound.MaxBid : BiddedPlay.BID_NONE;
		
		RpcGetBidPlay(maxBid);
	}

	[ClientRpc]
	public void RpcGetBidPlay(int maxBid) {
		if(isLocalPlayer && GameInterface != null) {
			GameInterface.AddOnBidReceivedDelegate(OnBidPlayReceived);
			GameInterface.GetBid(this, maxBid);
		}
	}

	public override void OnBidPlayReceived (BiddedPlay bid) {
		base.OnBidPlayReceived (bid);
		if(GameInterface != null) {
			GameInterface.RemoveOnBidReceivedDelegate(OnBidPlayReceived);
		}
		
		this.play = bid;

		// The suit travels as an int and is cast back to ECardSuit on the server.
		CmdNotifiyBidSelected(bid.Bet, (int) bid.Suit);
	}
	[Command]
	protected void CmdNotifiyBidSelected(int bidAmount, int suit) {
		StopThinkBidTimer();
		PlayerState = EPlayerState.Idle;
		BiddedPlay bid = new BiddedPlay();
		bid.Bet = bidAmount;
		bid.Suit = (ECardSuit) suit;

		//only real player can send to server cause sync lists are only shared at beggining
		NotifiyBidSelected(bid);	
	}

	
	public override void AllCardsDealt() {
		if(GameInterface != null) {
			GameInterface.CardsDealt(Cards);
		}
	}


	
	public override void NotifyReadyToLeaveGame() {
		base.NotifyReadyToLeaveGame();
		
		// Only the owning client ends its lobby state and then reports to the server.
		if(isLocalPlayer) {
			PochaLobbyManager pochaLobbyMgr = NetworkManager.singleton as PochaLobbyManager;
			if(pochaLobbyMgr != null) {
				pochaLobbyMgr.OnGameEnded();
			}
			CmdNotifyReadyToLeaveGame();
		}
	}

	[Command]
	public void CmdNotifyReadyToLeaveGame() {
		PochaLobbyManager pochaLobbyMgr = NetworkManager.singleton as PochaLobbyManager;
		if(pochaLobbyMgr != null) {
			pochaLobbyMgr.OnPlayerReadyToLeaveGame(this);
		}
	}



	//Chat
	public void OnSendChatMessage (string playerName, string message) {
		if(isLocalPlayer) {
			CmdSendChatMessage(playerName, message);
		}
	}

	[Command]
	public void CmdSendChatMessage (string playerName, string message) {
		// The server relays to every client, the sender included, so the sender's own message also
		// arrives this way.
		RpcReceiveChatMessage(playerName, message);
	}


	[ClientRpc]
	public void RpcReceiveChatMessage (string playerName, string message) {
		if(GameInterface != null) {
			GameInterface.ReceiveChatMessage(playerName, message);
		}
	}
	

	
	//think timer
	public void StartThinkCardTimer() {
		StartThinkTimer( THINK_CARD_TIME + timersDelay );
	}

	public void StopThinkCardTimer() {
		StopThinkTimer();
	}
	
	public void StartThinkPlayTimer() {
		StartThinkTimer( THINK_PLAY_TIME + timersDelay );
	}

	public void StopThinkPlayTimer() {
		StopThinkTimer();
	}
	
	public void StartThinkBidTimer() {
		StartThinkTimer( THINK_BID_TIME + timersDelay );
		
	}
	
	public void StopThinkBidTimer() {
		StopThinkTimer();
	}

	private void StartThinkTimer(float seconds) {
		UITimer uiTimer = ThinkTimer;
		if(uiTimer != null) {
			// Reset comes before setting finalTime and Play, so each start counts from zero.
			uiTimer.Reset();
			uiTimer.finalTime = seconds;
			uiTimer.Play();
		}
	}


	private void StopThinkTimer() {
		// Reads the field, not the property, so stopping never creates a timer.
		UITimer uiTimer = thinkTimer;
		
		if(uiTimer != null) {
			uiTimer.Reset();
		}
		
		// Stopping the think timer also cancels any running wait timer.
		StopWaitForPlayerTimer();
	}


	public void OnThinkTimeEnds() {
		StopThinkTimer();
		WaitForPlayer();

	}


	private void WaitForPlayer() {
		if(GameInterface != null) {
			GameInterface.WaitingForPlayerStarted(this);
		}
		TFUtils.TFLog("Waiting for player: " + Nickname);
		StartWaitForPlayerTimer();
	}


	private void StartWaitForPlayerTimer() {
		UITimer uiTimer = WaitForPlayerTimer;
		
		if(uiTimer != null) {
			uiTimer.Reset();
			// After the think time the player gets 15 more seconds, e.g. 10 + 5 + 15 = 30 in total
			// for a card.
			uiTimer.finalTime = 15f;
			uiTimer.Play();
		}
	}


	private void StopWaitForPlayerTimer() {

		UITimer uiTimer = waitForPlayerTimer;
		
		if(uiTimer != null) {

			// WaitingForPlayerEnded is sent only if a wait was actually running.
			if(uiTimer.IsPlaying() && GameInterface != null) {
				GameInterface.WaitingForPlayerEnded(this);
			}

			uiTimer.Reset();
		}
	}

	public void OnWaitForPlayerTimeEnds() {
		StopWaitForPlayerTimer();

		if(GameInterface != null) {
			GameInterface.WaitingForPlayerEnded(this);
		}

		// Once the wait runs out, the lobby manager handles the stalled player.
		PochaLobbyManager pochaLobbyMgr = NetworkManager.singleton as PochaLobbyManager;
		if(pochaLobbyMgr != null) {
			pochaLobbyMgr.OnPlayerStall(this);
		}
	}

	
	
	void OnDestroy() {
		// Only the server copy cleans up the timer clones it created and the related waiting
		// state.
		if(isServer) {
			StopThinkTimer();
			StopWaitForPlayerTimer();
			if(thinkTimer != null) {
				Destroy(thinkTimer.gameObject);
			}
			if(waitForPlayerTimer != null) {
				Destroy(waitForPlayerTimer.gameObject);
			}
		}
		// Every copy drops its chat delegate so the interface keeps no reference to a destroyed
		// player.
		if(GameInterface != null) {
			GameInterface.RemoveOnSendChatMessageDelegate(OnSendChatMessage);
		}
	}
	
	
}
