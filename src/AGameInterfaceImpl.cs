/*
 * Relays card-game events between the game logic and the presentation layer over Unity networking.
 * The public game-facing methods reduce domain objects to ints and player CustomIds and send them
 * as ClientRpc calls. On each client, the matching Rpc handler rebuilds light objects (a Card or
 * BiddedPlay) or finds the player by scanning GameObjects tagged "Player", then invokes that
 * instance's registered multicast delegate. Some events are never sent over the network; they fire
 * delegates only on the instance where they are raised: dealt cards, score and attribute updates,
 * received plays, bids and cards, deal-animation end, and chat. Listeners subscribe through
 * Add/Remove pairs, and an event with no subscriber is dropped silently.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public abstract class AGameInterfaceImpl : NetworkBehaviour, IGameInterface
{
    /// <summary>
    /// One multicast delegate per event. Each is null until its first Add and becomes null again
    /// when its last handler is removed. That is why every notifier checks for null before
    /// invoking. Handlers are held per instance, so each client must register its own.
    /// </summary>
    OnBidReceivedDelegate onBidReceivedDelegates;
    OnCardReceivedDelegate onCardReceivedDelegates;
    OnPlayReceivedDelegate onPlayReceivedDelegates;
    OnGameStartedDelegate onGameStartedDelegates;
    OnGameEndedDelegate onGameEndedDelegates;
    OnRoundStartedDelegate onRoundStartedDelegates;
    OnDealAnimationsEndedDelegate onDealAnimationsEndedDelegates;
    OnRoundEndedDelegate onRoundEndedDelegates;
    OnTurnStartedDelegate onTurnStartedDelegates;
    OnTurnEndedDelegate onTurnEndedDelegates;
    OnPlayerThinkingPlayDelegate onPlayerThinkingPlayDelegates;
    OnPlayerThinkingBidDelegate onPlayerThinkingBidDelegates;
    OnPlayerThinkingCardDelegate onPlayerThinkingCardDelegates;
    OnCardsDealtDelegate onCardsDealtDelegates;
    OnCardPlayedDelegate onCardPlayedDelegates;
    OnPlayPlayedDelegate onPlayPlayedDelegates;
    OnBidPlayedDelegate onBidPlayedDelegates;
    OnBidEndedDelegate onBidEndedDelegates;
    OnPlayerLoggedInDelegate onPlayerLoggedInDelegates;
    OnScoreUpdatedDelegate onScoreUpdatedDelegates;
    OnPlayerAttributeUpdatedDelegate onPlayerAttributeUpdatedDelegates;
    OnWaitingForPlayerStartedDelegate onWaitingForPlayerStartedDelegates;
    OnWaitingForPlayerEndedDelegate onWaitingForPlayerEndedDelegates;
    OnSendChatMessageDelegate onSendChatMessageDelegates;
    OnChatMessageReceivedDelegate onChatMessageReceivedDelegates;
    /// <summary>
    /// Subclasses decide how a play, bid or card is requested from a player. With the default
    /// arguments, GetPlay asks for an unrestricted bet with a restricted quantity of 0.
    /// </summary>
    public abstract void GetPlay(APlayer player,bool isRestrictedBet = false, int restrictedBetQuantity = 0);
    public abstract void GetBid(APlayer player, int maxBid);
    public abstract void GetCard(APlayer player);

    /// <summary>
    /// Sends the game-started Rpc first and then one logged-in Rpc per player, in that call order.
    /// A null list throws on the Count access.
    /// </summary>
    public void GameStarted(List<APlayer> players)
    {
        RpcNotifyGameStarted(players.Count);
        
        NotifyAllPlayersLoggedIn(players);
    }

    public void GameEnded()
    {
        RpcNotifyGameEnded();
    }

    /// <summary>
    /// Sends the round start only when the round, its triumph card and its player list all exist
    /// and the starting index is below the player count; otherwise nothing is sent. For example,
    /// with 4 players, index 2 sends Players[2].CustomId, while index 4 sends nothing.
    /// </summary>
    public void RoundStarted(Round round)
    {
        // get the starting player
        if (null != round && null != round.Triumph && null != round.Players)
        {
            int startingPlayerIndex = round.StartingPlayerIndex;

            if (round.Players.Count > startingPlayerIndex)
            {
                APlayer startingPlayer = round.Players[startingPlayerIndex];
                int startingPlayerID = startingPlayer.CustomId;

                // The triumph card is flattened into suit (as int), number and point value, and
                // the round type is sent as an int, because the Rpc carries only primitive values.
                RpcNotifyRoundStarted((int)round.Triumph.Suit,round.Triumph.Number,round.Triumph.PointValue,(int)round.RoundType,startingPlayerID);
            }
        }
        
    }

    /// <summary>
    /// The players argument is not used; clients receive only the fact that the round ended.
    /// </summary>
    public void RoundEnded(List<APlayer> players)
    {
        RpcNotifyRoundEnded();
    }

    /// <summary>
    /// Uses the same guard as RoundStarted. A null turn, a null player list or an out-of-range
    /// starting index silently skips the notification.
    /// </summary>
    public void TurnStarted(Turn turn)
    {
        if (null != turn && null != turn.Players)
        {
            int startingPlayerIndex = turn.StartingPlayerIndex;
            if (turn.Players.Count > startingPlayerIndex)
            {
                APlayer startingPlayer = turn.Players[startingPlayerIndex];
                int startingPlayerID = startingPlayer.CustomId;
                RpcNotifyTurnStarted(startingPlayerID);
            }
        }
    }

    public void TurnEnded(APlayer winnerPlayer)
    {
        // winnerPlayer must not be null. Clients turn the id back into an APlayer, which is null
        // if no tagged object carries that id.
        RpcNotifyTurnEnded(winnerPlayer.CustomId);
    }
    

    public void PlayerThinkingPlay(APlayer player)
    {
        // Only the CustomId travels; each client looks the player up again before calling its
        // listeners.
        RpcNotifyPlayerThinkingPlay(player.CustomId);
    }

    public void PlayerThinkingCard(APlayer player)
    {
        RpcNotifyPlayerThinkingCard(player.CustomId);
    }

    public void PlayerThinkingBid(APlayer player)
    {
        RpcNotifyPlayerThinkingBid(player.CustomId);
    }

    /// <summary>
    /// Local only, with no Rpc: the same list reference goes straight to this instance's listeners.
    /// </summary>
    public void CardsDealt(List<Card> cards)
    {
        NotifyCardsDealt(cards);
    }


    public void CardPlayed(APlayer player, Card card)
    {
        // The card is split into three ints so the Rpc can carry it, and the client rebuilds a new
        // Card from them.
        int suit = (int)card.Suit;
        int number = card.Number;
        int pointValue = card.PointValue;
        RpcNotifyCardPlayed(player.CustomId, suit, number, pointValue);
    }

    public void PlayPlayed(APlayer player, Play play)
    {
        // A null play is sent as a bet of 0, which clients cannot tell apart from a real bet of 0.
        int bet = null != play ? play.Bet : 0;
        RpcNotifyPlayPlayed(player.CustomId,bet);
    }
    
    public void BidPlayed(APlayer player, BiddedPlay bid)
    {
        // These defaults are sent when bid is null, so clients receive a BiddedPlay with suit
        // (ECardSuit)0 and bet 0 rather than no bid.
        int suit = 0;
        int betAmount = 0;

        if (null != bid)
        {
            suit = (int)bid.Suit;
            betAmount = bid.Bet;
        }
        RpcNotifyBidPlayed(player.CustomId,suit,betAmount);
    }

    public void BidEnded(BiddedPlay winnerBid)
    {
        // Same fallback as BidPlayed: a null winning bid reaches clients as suit 0 and amount 0.
        int suit = 0;
        int betAmount = 0;

        if (null != winnerBid)
        {
            suit = (int)winnerBid.Suit;
            betAmount = winnerBid.Bet;
        }
        RpcNotifyBidEnded(suit,betAmount);
    }

    /// <summary>
    /// Not an Rpc; only listeners on this instance hear about the score change.
    /// </summary>
    public void ScoreUpdated(APlayer player)
    {
        NotifyScoreUpdated(player);
    }

    /// <summary>
    /// Local only, like ScoreUpdated.
    /// </summary>
    public void PlayerAttributeUpdated(APlayer player)
    {
        NotifyPlayerAttributeUpdated(player); 
    }


    public void WaitingForPlayerStarted(APlayer player)
    {
        // A null player sends nothing, so no client starts waiting.
        if (null != player)
        {
            RpcNotifyWaitingForPlayerStarted(player.CustomId);
        }
    }
    
    public void WaitingForPlayerEnded(APlayer player)
    {
        // Mirrors WaitingForPlayerStarted; a null player sends nothing.
        if (null != player)
        {
            RpcNotifyWaitingForPlayerEnded(player.CustomId);
        }
    }
    
    /// <summary>
    /// Hands an incoming play to this instance's listeners with no network hop.
    /// </summary>
    public void ReceivePlay(Play play)
    {
        NotifyPlayReceived(play);
    }

    /// <summary>
    /// Local hand-off of an incoming bid, passed through unchanged, including null.
    /// </summary>
    public void ReceiveBid(BiddedPlay bid)
    {
        NotifyBidReceived(bid); 
    }

    /// <summary>
    /// Local hand-off of an incoming card, passed through unchanged.
    /// </summary>
    public void ReceiveCard(Card card)
    {
        NotifyCardReceived(card);
    }

    /// <summary>
    /// Raised locally, typically once a client's deal animation finishes; it is not sent to other
    /// peers.
    /// </summary>
    public void DealAnimationEnd()
    {
        NotifyDealAnimationEnd();
    }

    /// <summary>
    /// Chat is not sent over the network here; listeners on this instance handle the outgoing
    /// message.
    /// </summary>
    public void SendChatMessage(string playerName, string message)
    {
        NotifySendChatMessage(playerName,message);
    }

    /// <summary>
    /// Local delivery of an incoming chat message to this instance's listeners.
    /// </summary>
    public void ReceiveChatMessage(string playerName, string message)
    {
        NotifyChatMessageRecieved(playerName,message);
    }

    /// <summary>
    /// Kept separate from the Rpc handlers because chat never uses a ClientRpc in this class.
    /// </summary>
    private void NotifySendChatMessage(string playerName, string message)
    {
        if (null != onSendChatMessageDelegates)
        {
            onSendChatMessageDelegates(playerName,message);
        }
    }

    private void NotifyChatMessageRecieved(string playerName, string message)
    {
        if (null != onChatMessageReceivedDelegates)
        {
            onChatMessageReceivedDelegates(playerName,message);
        }
    }

	  #region EVENT REGISTRATION
    /// <summary>
    /// Every Add/Remove pair combines delegates with += and -=. Adding the same handler twice makes
    /// it run twice per event. Removing a handler that was never added leaves the list unchanged.
    /// Removing the last one sets the field back to null.
    /// </summary>
    public void AddOnPlayReceivedDelegate (OnPlayReceivedDelegate onPlayReceivedDelegate)
    {
    	  onPlayReceivedDelegates += onPlayReceivedDelegate;
    }
    
    public void RemoveOnPlayReceivedDelegate (OnPlayReceivedDelegate onPlayReceivedDelegate)
    {
    	  onPlayReceivedDelegates -= onPlayReceivedDelegate;
    }
    
    public void AddOnBidReceivedDelegate (OnBidReceivedDelegate onBidReceivedDelegate)
    {
    	  onBidReceivedDelegates += onBidReceivedDelegate;
    }
    
    public void RemoveOnBidReceivedDelegate (OnBidReceivedDelegate onBidReceivedDelegate)
    {
    	  onBidReceivedDelegates -= onBidReceivedDelegate;
    }
    
    public void AddOnCardReceivedDelegate (OnCardReceivedDelegate onCardReceivedDelegate)
    {
    	  onCardReceivedDelegates += onCardReceivedDelegate;
    }
    
    public void RemoveOnCardReceivedDelegate (OnCardReceivedDelegate onCardReceivedDelegate)
    {
    	  onCardReceivedDelegates -= onCardReceivedDelegate;
    }
    
    public void AddOnGameStartedDelegate (OnGameStartedDelegate onGameStartedDelegate)
    {
        onGameStartedDelegates += onGameStartedDelegate;
    }
    
    public void RemoveOnGameStartedDelegate (OnGameStartedDelegate onGameStartedDelegate)
    {
        onGameStartedDelegates -= onGameStartedDelegate;
    }

    public void AddOnGameEndedDelegate (OnGameEndedDelegate onGameEndedDelegate)
    {
        onGameEndedDelegates += onGameEndedDelegate;
    }
    
    public void RemoveOnGameEndedDelegate (OnGameEndedDelegate onGameEndedDelegate)
    {
        onGameEndedDelegates -= onGameEndedDelegate;
    }

    public void AddOnRoundStartedDelegate (OnRoundStartedDelegate onRoundStartedDelegate)
    {
        onRoundStartedDelegates += onRoundStartedDelegate;
    }
    
    public void RemoveOnRoundStartedDelegate (OnRoundStartedDelegate onRoundStartedDelegate)
    {
        onRoundStartedDelegates -= onRoundStartedDelegate;
    }

    public void AddOnDealAnimationsEndedDelegate (OnDealAnimationsEndedDelegate onDealAnimationsEndedDelegate)
    {
        onDealAnimationsEndedDelegates += onDealAnimationsEndedDelegate;
    }
    
    public void RemoveOnDealAnimationsEndedDelegate (OnDealAnimationsEndedDelegate onDealAnimationsEndedDelegate)
    {
        onDealAnimationsEndedDelegates -= onDealAnimationsEndedDelegate;
    }

    public void AddOnRoundEndedDelegate (OnRoundEndedDelegate onRoundEndedDelegate)
    {
        onRoundEndedDelegates += onRoundEndedDelegate;
    }
    
    public void RemoveOnRoundEndedDelegate (OnRoundEndedDelegate onRoundEndedDelegate)
    {
        onRoundEndedDelegates -= onRoundEndedDelegate;
    }

    public void AddOnTurnStartedDelegate (OnTurnStartedDelegate onTurnStartedDelegate)
    {
        onTurnStartedDelegates += onTurnStartedDelegate;
    }
    
    public void RemoveOnTurnStartedDelegate (OnTurnStartedDelegate onTurnStartedDelegate)
    {
        onTurnStartedDelegates -= onTurnStartedDelegate;
    }

    public void AddOnTurnEndedDelegate (OnTurnEndedDelegate onTurnEndedDelegate)
    {
        onTurnEndedDelegates += onTurnEndedDelegate;
    }
    
    public void RemoveOnTurnEndedDelegate (OnTurnEndedDelegate onTurnEndedDelegate)
    {
        onTurnEndedDelegates -= onTurnEndedDelegate;
    }

    public void AddOnPlayerThinkingPlayDelegate (OnPlayerThinkingPlayDelegate onPlayerThinkingPlayDelegate)
    {
        onPlayerThinkingPlayDelegates += onPlayerThinkingPlayDelegate;
    }
    
    public void RemoveOnPlayerThinkingPlayDelegate (OnPlayerThinkingPlayDelegate onPlayerThinkingPlayDelegate)
    {
        onPlayerThinkingPlayDelegates -= onPlayerThinkingPlayDelegate;
    }

    public void AddOnPlayerThinkingBidDelegate (OnPlayerThinkingBidDelegate onPlayerThinkingBidDelegate)
    {
        onPlayerThinkingBidDelegates += onPlayerThinkingBidDelegate;
    }
    
    public void RemoveOnPlayerThinkingBidDelegate (OnPlayerThinkingBidDelegate onPlayerThinkingBidDelegate)
    {
        onPlayerThinkingBidDelegates -= onPlayerThinkingBidDelegate;
    }

    public void AddOnPlayerThinkingCardDelegate (OnPlayerThinkingCardDelegate onPlayerThinkingCardDelegate)
    {
        onPlayerThinkingCardDelegates += onPlayerThinkingCardDelegate;
    }
    
    public void RemoveOnPlayerThinkingCardDelegate (OnPlayerThinkingCardDelegate onPlayerThinkingCardDelegate)
    {
        onPlayerThinkingCardDelegates -= onPlayerThinkingCardDelegate;
    }

    public void AddOnCardsDealtDelegate (OnCardsDealtDelegate onCardsDealtDelegate)
    {
        onCardsDealtDelegates += onCardsDealtDelegate;
    }
    
    public void RemoveOnCardsDealtDelegate (OnCardsDealtDelegate onCardsDealtDelegate)
    {
        onCardsDealtDelegates -= onCardsDealtDelegate;
    }
    
    public void AddOnCardPlayedDelegate (OnCardPlayedDelegate onCardPlayedDelegate)
    {
        onCardPlayedDelegates += onCardPlayedDelegate;
    }
    
    public void RemoveOnCardPlayedDelegate (OnCardPlayedDelegate onCardPlayedDelegate)
    {
        onCardPlayedDelegates -= onCardPlayedDelegate;
    }

    public void AddOnPlayPlayedDelegate (OnPlayPlayedDelegate onPlayPlayedDelegate)
    {
		onPlayPlayedDelegates += onPlayPlayedDelegate;
    }
    
    public void RemoveOnPlayPlayedDelegate (OnPlayPlayedDelegate onPlayPlayedDelegate)
    {
		onPlayPlayedDelegates -= onPlayPlayedDelegate;
    }


    public void AddOnBidPlayedDelegate (OnBidPlayedDelegate onBidPlayedDelegate)
    {
        onBidPlayedDelegates += onBidPlayedDelegate;
    }
    
    public void RemoveOnBidPlayedDelegate (OnBidPlayedDelegate onBidPlayedDelegate)
    {
        onBidPlayedDelegates -= onBidPlayedDelegate;
    }

    public void AddOnBidEndedDelegate (OnBidEndedDelegate onBidEndedDelegate)
    {
        onBidEndedDelegates += onBidEndedDelegate;
    }
    
    public void RemoveOnBidEndedDelegate (OnBidEndedDelegate onBidEndedDelegate)
    {
        onBidEndedDelegates -= onBidEndedDelegate;
    }

    public void AddOnPlayerLoggedInDelegate(OnPlayerLoggedInDelegate onPlayerLoggedInDelegate)
    {
        onPlayerLoggedInDelegates += onPlayerLoggedInDelegate;
    }

    public void RemoveOnPlayerLoggedInDelegate(OnPlayerLoggedInDelegate onPlayerLoggedInDelegate)
    {
        onPlayerLoggedInDelegates -= onPlayerLoggedInDelegate;
    }

    public void AddOnScoreUpdatedDelegate(OnScoreUpdatedDelegate onScoreUpdatedDelegate)
    {
        onScoreUpdatedDelegates += onScoreUpdatedDelegate;
    }

    public void RemoveOnScoreUpdatedDelegate(OnScoreUpdatedDelegate onScoreUpdatedDelegate)
    {
        onScoreUpdatedDelegates -= onScoreUpdatedDelegate;
    }

    public void AddOnPlayerAttributeUpdatedDelegate(OnPlayerAttributeUpdatedDelegate onPlayerAttributeUpdatedDelegate)
    {
        onPlayerAttributeUpdatedDelegates += onPlayerAttributeUpdatedDelegate;
    }

    public void RemoveOnPlayerAttributeUpdatedDelegate(OnPlayerAttributeUpdatedDelegate onPlayerAttributeUpdatedDelegate)
    {
        onPlayerAttributeUpdatedDelegates -= onPlayerAttributeUpdatedDelegate;
    }

    public void AddOnWaitingForPlayerStartedDelegate(OnWaitingForPlayerStartedDelegate onWaitingForPlayerStartedDelegate)
    {
        onWaitingForPlayerStartedDelegates += onWaitingForPlayerStartedDelegate;
    }

    public void RemoveOnWaitingForPlayerStartedDelegate(OnWaitingForPlayerStartedDelegate onWaitingForPlayerStartedDelegate)
    {
        onWaitingForPlayerStartedDelegates -= onWaitingForPlayerStartedDelegate;
    }

    public void AddOnWaitingForPlayerEndedDelegate(OnWaitingForPlayerEndedDelegate onWaitingForPlayerEndedDelegate)
    {
        onWaitingForPlayerEndedDelegates += onWaitingForPlayerEndedDelegate;
    }

    public void RemoveOnWaitingForPlayerEndedDelegate(OnWaitingForPlayerEndedDelegate onWaitingForPlayerEndedDelegate)
    {
        onWaitingForPlayerEndedDelegates -= onWaitingForPlayerEndedDelegate;
    }

    public void AddOnSendChatMessageDelegate(OnSendChatMessageDelegate onSendChatMessageDelegate)
    {
        onSendChatMessageDelegates += onSendChatMessageDelegate;
    }

    public void RemoveOnSendChatMessageDelegate(OnSendChatMessageDelegate onSendChatMessageDelegate)
    {
        onSendChatMessageDelegates -= onSendChatMessageDelegate;
    }

    public void AddOnChatMessageReceivedDelegate(OnChatMessageReceivedDelegate onChatMessageReceivedDelegate)
    {
        onChatMessageReceivedDelegates += onChatMessageReceivedDelegate;
    }

    public void RemoveOnChatMessageReceivedDelegate(OnChatMessageReceivedDelegate onChatMessageReceivedDelegate)
    {
        onChatMessageReceivedDelegates -= onChatMessageReceivedDelegate;
    }
    #endregion

    /// <summary>
    /// A ClientRpc runs on every client when invoked on the server. The subscriber check therefore
    /// uses each client's own delegate list.
    /// </summary>
    [ClientRpc]
    void RpcNotifyGameStarted(int numPlayers)
    {
        if (null != onGameStartedDelegates)
        {
            onGameStartedDelegates(numPlayers);
        }
    }

    /// <summary>
    /// Not an Rpc itself; it issues one Rpc per non-null player. Null entries are skipped but still
    /// counted. For example, [p1, null, p3] sends two Rpcs, each with numPlayers 3.
    /// </summary>
    void NotifyAllPlayersLoggedIn(List<APlayer> players)
    {
        foreach (APlayer player in players)
        {
            if (null != player)
            {
                RpcNotifyPlayerLoggedIn(player.CustomId, players.Count);
            }
        }
    }

    /// <summary>
    /// The tag scan runs only when someone is listening. The GameObject passed on is null if no
    /// tagged object has this id on the client.
    /// </summary>
    [ClientRpc]
    void RpcNotifyPlayerLoggedIn(int playerID, int numPlayers)
    {
        if (null != onPlayerLoggedInDelegates)
        {
            GameObject playerObject = GetPlayerObjectFromID(playerID);

            onPlayerLoggedInDelegates(playerObject, numPlayers);
        }
    }

    [ClientRpc]
    void RpcNotifyGameEnded()
    {
        if (null != onGameEndedDelegates)
        {
            onGameEndedDelegates();
        }
    }

    /// <summary>
    /// The values are forwarded unchanged and in the same order they were packed in RoundStarted.
    /// </summary>
    [ClientRpc]
    void RpcNotifyRoundStarted(int trimphSuit, int triumphNumber, int triumphPoints, int roundType, int startingPlayerID)
    {
        if (null != onRoundStartedDelegates)
        {
            onRoundStartedDelegates(trimphSuit, triumphNumber, triumphPoints, roundType, startingPlayerID);
        }
    }

    [ClientRpc]
    void RpcNotifyRoundEnded()
    {
        if (null != onRoundEndedDelegates)
        {
            onRoundEndedDelegates();
        }
    }

    /// <summary>
    /// Listeners get the raw CustomId here, not a resolved player.
    /// </summary>
    [ClientRpc]
    void RpcNotifyTurnStarted(int startingPlayerID)
    {
        if (null != onTurnStartedDelegates)
        {
            onTurnStartedDelegates(startingPlayerID);
        }
    }

    /// <summary>
    /// The winner is resolved from its id on the client, so listeners may receive null if the
    /// object is missing or inactive.
    /// </summary>
    [ClientRpc]
    void RpcNotifyTurnEnded(int winnerPlayerID)
    {
        if (null != onTurnEndedDelegates)
        {
            APlayer player = GetPlayerFromID(winnerPlayerID);
            onTurnEndedDelegates(player);
        }
    }

    /// <summary>
    /// The three thinking handlers share one pattern: resolve the id with a tag scan, then pass the
    /// APlayer, or null if it is not found.
    /// </summary>
    [ClientRpc]
    void RpcNotifyPlayerThinkingPlay(int playerID)
    {
        if (null != onPlayerThinkingPlayDelegates)
        {
            APlayer player = GetPlayerFromID(playerID);
            onPlayerThinkingPlayDelegates(player);
        }
    }

    [ClientRpc]
    void RpcNotifyPlayerThinkingCard(int playerID)
    {
        if (null != onPlayerThinkingCardDelegates)
        {
            APlayer player = GetPlayerFromID(playerID);
            onPlayerThinkingCardDelegates(player);
        }
    }

    [ClientRpc]
    void RpcNotifyPlayerThinkingBid(int playerID)
    {
        if (null != onPlayerThinkingBidDelegates)
        {
            APlayer player = GetPlayerFromID(playerID);
            onPlayerThinkingBidDelegates(player);
        }
    }

    /// <summary>
    /// No ClientRpc attribute, so this runs only where CardsDealt was called.
    /// </summary>
    void NotifyCardsDealt(List<Card> cards)
    {
        if (null != onCardsDealtDelegates)
        {
            onCardsDealtDelegates(cards);
        }
    }
   
    /// <summary>
    /// Builds a fresh Card from the three sent fields only. Any other state the server-side card
    /// held is not reproduced on clients.
    /// </summary>
    [ClientRpc]
    void RpcNotifyCardPlayed(int playerID, int suit, int number, int pointValue)
    {
        if (null != onCardPlayedDelegates)
        {
            APlayer player = GetPlayerFromID(playerID);
            Card card = new Card();
            card.Suit = (ECardSuit)suit;
            card.Number = number;
            card.PointValue = pointValue;
            onCardPlayedDelegates(player, card);
        }
    }

    /// <summary>
    /// Unlike most handlers, this passes the player's GameObject rather than its APlayer component.
    /// </summary>
    [ClientRpc]
    void RpcNotifyPlayPlayed(int playerID, int bet)
    {
        if (null != onPlayPlayedDelegates)
        {
            GameObject gameObject = GetPlayerObjectFromID(playerID);
            onPlayPlayedDelegates(gameObject, bet);
        }
    }

    /// <summary>
    /// Rebuilds the bid with the amount first and the suit second, matching the BiddedPlay
    /// constructor call.
    /// </summary>
    [ClientRpc]
    void RpcNotifyBidPlayed(int playerID, int suit, int betAmount)
    {
        if (null != onBidPlayedDelegates)
        {
            APlayer player = GetPlayerFromID(playerID);
            BiddedPlay bidedPlay = new BiddedPlay(betAmount, (ECardSuit)suit);
            onBidPlayedDelegates(player,bidedPlay);
        }
    }

    /// <summary>
    /// Clients rebuild the winning bid from the two ints, so a null bid on the server arrives as
    /// amount 0 with suit 0.
    /// </summary>
    [ClientRpc]
    void RpcNotifyBidEnded(int suit, int betAmount)
    {
        if (null != onBidEndedDelegates)
        {
            BiddedPlay play = new BiddedPlay(betAmount, (ECardSuit)suit);
            onBidEndedDelegates(play);
        }
    }

    /// <summary>
    /// Local notifiers such as this one share the same null-check-then-invoke shape as the Rpc
    /// handlers but never cross the network.
    /// </summary>
    void NotifyPlayReceived(Play play)
    {
        if (null != onPlayReceivedDelegates)
        {
            onPlayReceivedDelegates(play);
        }
    }

    void NotifyBidReceived(BiddedPlay biddedPlay)
    {
        if (null != onBidReceivedDelegates)
        {
            onBidReceivedDelegates(biddedPlay);
        }
    }

    void NotifyCardReceived(Card card)
    {
        if (null != onCardReceivedDelegates) 
        {
            onCardReceivedDelegates (card);
        }
    }

    void NotifyDealAnimationEnd()
    {
        if (null != onDealAnimationsEndedDelegates)
        {
            onDealAnimationsEndedDelegates();
        }
    }
    
    /// <summary>
    /// Public, so callers may also raise a score update directly without going through
    /// ScoreUpdated.
    /// </summary>
    public void NotifyScoreUpdated(APlayer player)
    {
        if (null != onScoreUpdatedDelegates)
        {
            onScoreUpdatedDelegates(player);
        }
    }

    /// <summary>
    /// Public, like NotifyScoreUpdated, and also local only.
    /// </summary>
    public void NotifyPlayerAttributeUpdated(APlayer player)
    {
        if (null != onPlayerAttributeUpdatedDelegates)
        {
            onPlayerAttributeUpdatedDelegates(player);
        }
    }
    
    /// <summary>
    /// Listeners are skipped when the id resolves to no player, or when the awaited player is this
    /// client's local player. The client being waited on therefore gets no waiting-started event.
    /// </summary>
    [ClientRpc]
    public void RpcNotifyWaitingForPlayerStarted(int playerID)
    {
        APlayer player = GetPlayerFromID(playerID);

        if (null != player)
        {
            if (!player.isLocalPlayer)
            {
                if (null != onWaitingForPlayerStartedDelegates)
                {
                    onWaitingForPlayerStartedDelegates(player);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same filtering as the started handler, so the started and ended events stay paired
    /// on each client.
    /// </summary>
    [ClientRpc]
    public void RpcNotifyWaitingForPlayerEnded(int playerID)
    {
        APlayer player = GetPlayerFromID(playerID);

        if (null != player)
        {
            if (!player.isLocalPlayer)
            {
                if (null != onWaitingForPlayerEndedDelegates)
                {
                    onWaitingForPlayerEndedDelegates(player);
                }
            }
        }
    }
    
    /// <summary>
    /// Scans the tagged objects and returns the first whose APlayer component equals the given
    /// player, or null if none matches.
    /// </summary>
    GameObject GetPlayerObject(APlayer player)
    {
        GameObject playerObject = null;
        
        GameObject[] playerObjects = GameObject.FindGameObjectsWithTag("Player");
        
        foreach (GameObject gameObject in playerObjects)
        {
            if (null != gameObject)
            {
                APlayer candidate = gameObject.GetComponent<APlayer>();
                if (candidate == player)
                {
                    playerObject = gameObject;
                    break;
                }
            }
        }
        return playerObject;
    }
    
    /// <summary>
    /// Returns the APlayer component of the object, or null when the object is null or has no such
    /// component.
    /// </summary>
    APlayer GetPlayerFromGameObject(GameObject playerObject)
    {
        APlayer player = null;
        
        if (null != playerObject)
        {
            player = playerObject.GetComponent<APlayer>();
        }
        
        return player;
    }
    
    /// <summary>
    /// Scans every active object tagged "Player" on each call, skipping any without an APlayer. The
    /// first one with a matching CustomId wins, so duplicate ids resolve to whichever the scan
    /// finds first. For example, with tagged ids 3 and 5, a request for 5 returns the second
    /// object. An unmatched id returns null.
    /// </summary>
    APlayer GetPlayerFromID(int playerID)
    {
        APlayer player = null;
        
        GameObject[] playerObjects = GameObject.FindGameObjectsWithTag("Player");
        
        foreach (GameObject gameObject in playerObjects)
        {
            if (null != gameObject)
            {
                APlayer candidate =gameObject.GetComponent<APlayer>();
                if (null != candidate)
                {
                    if (candidate.CustomId == playerID)
                    {
                        player = candidate;
                        break;
                    }
                }
            }
        }
        return player;
    }

    /// <summary>
    /// Uses the same scan and first-match rule as GetPlayerFromID but returns the GameObject
    /// instead of its component.
    /// </summary>
    GameObject GetPlayerObjectFromID(int playerID)
    {
        GameObject playerObject = null;

        GameObject[] playerObjects = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject gameObject in playerObjects)
        {
            if (null != gameObject)
            {
                APlayer candidate = gameObject.GetComponent<APlayer>();
                if (null != candidate)
                {
                    if (candidate.CustomId == playerID)
                    {
                        playerObject = gameObject;
                        break;
                    }
                }
            }
        }
        return playerObject;
    }

}
