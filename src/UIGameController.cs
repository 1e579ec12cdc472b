/*
 * Drives the card-game table screen: it subscribes to events raised by the game interface, turns
 * each one into changes to player avatars, popups, the hand, the trump card and on-screen
 * messages, and sends the local player's choices back through the same interface. Players are
 * bound to screen slots once all have logged in, with the local player in spawn slot 0 and first
 * in the bet list. Later events find their on-screen player through GetUIPlayer. Countdown timers
 * on the local player can auto-submit a bet, a pass or a random card when they run out. Fields
 * such as numCardsPerPlayer, set when cards are dealt, and wonWith0, set after each trick, carry
 * state from one handler to the next, so what a handler reads depends on which events came before
 * it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;
using SmartLocalization;
using UnityEngine.UI;

public class UIGameController : MonoBehaviour {

	/// <summary>
	/// Colors of chat (depends of num of players)
	/// </summary>
	/// 
	[Header("Colors for chat")]
	public Color[] chatColors = new Color[7];

	#region HorseAppData
	/// <summary>
	/// Source of the game events handled below and target of the local player's plays, bids, cards
	/// and chat; when null, SetupDelegates subscribes nothing.
	/// </summary>
	public AGameInterfaceImpl gameInterface;
	public UIChatController chat;
	public Image background;
	public UIGamePopup popupGame;
	public UIRoundPopup popupRound;
	public UIConfigPopup popupConfig;
	public UIAuctionPopup popupAuction;
	public UIGameMessages messages;
	#endregion
	
	#region trick taking card game data
	/// <summary>
	/// On-screen opponents in the order OnAllPlayersLoggedIn created them, which follows the
	/// rotated seating starting after the local player; that index also picks the chat color.
	/// </summary>
	private List<UIExternalPlayer> otherPlayers;
	public UIInternalPlayer localPlayer;
	public GameObject externalPlayerPrefab;
	
	/// <summary>
	/// All seats placed in the scene; SelectSpawnPoints copies a subset into currentSpawnPoints and
	/// reads indices up to 6 for five or six players.
	/// </summary>
	public GameObject[] sceneSpawnPoints;
	GameObject[] currentSpawnPoints;
	/// <summary>
	/// Next seat in currentSpawnPoints for an external player; it starts at 1 because seat 0
	/// belongs to the local player.
	/// </summary>
	int currentSpawnPointIndex;
	
	//control variables
	public UIGameInfo gameInfo;
	public UICard currentTrump;
	public CardsResources cardResources;
	public UIHandAnimations cards;
	private List<APlayer> loggedInPlayers;
	public GameObject dealAnimationCards;
	public Transform otherPlayersContainer;
	public GameObject handControlButton;
	/// <summary>
	/// Type of the running round, set in OnRoundStarted; in a Bid round the trump card stays hidden
	/// until OnBidEnded.
	/// </summary>
	private Round.ERoundType currentRoundType;
	/// <summary>
	/// Hand size from the last OnCardsDealt; OnRoundStarted compares it with an even share of the
	/// deck to detect a round in which every card is dealt.
	/// </summary>
	private int numCardsPerPlayer;
	/// <summary>
	/// Position of the current round within a run of consecutive rounds of the same type, starting
	/// at 1.
	/// </summary>
	private int specialRoundCounter;
	private Round.ERoundType lastRoundType;
	private AnimationsLauncher animLauncher;
	/// <summary>
	/// True when, after the latest trick, the local player bid zero and has won zero; cleared at
	/// round start and read by OnRoundEnded.
	/// </summary>
	private bool wonWith0;
	#endregion
	
	#region external resource
	private PlayfabEconomy playfabEconomy;
	#endregion
	
	void Awake()
	{
		// Awake runs before OnEnable, so these lists and the seat counter exist before any event
		// handler can use them.
		otherPlayers = new List<UIExternalPlayer>();
		currentSpawnPointIndex = 1;
		loggedInPlayers = new List<APlayer>();
		
		playfabEconomy = new PlayfabEconomy(true);
		cardResources.SetDeck(GlobalState.Instance.CurrentDeck);
	}
	
	void OnEnable()
	{
		// Removing before adding keeps a disable-enable cycle from subscribing each handler twice.
		RemoveDelegates();
		SetupDelegates();
	}

	void OnDisable()
	{
		// Also resets the local timer and detaches every auto-submit callback, so no leftover
		// timer fires into this controller.
		RemoveDelegates();
	}
	
	private void SetupDelegates()
	{
		if (gameInterface != null) {
			gameInterface.AddOnGameStartedDelegate(this.OnGameStarted);
			gameInterface.AddOnGameEndedDelegate(this.OnGameEnded);
			gameInterface.AddOnRoundStartedDelegate(this.OnRoundStarted);
			gameInterface.AddOnRoundEndedDelegate(this.OnRoundEnded);
			gameInterface.AddOnTurnStartedDelegate(this.OnTurnStarted);
			gameInterface.AddOnTurnEndedDelegate(this.OnTurnEnded);
			gameInterface.AddOnPlayerThinkingPlayDelegate(this.OnPlayerThinkingPlay);
			gameInterface.AddOnPlayerThinkingCardDelegate(this.OnPlayerThinkingCard);
			gameInterface.AddOnPlayerThinkingBidDelegate(this.OnPlayerThinkingBid);
			gameInterface.AddOnCardsDealtDelegate(this.OnCardsDealt);
			gameInterface.AddOnCardPlayedDelegate(this.OnCardPlayed);
			gameInterface.AddOnPlayPlayedDelegate(this.OnPlayPlayed);
			gameInterface.AddOnBidPlayedDelegate(this.OnBidPlayed);
			gameInterface.AddOnBidEndedDelegate(this.OnBidEnded);
			gameInterface.AddOnPlayerLoggedInDelegate(this.OnPlayerLoggedIn);
			gameInterface.AddOnScoreUpdatedDelegate(this.OnScoreUpdate);
			gameInterface.AddOnPlayerAttributeUpdatedDelegate(this.OnPlayerAttributeUpdated);
			gameInterface.AddOnWaitingForPlayerStartedDelegate(this.OnWaitForPlayerStarted);
			gameInterface.AddOnWaitingForPlayerEndedDelegate(this.OnWaitForPlayerEnded);
			gameInterface.AddOnChatMessageReceivedDelegate(this.OnChatMessageReceived);
		}
		if (chat != null) {
			chat.AddOnSubmitDelegate(this.OnLocalUserSendChatMessage);
		}
	}
	
	private void RemoveDelegates()
	{
		if (gameInterface != null) {
			gameInterface.RemoveOnGameStartedDelegate(this.OnGameStarted);
			gameInterface.RemoveOnGameEndedDelegate(this.OnGameEnded);
			gameInterface.RemoveOnRoundStartedDelegate(this.OnRoundStarted);
			gameInterface.RemoveOnRoundEndedDelegate(this.OnRoundEnded);
			gameInterface.RemoveOnTurnStartedDelegate(this.OnTurnStarted);
			gameInterface.RemoveOnTurnEndedDelegate(this.OnTurnEnded);
			gameInterface.RemoveOnPlayerThinkingPlayDelegate(this.OnPlayerThinkingPlay);
			gameInterface.RemoveOnPlayerThinkingCardDelegate(this.OnPlayerThinkingCard);
			gameInterface.RemoveOnPlayerThinkingBidDelegate(this.OnPlayerThinkingBid);
			gameInterface.RemoveOnCardsDealtDelegate(this.OnCardsDealt);
			gameInterface.RemoveOnCardPlayedDelegate(this.OnCardPlayed);
			gameInterface.RemoveOnPlayPlayedDelegate(this.OnPlayPlayed);
			gameInterface.RemoveOnBidPlayedDelegate(this.OnBidPlayed);
			gameInterface.RemoveOnBidEndedDelegate(this.OnBidEnded);
			gameInterface.RemoveOnPlayerLoggedInDelegate(this.OnPlayerLoggedIn);
			gameInterface.RemoveOnScoreUpdatedDelegate(this.OnScoreUpdate);
			gameInterface.RemoveOnPlayerAttributeUpdatedDelegate(this.OnPlayerAttributeUpdated);
			gameInterface.RemoveOnWaitingForPlayerStartedDelegate(this.OnWaitForPlayerStarted);
			gameInterface.RemoveOnWaitingForPlayerEndedDelegate(this.OnWaitForPlayerEnded);
			gameInterface.RemoveOnChatMessageReceivedDelegate(this.OnChatMessageReceived);
		}
		if (chat != null) {
			chat.RemoveOnSubmitDelegate(this.OnLocalUserSendChatMessage);
		}

		if (localPlayer != null && localPlayer.timer != null) {
			localPlayer.timer.Reset();
			// All three auto-submit callbacks are detached, whichever one the last thinking event
			// attached.
			localPlayer.timer.onTimerFinishes -= this.ClickBet;
			localPlayer.timer.onTimerFinishes -= this.ClickRandomBid;
			localPlayer.timer.onTimerFinishes -= this.ClickRandomCard;
		}
	}

	// Use this for initialization
	void Start()
	{
		animLauncher = GetComponent<AnimationsLauncher>();

		if (GlobalState.Instance.LobbyType == GlobalState.LobbyTypes.OFFLINE) {
			chat.gameObject.SetActive(false);
		}
		loadBackGround();

		// The info panel, trump card and dealing deck stay hidden until, respectively, the game
		// starts, a non-bid round starts or a bid ends, and cards are dealt.
		gameInfo.gameObject.SetActive(false);
		currentTrump.gameObject.SetActive(false);
		dealAnimationCards.SetActive(false);
		
		// Public online games charge the entry fee once when the screen starts: premium accounts
		// through playfabEconomy, other accounts by lowering the local inventory balance; the user
		// is saved in both cases.
		if (GlobalState.Instance.IsOnlinePublicGame())
		{
			LoggedUser loggedUser = GlobalState.Instance.LoggedUser;
			int paidAmount = GlobalState.Instance.PaidAmount;
			if (loggedUser.IsPremiumAccount()) {
				playfabEconomy.SubtractUserVirtualCurrency(paidAmount);
			} else {
				loggedUser.Inventory.VirtualCurrencyBalance -= paidAmount;
			}
			PersistenceManager.SaveLoggedUser(loggedUser);
		}

		popupRound.Close();

        AudioManager.Instance.playMusic(AudioManager.Music.GAMEPLAY);
    }
	
	//***** Calls from Game Logic (Horse App Data)
	public void GetBid(APlayer player, int maxBid)
	{
        TFUtils.TFLog("UIGameController: Get Bid");

        popupAuction.Open();
        // The smallest allowed bid is one above the current highest, and the largest is the number
        // of cards held; e.g. maxBid 2 with 5 cards allows 3 to 5.
        popupAuction.MinBet = maxBid + 1;
		popupAuction.MaxBet = player.Cards.Count;

		//ocultar botones de control de mano
		handControlButton.SetActive(false);
		cards.expand(false);
	}
	
	//***** Calls from Game Logic (Horse App Data)
	public void GetCard(List<Card> suitableCards)
	{
        TFUtils.TFLog("UIGameController: Get Card");

        //desplegar mano para seleccionar carta y botones de control		
		cards.expand(true);
		handControlButton.SetActive(false);

		// Only suitableCards are handed to the local player as playable.
		localPlayer.UpdateAvailableCards(suitableCards);
	}
	
	//***** Calls from Game Logic (Horse App Data)
	public void GetPlay(APlayer player, bool isRestrictedBet = false, int restrictedBetQuantity = 0)
	{
        TFUtils.TFLog("UIGameController: Get Play");

        // Without a dealt hand there is no bid range to offer, so the popup is not opened.
        if (player.Cards == null) {
			TFUtils.TFLog("Cards is null");
			return;
		}

		// Bids are offered up to the hand size; a restricted bet then flags restrictedBetQuantity
		// with false on top of that range.
		popupRound.SetAvailableBids(player.Cards.Count);
		if (isRestrictedBet) {
			popupRound.SetAvailableBid(restrictedBetQuantity, false);
		}
		popupRound.Open();
	
		//ocultar botones de control de mano
		handControlButton.SetActive(false);
		cards.expand(false);
	}
	
	public void OnGameStarted(int numPlayers)
	{
        TFUtils.TFLog("UIGameController: On Game Started");
        
		gameInfo.gameObject.SetActive(true);
		
		GlobalState.Instance.GameplayInitialTime = DateTime.Now;
		// OnAllPlayersLoggedIn reads currentSpawnPoints, so the seats have to be chosen here
		// first.
		SelectSpawnPoints(numPlayers);
		localPlayer.gameObject.SetActive(true);//make player avatar visible
		gameInfo.ResetRoundInfo ();

		int first, second, third;
		// Prizes for the top three places come from the paid amount and the player count and are
		// shown on the info panel.
		Rewards.CalculateReward(GlobalState.Instance.PaidAmount, numPlayers, out first, out second, out third);
		gameInfo.SetPrizes(first, second, third);
		// The first round compares its type with Normal, so a Normal opening round keeps the
		// counter at 1 instead of resetting it.
		lastRoundType = Round.ERoundType.Normal;
		specialRoundCounter = 1;
	}

	public void OnPlayerLoggedIn(GameObject inPlayerObject, int numPlayers)
	{
		// A null player object is not recorded, but the count check below still runs.
		if (inPlayerObject != null) {
			APlayer pm = inPlayerObject.GetComponent<APlayer>();
			loggedInPlayers.Add(pm);		
		}
		
		// Seating starts once as many players as numPlayers have been recorded.
		if (loggedInPlayers.Count >= numPlayers) {
            OnAllPlayersLoggedIn();
		}
	}

    private void OnAllPlayersLoggedIn()
    {
        TFUtils.TFLog("[1] Entering OnAllPlayersLoggedIn");
        // Rotates the logged-in list so it starts at the local player and wraps around; e.g. four
        // players with the local one at index 2 give the order 2, 3, 0, 1, and the loop stops when
        // index 2 comes round again.
        int localPlayerIndex = loggedInPlayers.FindIndex(p => p.isLocalPlayer);
        TFUtils.TFLog("[1.1] Found localPlayerIndex");
        var orderedPlayers = new List<APlayer>(loggedInPlayers.Count);
        for (int i = localPlayerIndex; ; i = (i + 1) % loggedInPlayers.Count)
        {
            TFUtils.TFLog("[1.2] Iteration " + i);
            APlayer player = loggedInPlayers[i];
            if (orderedPlayers.Contains(player))
            {
                break;
            }
            orderedPlayers.Add(player);
        }
        TFUtils.TFLog("[2] Created ordered players list");
        foreach (APlayer player in orderedPlayers)
        {
            if (player != null)
            {
                if (player.isLocalPlayer)
                {
                    TFUtils.TFLog("[3] Setting up local player");
                    player.Avatar = GlobalState.Instance.GetLoggedUserAvatar();

                    // The local player takes seat 0, the seat SelectSpawnPoints fills from scene
                    // point 0.
                    if (currentSpawnPoints.Length > 0)
                    {
                        UISpawnPoint spawnPoint = currentSpawnPoints[0].GetComponent<UISpawnPoint>();
                        if (spawnPoint != null)
                        {
                            localPlayer.InitPlayer(player, spawnPoint);
                        }
                    }
                    TFUtils.TFLog("[4] Local player set up");
                }
                else
                {
                    // External players take seats 1, 2, and so on in rotated order; a player left
                    // without a seat gets no avatar.
                    if (currentSpawnPoints.Length > currentSpawnPointIndex)
                    {
                        TFUtils.TFLog("[5] Setting up external players");
                        TFUtils.TFLog("\t[5.1] currentSpawnPoints.Length: " + currentSpawnPoints.Length);
                        TFUtils.TFLog("\t[5.2] currentSpawnPointIndex: " + currentSpawnPointIndex);
                        UISpawnPoint spawnPoint = currentSpawnPoints[currentSpawnPointIndex++].GetComponent<UISpawnPoint>();
                        TFUtils.TFLog("\t[5.3] Got spawnpoint");
                        if (spawnPoint != null)
                        {
                            Vector3 spawnPosition = spawnPoint.AvatarPosition;

                            GameObject externalPlayerObject = Instantiate(externalPlayerPrefab, spawnPosition, Quaternion.identity) as GameObject;
                            if (externalPlayerObject != null)
                            {
                                // The prefab's scale is saved before reparenting and put back
                                // afterwards, and the local position is set again from the seat,
                                // so the avatar lands on its seat relative to the container.
                                Vector3 localScale = externalPlayerObject.transform.localScale;

                                if (otherPlayersContainer != null)
                                {
                                    externalPlayerObject.transform.SetParent(otherPlayersContainer);
                                    externalPlayerObject.transform.localPosition = spawnPoint.AvatarPosition;
                                }
                                externalPlayerObject.transform.localScale = localScale;

                                // External avatars are loaded by name from resources, while the
                                // local one comes from the logged-in user.
                                Texture2D avatarTexture = ResourceLoader.GetAvatar(player.AvatarName);
                                player.Avatar = ImageHelper.ConvertTexture2DToSprite(avatarTexture);

                                UIExternalPlayer externalPlayer = externalPlayerObject.GetComponent<UIExternalPlayer>();
                                if (externalPlayer != null)
                                {
                                    externalPlayer.InitPlayer(player, spawnPoint);
                                    otherPlayers.Add(externalPlayer);
                                }
                            }
                        }
                    }
                }

                TFUtils.TFLog("[6] Setting up external players");
                // Bet rows are indexed in rotated order, so row 0 is the local player; GetUIPlayer
                // also binds any external slot that has no player yet.
                popupRound.playersBets[orderedPlayers.IndexOf(player)].Player = GetUIPlayer(player);
                TFUtils.TFLog("[7] Setting up external players");
            }
        }
        TFUtils.TFLog("[8] Exiting OnAllPlayersLoggedIn");
    }

	List<APlayer> playerRanking;
	public void OnGameEnded()
	{
		TFUtils.TFLog("UIGameController: On Game Ended");

		// The ranking reads every object tagged Player in the scene, not the seated lists.
		playerRanking = new List<APlayer>();
		GameObject[] objList = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject obj in objList) {
			if (obj != null) {
				APlayer player = obj.GetComponent<APlayer>();
				TFUtils.TFLog (player.Score.ToString());
				playerRanking.Add (player);
				
			}
		}

		// Highest score first; OrderByDescending is stable, so tied players keep the order in
		// which the scene search found them.
		playerRanking = playerRanking.OrderByDescending(p => p.Score).ToList();
		// The ranking is stored globally as PlayerStats built from each player, in ranked order.
		GlobalState.Instance.LastGamePlayerRanking = new List<PlayerStats>();
		foreach (APlayer player in playerRanking) {
			var stats = new PlayerStats(player);
			GlobalState.Instance.LastGamePlayerRanking.Add(stats);
		}

		if (localPlayer != null && localPlayer.Player != null) {
			localPlayer.Player.NotifyReadyToLeaveGame();
		}
	}
	
	public void OnRoundStarted(int triumphSuit, int triumphNumber, int triumphPoints, int roundType, int startingPlayerID)
	{
		// Only the suit comes from triumphSuit here; the number and points are filled in below.
		Card currentTriumphCard = new Card();
		currentTriumphCard.Suit = (ECardSuit)triumphSuit;

		//check if we should display the double punctuation pop-up
		if (gameInfo != null) {
			// A gold trump shows the double-punctuation notice; OnRoundEnded hides it again.
			gameInfo.ShowDoublePunctuation (currentTriumphCard.Suit == ECardSuit.gold);
		}

		int numPlayers = otherPlayers.Count + 1; //all the other players plus the local one
		// Compares the last dealt hand size with an even share of the deck for this table; e.g. if
		// Deck.GetNumCards returned 40 for 4 players, a 10-card hand counts as a full-deal round
		// and the trump card shows no number.
		int cardsPerDeck = Deck.GetNumCards(numPlayers);
		int cardsPerPlayer = cardsPerDeck / numPlayers;
		
		if (numCardsPerPlayer == cardsPerPlayer) {
			currentTriumphCard.Number = 0; //it is a speacial round, so we don't show any number in the card in the center of the table
		} else {
			currentTriumphCard.Number = triumphNumber;
		}		
		currentTriumphCard.PointValue = triumphPoints;
		currentRoundType = (Round.ERoundType)roundType;

		// Bid rounds have no trump yet, so the auction display is reset to no leader, and the
		// trump card appears in OnBidEnded.
		if (currentRoundType != Round.ERoundType.Bid) {
			currentTrump.gameObject.SetActive(true);
		} else {
			popupAuction.PlayerName = "NONE";
			popupAuction.PlayerBid = BiddedPlay.BID_NONE;
			popupAuction.MinBet = BiddedPlay.BID_NONE;
		}
        
        TFUtils.TFLog("UIGameController: On Round Started with triumph " + currentTriumphCard.Suit);

		gameInfo.UpdateHand();
		gameInfo.SetCurrentSuitCard(currentTriumphCard);
		popupRound.SetCurrentSuit(currentTriumphCard.Suit, currentTriumphCard.Number);

		ShowStartingPlayer(startingPlayerID);
		// numCardsPerPlayer here is whatever the last OnCardsDealt set.
		messages.StartRoundMessage(gameInfo.RoundNumber, numCardsPerPlayer, currentRoundType);

		// The counter restarts at 1 whenever the type differs from the previous round; e.g.
		// Normal, Normal, Bid rounds show 1, 2, then 1.
		if (roundType != (int)lastRoundType) {
			specialRoundCounter = 1;
			lastRoundType = (Round.ERoundType)roundType;
		}
		// The displayed maximum is 1 in a quick match and the player count otherwise.
		int maxRounds = GlobalState.Instance.IsQuickMatch ? 1 : otherPlayers.Count + 1;
		gameInfo.UpdateRoundInfo (numCardsPerPlayer, (Round.ERoundType)roundType, specialRoundCounter, maxRounds);
		specialRoundCounter++;

		// Bet rows and the zero-bid flag start clean for every round.
		foreach (UIPlayerBet playerBet in popupRound.playersBets)
		{
			playerBet.resetBet();
		}
		wonWith0 = false;
	}

	/// <summary>
	/// Called directly when there is no dealing component; either way the hand rises and the game
	/// interface is told dealing is over.
	/// </summary>
	public void HandCardsRise(){
		dealAnimationCards.SetActive (false);

		cards.rise ();
		OnDealAnimationEnd ();
	}

	void OnDealAnimationEnd () {
        gameInterface.DealAnimationEnd();
    }
	
	public void OnRoundEnded()
	{
        TFUtils.TFLog("UIGameController: On Round Ended");

		// The achievement needs a hand of at least five cards and, after the round's last trick, a
		// zero bid with zero won.
		if (numCardsPerPlayer >= 5 && wonWith0) {
			GlobalState.Instance.LoggedUser.WinAchievement(AchievementTypes.LastWillBeFirst);	
		}
		
		// A card with no suit clears the suit shown during the round.
		gameInfo.SetCurrentSuitCard(new Card (ECardSuit.none));
		
		cards.hide();
		
		localPlayer.ResetSelectedCards ();
		gameInfo.ResetRoundInfo ();
		
		if (currentTrump != null) {
			currentTrump.gameObject.SetActive(false);
		}

		//if the double puntuation pop-up is active, hide it!
		if (gameInfo != null) {
			gameInfo.ShowDoublePunctuation (false);
		}
	}

	/// <summary>
	/// Finds the screen slot for a game player: the local player maps to localPlayer, and an
	/// external one is looked up with Equal or, if not found, bound to the first slot with no
	/// player yet; returns null when no slot matches or is free.
	/// </summary>
	UIPlayer GetUIPlayer(APlayer player)
	{
		UIPlayer uiPlayer = null;
		if (player.isLocalPlayer) {
			uiPlayer = localPlayer;
		} else {
			uiPlayer = otherPlayers.Find(p => p.Equal(player));
			if (uiPlayer == null) {
				uiPlayer = otherPlayers.Find(p => p.Player == null);
				if (uiPlayer != null) {
					uiPlayer.Player = player;
				}
			}
		}
		return uiPlayer;
	}
	
	public void OnScoreUpdate(APlayer player)
	{
		// A score update refreshes the avatar and clears its results, while an attribute update
		// below only refreshes the avatar.
		UIPlayer uiPlayer = GetUIPlayer(player);
		if (uiPlayer != null) {
			uiPlayer.UpdateAvatar(player);
			uiPlayer.ResetResults();
		}
	}

	public void OnPlayerAttributeUpdated(APlayer player)
	{
		UIPlayer uiPlayer = GetUIPlayer(player);
		if (uiPlayer != null) {
			uiPlayer.UpdateAvatar(player);
		}
	}
	
	public void OnWaitForPlayerStarted(APlayer player)
	{	
		// The player may be null here; only the log line depends on it.
		if (player != null) {
			TFUtils.TFLog("(Client side)  - Waiting for player " + player);
		}
		
		if (messages != null) {
		    messages.ShowWaitingForPlayerMessage();
		}
	}
	
	public void OnWaitForPlayerEnded(APlayer player)
	{
		if (player != null) {
			TFUtils.TFLog ("(Client side)  - Stopped waiting for player " + player.Nickname);
		}
		
		if (messages != null) {
		    messages.RemoveWaitingForPlayerMessage();
		}
	}
	
	
	public void OnTurnStarted(int startingPlayerID)
	{
        TFUtils.TFLog("UIGameController: On Turn Started");

		ShowStartingPlayer(startingPlayerID);
		// Played-card animations go back to their hidden positions at each seat for the new trick.
		InitPlayersCardsPositions();
	}
	
	public void OnTurnEnded(APlayer winnerPlayer)
	{
        TFUtils.TFLog("UIGameController: On Turn Ended with winner " + winnerPlayer.Nickname + " (" + winnerPlayer.CustomId + ")");

		UIPlayer winner = GetUIPlayer(winnerPlayer);
		if (winner != null) {
			// The winner's won count and the card-collecting animation are updated before the
			// message is chosen.
			winner.avatar.UpdateWonBids();
			WinAnimation(winner);
		}
		
		if (winnerPlayer == localPlayer.Player) {
			// A trick won by the local player with a card numbered 1 starts the suit animation
			// after 0.1 s instead of the plain win message; Invoke finds AnimLaunch by name, so
			// renaming that method breaks it.
			if (localPlayer.currentCard.Card.Number == 1) {
				Invoke("AnimLaunch", 0.1f);
			} else {
				messages.YouWinMessage ();
			}
		} else if (winnerPlayer != localPlayer.Player) {
			messages.WinnerMessage(winnerPlayer.Nickname);
		}

		// Recomputed after every trick, so at round end it holds the final state: true only for a
		// zero bid with zero won.
		wonWith0 = localPlayer.avatar.Bid == 0 && localPlayer.avatar.Won == localPlayer.avatar.Bid;
	}

	void AnimLaunch () {
		if (animLauncher != null) {
			// Plays the animation for the suit of the local player's current card.
			animLauncher.LaunchAnimation(localPlayer.currentCard.Card.Suit);
		}
	}
    		
	/// <summary>
	/// Clears the local hand's selection state and every seat's shown card before the next trick.
	/// </summary>
	public void PrepareNextTurn()
	{
		localPlayer.PrepareCardsForNewTurn ();
		localPlayer.InitCurrentCard();
		
		if (otherPlayers != null) {
			foreach (UIExternalPlayer otherPlayer in otherPlayers) {
				otherPlayer.InitCard();
			}
		}
	}
	
	
	
	public void OnPlayerThinkingPlay(APlayer player)
	{
        TFUtils.TFLog("UIGameController: On Player " + player.Nickname + " (" + player.CustomId + ") Thinking Play");
		UIPlayer uiPlayer = GetUIPlayer(player);
		if (uiPlayer != null) {
			// Each thinking event starts that player's timer; only the local player's timer gets
			// an expiry callback, here one that submits the bet the round popup currently holds.
			uiPlayer.StartTimer();
			uiPlayer.timer.finalTime = APlayer.THINK_PLAY_TIME;
			if (uiPlayer == localPlayer) {
				uiPlayer.timer.onTimerFinishes += this.ClickBet;
			}
		}
	}

	/// <summary>
	/// Submits whatever bet the round popup holds, through OnRoundSetUp.
	/// </summary>
	public void ClickBet () {
		OnRoundSetUp ();
	}

	public void OnPlayerThinkingCard(APlayer player)
	{
        TFUtils.TFLog("UIGameController: On Player " + player.Nickname + " (" + player.CustomId + ") Thinking Card");
		UIPlayer uiPlayer = GetUIPlayer(player);
		if (uiPlayer != null) {
			uiPlayer.StartTimer();
			uiPlayer.timer.finalTime = APlayer.THINK_CARD_TIME;
			if (uiPlayer == localPlayer) {
				// On expiry the local player plays a random playable card.
				uiPlayer.timer.onTimerFinishes += this.ClickRandomCard;
			}
		}
	}

	public void ClickRandomCard () {
		// Playable means not yet selected and with an interactable button; Random.Range with ints
		// excludes the upper bound, so 3 cards give an index of 0 to 2, and no cards give 0, which
		// the guard below skips.
		List<UICard> selectableCards = new List<UICard>();
		foreach (UICard card in localPlayer.cards) {
			if (!card.AlreadySelected && card.button.interactable) {
				selectableCards.Add(card);
			}
		}
		int playedCardIndex = UnityEngine.Random.Range(0, selectableCards.Count);
		if (playedCardIndex < selectableCards.Count) {
			selectableCards[playedCardIndex].OnCardSelected();
		}
	}
	
	public void OnPlayerThinkingBid(APlayer player)
	{
        TFUtils.TFLog("UIGameController: On Player " + player.Nickname + " (" + player.CustomId + ") Thinking Play");
		UIPlayer uiPlayer = GetUIPlayer(player);
		if (uiPlayer != null) {
			uiPlayer.StartTimer();
			uiPlayer.timer.finalTime = APlayer.THINK_BID_TIME;
			if (uiPlayer == localPlayer) {
				// On expiry the local player passes.
				uiPlayer.timer.onTimerFinishes += this.ClickRandomBid;
			}
		}
	}
	
	/// <summary>
	/// Submits the suit and bet chosen in the auction popup.
	/// </summary>
	public void ClickBid () {
		OnBiddedRoundSetUp();
	}
	
	public void ClickRandomBid () {
		OnBiddedPass();
	}
	
	public void OnCardsDealt(List<Card> cards)
	{
        TFUtils.TFLog("UIGameController: On Cards Dealt");
        // The hand is sorted by suit before display; the sort is stable, so cards of one suit keep
        // their dealt order.
        cards = cards.OrderBy(c => c.Suit).ToList();
	    localPlayer.UpdateDealtCards(cards);
		dealAnimationCards.SetActive (true);
		UIControllDealing controllDeal = dealAnimationCards.GetComponent<UIControllDealing> ();
		if (controllDeal != null) {
			// numCardsPerPlayer is set here and read later by OnRoundStarted and OnRoundEnded.
			numCardsPerPlayer = (cards != null ? cards.Count : 0);
			int numPlayers = (otherPlayers != null ? otherPlayers.Count + 1 : 1);
			// The dealer starts from zero cards for each deal, dealing one hand of this size per
			// seated player.
			controllDeal.DealedCards = 0;
			controllDeal.NumCardsToDeal = numCardsPerPlayer;
			controllDeal.NumPlayers = numPlayers;
			controllDeal.deal ();
		} else {
			TFUtils.TFLogWarning("Dealing animation is missing");
			// Without the dealing component the hand rises at once, so the game interface still
			// hears that dealing ended.
			HandCardsRise();
		}		
	}

	public void OnCardPlayed(APlayer player, Card card)
	{
		TFUtils.TFLog ("UIGameController: On Card Played [" + card.Number + " " + card.Suit + "] by " + player.Nickname + "(" + player.CustomId + ")");
		UIPlayer uiPlayer = GetUIPlayer(player);
		if (uiPlayer != null) {
			// An opponent's played-card animation sits on the avatar object itself, the local
			// player's on a child; after the local player plays, the hand control button comes
			// back and the hand collapses.
			if (!player.LocalPlayer) {
				UIExternalPlayer externalPlayer = (UIExternalPlayer)uiPlayer;
				externalPlayer.SetCurrentCard(card);

				UIPlayedCardsAnimation playedCardsScript = uiPlayer.gameObject.GetComponent<UIPlayedCardsAnimation>();
				if (playedCardsScript != null)
					playedCardsScript.playCard();
			}else{
				UIPlayedCardsAnimation playedCardsScript = uiPlayer.gameObject.GetComponentInChildren<UIPlayedCardsAnimation>();
				if (playedCardsScript != null)
					playedCardsScript.playCard();

				handControlButton.SetActive(true);
				cards.collapse();
			}
			// Stops the player's countdown once their card is in.
			uiPlayer.TimerHasFinished();
		}
	}

	public void OnPlayPlayed(GameObject playerObject, int bet)
	{
		if (playerObject != null) {
			APlayer player = playerObject.GetComponent<APlayer>();
			if (player != null) {
				TFUtils.TFLog("UIGameController: On Play Played [" + bet + "] by " + player.Nickname + " (" + player.CustomId + ")");
				UIPlayer uiPlayer = GetUIPlayer(player);
				if (uiPlayer != null) {
					// Fills the matching row in the round popup's bet list; the rows were bound to
					// players in OnAllPlayersLoggedIn.
					foreach (UIPlayerBet playerBet in popupRound.playersBets)
					{
						if (playerBet.Player == uiPlayer)
						{
							playerBet.Bet = bet;
						}
					}
					
					uiPlayer.avatar.InitResults(bet);
					uiPlayer.TimerHasFinished();
				}
			} 
		}
	}

	public void OnBidPlayed(APlayer player, BiddedPlay play)
	{
		TFUtils.TFLog ("Bid Played");
		if (player != null) {
			TFUtils.TFLog ("UIGameController: On Bid Played [" + play.Bet + " " + play.Suit + "] by " + player.Nickname + " (" + player.CustomId + ")");
			UIPlayer uiPlayer = GetUIPlayer(player);
			if (uiPlayer != null) {
				// Only a bid strictly above the displayed leader's bid changes the displayed leader.
				// An equal bid keeps the earlier bidder.
				if (play.Bet > popupAuction.PlayerBid) {
					popupAuction.PlayerName = player.Nickname;
					popupAuction.PlayerBid = play.Bet;
					popupAuction.MinBet = play.Bet;
				}
				
				uiPlayer.avatar.InitResults(play.Bet);
				uiPlayer.TimerHasFinished();
				// The local bid is in, so the pass-on-expiry callback is detached.
				if (uiPlayer == localPlayer && uiPlayer.timer != null) {
					uiPlayer.timer.onTimerFinishes -= this.ClickRandomBid;	
				}
			}
		}
	}

	public void OnBidEnded(BiddedPlay winnerBid)
	{
		if (winnerBid != null) {
			// The auction leader is matched to the local player by nickname.
			if (popupAuction.PlayerName == localPlayer.Player.Nickname) {
				GlobalState.Instance.LoggedUser.WinAchievement(AchievementTypes.BetHard);
			}

			messages.BiddedMessage (popupAuction.PlayerName, winnerBid.Bet, winnerBid.Suit);
			// The winning suit is shown as the trump and passed to the round popup with number 0.
			Card suitCard = new Card (winnerBid.Suit);
			gameInfo.SetCurrentSuitCard (suitCard);
			popupRound.SetCurrentSuit (winnerBid.Suit, 0);
			
			currentTrump.gameObject.SetActive (true);
		}
	}
	
	public void TESTCHAT() {
		// Writes a fixed test line as if from a random opponent; at least one opponent must be
		// seated.
		int playerIndex = UnityEngine.Random.Range(0, otherPlayers.Count);
		WriteChatMessage(otherPlayers[playerIndex], "Probando probando");
	}
	
	public void OnLocalUserSendChatMessage(string message) {
		//show bubble
		if (chat != null && localPlayer != null && localPlayer.avatar != null) {
			if (!chat.IsMuted) {
				localPlayer.avatar.ShowBubble(message);
			}
			if (gameInterface != null) {
				string playerName = localPlayer.avatar.Name;
				gameInterface.SendChatMessage(playerName, message);
			}
		}
	}
	
	public void OnChatMessageReceived(string playerName, string message) {
		//check if it was send by local user: we already showed it!
		if (localPlayer != null && localPlayer.avatar != null && localPlayer.avatar.Name == playerName) {
			return; //do not show the message again!
		}

		// Opponents are matched by avatar name, and every opponent that matches gets the line.
		foreach (UIExternalPlayer otherPlayer in otherPlayers) {
			if (otherPlayer != null && otherPlayer.avatar != null && otherPlayer.avatar.Name == playerName) {
				WriteChatMessage(otherPlayer, message);
			}
		}
	}
	
	private void WriteChatMessage(UIPlayer player, string message) {
		TFUtils.TFLog ("UIGameController: WriteChatMessage");
		
		if (chat != null && player != null && message != null && otherPlayers != null) {
			// The color is picked by the sender's position in otherPlayers, so only opponents are
			// expected here.
			int playerIndex = otherPlayers.IndexOf((UIExternalPlayer)player);
			chat.AddLine(message, player.avatar.Name, chatColors[playerIndex]);
			if (!chat.IsMuted) {
				player.avatar.ShowBubble(message);
			}
		}
	}

	public void OnRoundSetUp()
	{
		localPlayer.timer.Reset ();
		// Detaching the bet-on-expiry callback keeps a later timeout from submitting a second
		// play.
		localPlayer.timer.onTimerFinishes -= this.ClickBet;

		popupRound.Close();
		// The bet is read after the popup closes and shown on the avatar before it is sent as a
		// Play.
		int playerBet = popupRound.Bet;
		localPlayer.avatar.InitResults(playerBet);
		
		handControlButton.SetActive(true);
		cards.collapse();

		gameInterface.ReceivePlay(new Play(playerBet));
	}
	
	public void OnBiddedRoundSetUp()
	{
		ECardSuit suit = popupAuction.GetSuit();
		int bet = popupAuction.Bet;
		OnBiddedRoundSetUp(bet, suit);
	}
		
	public void OnBiddedPass()
	{
		// A pass is sent as bet 0 with clubs as the suit.
		OnBiddedRoundSetUp(0, ECardSuit.clubs);
	}
		
	public void OnBiddedRoundSetUp(int bet, ECardSuit suit)
	{
		// The callback is detached and the timer reset first, so a timeout cannot send a second
		// bid.
		localPlayer.timer.onTimerFinishes -= this.ClickRandomBid;
		localPlayer.timer.Reset();

		popupAuction.Close();
		localPlayer.avatar.InitResults(bet);
		BiddedPlay myBid = new BiddedPlay(bet, suit);
		
		TFUtils.TFLogWarning(localPlayer.avatar.Name + " - sending my bid to server: " + myBid);
		
		handControlButton.SetActive(true);
		cards.collapse();
		
		// The local bid updates the auction leader when it reaches MinBet, an equal value
		// included, unlike the strictly-greater check in OnBidPlayed; e.g. with MinBet 3 a bid of
		// 3 makes the local player the shown leader.
		if (myBid.Bet >= popupAuction.MinBet) {
			popupAuction.PlayerName = localPlayer.Player.Nickname;
			popupAuction.PlayerBid = myBid.Bet;
			popupAuction.MinBet = myBid.Bet;
		}
		
		//check if we should display the double punctuation pop-up
		if (gameInfo != null) {
			// The double-punctuation notice follows the suit just bid.
			gameInfo.ShowDoublePunctuation (suit == ECardSuit.gold);
		}
		
		gameInterface.ReceiveBid(myBid);
	}

	public void OnPlayGame() {
		popupGame.Close ();
	}
	
	public void OnCardSelected(UICard uiCard)
	{
		// The chosen card is shown at the seat and the whole hand is disabled before sending, so
		// one card goes out per selection.
		localPlayer.currentCard.UpdateCard(uiCard.Card, false);
		localPlayer.DisableCards();
		
		gameInterface.ReceiveCard(uiCard.Card);
	}

	public void OnExitButtonClicked()
	{
		//SHOW AD    
        TFMonoBehaviourSingleton<AdsManager>.Instance.ShowNormalAd(false);
		
		// The blinds close first, and the lobby is left one second later; Invoke looks
		// DelayExitGame up by name.
		SceneNavigator.CloseBlinds();
		Invoke ("DelayExitGame", 1f);
	}


	void DelayExitGame()
	{
		// Leaving only happens when the network manager singleton is a PochaLobbyManager.
		PochaLobbyManager pochaLobbyManager = NetworkManager.singleton as PochaLobbyManager;
		if (pochaLobbyManager != null) {
			pochaLobbyManager.LeaveGame();
		}		
	}

	public void OnMenuButtonClicked()
	{
		popupConfig.Open ();
	}
    
	private void SelectSpawnPoints(int numPlayers)
	{
		// Seat 0 is always scene point 0; five players skip scene points 1 and 2, six skip point
		// 1, and any other count takes the first numPlayers points in order, e.g. 4 players use
		// points 0 to 3.
		currentSpawnPoints = new GameObject[numPlayers];
		switch (numPlayers) {
		case 5:
			currentSpawnPoints[0] = sceneSpawnPoints[0];
			currentSpawnPoints[1] = sceneSpawnPoints[3];
			currentSpawnPoints[2] = sceneSpawnPoints[4];
			currentSpawnPoints[3] = sceneSpawnPoints[5];
			currentSpawnPoints[4] = sceneSpawnPoints[6];
			break;
		case 6:
			currentSpawnPoints[0] = sceneSpawnPoints[0];
			currentSpawnPoints[1] = sceneSpawnPoints[2];
			currentSpawnPoints[2] = sceneSpawnPoints[3];
			currentSpawnPoints[3] = sceneSpawnPoints[4];
			currentSpawnPoints[4] = sceneSpawnPoints[5];
			currentSpawnPoints[5] = sceneSpawnPoints[6];
			break;
		default:
			for (int i = 0; i < currentSpawnPoints.Length; i++) {
				currentSpawnPoints[i] = sceneSpawnPoints[i];
			}
			break;
		}
	}
	
	/// <summary>
	/// Every played-card animation gets this controller's object and the winner's position, then
	/// moves toward the winner.
	/// </summary>
	private void WinAnimation(UIPlayer winner)
    {
		UIPlayedCardsAnimation localCardsScript = localPlayer.gameObject.GetComponentInChildren<UIPlayedCardsAnimation>();
		if (localCardsScript != null){
			localCardsScript.UIGameController = gameObject;
			localCardsScript.WinnerPosition = winner.Position;
			localCardsScript.moveToWinner();
		}
		
		foreach(UIExternalPlayer player in otherPlayers){
			UIPlayedCardsAnimation cardsScript = player.gameObject.GetComponent<UIPlayedCardsAnimation>();
			if (cardsScript != null){
				cardsScript.UIGameController = gameObject;
				cardsScript.WinnerPosition = winner.Position;
				cardsScript.moveToWinner();
			}
		}
	}
	
	private void InitPlayersCardsPositions()
	{   		
		//set local player initial position
		UIPlayedCardsAnimation localCardsScript = localPlayer.gameObject.GetComponentInChildren<UIPlayedCardsAnimation>();
		if (localCardsScript != null && currentSpawnPoints != null && currentSpawnPoints.Length > 0) {
			// The local card starts at seat 0's card position.
			Vector3 cardPosition = currentSpawnPoints[0].GetComponent<UISpawnPoint>().CardLocalPosition;
			localCardsScript.SpawnPoint = cardPosition;
			localCardsScript.resetToHiddedPosition();
		}
		
		foreach(UIExternalPlayer player in otherPlayers){
			UIPlayedCardsAnimation cardsScript = player.gameObject.GetComponent<UIPlayedCardsAnimation>();
			if (cardsScript != null){
				// Each opponent's card spawn point is divided component-wise by the avatar's
				// scale; e.g. (100, 50, 0) with scale (2, 2, 1) becomes (50, 25, 0).
				cardsScript.SpawnPoint = new Vector3(player.CardLocalSpawnPoint.x / player.Scale.x, player.CardLocalSpawnPoint.y / player.Scale.y, player.CardLocalSpawnPoint.z / player.Scale.z);
				cardsScript.resetToHiddedPosition();
			}
		}
	}

	private bool LocalPlayerHasWon(List<APlayer> ranking)
	{
		if (ranking != null && ranking.Count > 0) {
			// True when the local player heads the ranking; false for a null or empty list.
			return ranking[0] == localPlayer.Player;
		} else {
			return false;
		}
	}

	private int GetLocalPlayerPrize(List<APlayer> ranking)
	{
		// A prize goes only to the first three places and only when the ranking holds at least
		// three players; anyone else, or a shorter ranking, gets 0.
		if (ranking != null && ranking.Count >= 3) {
			int firstPlacePrize, secondPlacePrize, thirdPlacePrize;
			Rewards.CalculateReward(GlobalState.Instance.PaidAmount, otherPlayers.Count + 1, out firstPlacePrize, out secondPlacePrize, out thirdPlacePrize);
			if (ranking[0] == localPlayer.Player) {
				TFUtils.TFLog("LocalPlayer 1st");
				return firstPlacePrize;
			}
			if (ranking[1] == localPlayer.Player) {
				TFUtils.TFLog("LocalPlayer 2nd");
				return secondPlacePrize;
			}
			if (ranking[2] == localPlayer.Player) {
				TFUtils.TFLog("LocalPlayer 3rd");
				return thirdPlacePrize;
			}
		}
		return 0;
	}

	private void ShowStartingPlayer(int startingPlayerID)
	{
		if (localPlayer != null && localPlayer.Player != null && localPlayer.avatar != null) {
			// Avatars are matched by CustomId: each one whose id equals startingPlayerID is marked
			// first, and all others are cleared.
			bool isStartingPlayer = localPlayer.Player.CustomId == startingPlayerID;
			localPlayer.avatar.SetIsFirst(isStartingPlayer);
		}
		
		if (otherPlayers != null) {
			foreach(UIExternalPlayer player in otherPlayers){
				if (player != null && player.avatar != null) {
					player.avatar.SetIsFirst(player.Player.CustomId == startingPlayerID);
				}
			}
		}
	}
	
	private bool UserIsGuest()
	{
		// Counts as a guest when no user is logged in.
		bool result = true;
		LoggedUser user = GlobalState.Instance.LoggedUser;
		if (user != null) {
			result = user.LoginMethod == LoginMethod.Guest;
		}

		return result;
	}

	private void loadBackGround()
	{
		if (background != null) {
			Sprite spriteBack = null;
			// The green background is loaded first as a fallback; another choice replaces it only
			// if the sprite named after its enum value loads.
			spriteBack = ImageHelper.LoadSpriteFromResources("Images/MainGameScreen/bg_POCHA_Green");
			if (GlobalState.Instance.CurrentBackground != GlobalState.Backgrounds.POCHA_Green) {
				Sprite chosenBack = ImageHelper.LoadSpriteFromResources("Images/MainGameScreen/bg_" + GlobalState.Instance.CurrentBackground.ToString());
				if (chosenBack != null)
					spriteBack = chosenBack;
			} 

			if (spriteBack != null) 
				background.sprite = spriteBack;
		}
	}

}
