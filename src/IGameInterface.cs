using System.Collections.Generic;

/// <summary>
/// What the game logic (Game, Round, Turn, the players) tells the screens, and how it asks a
/// person for a prediction, a bid or a card. AGameInterfaceImpl is the networked implementation.
/// </summary>
public interface IGameInterface {
    // Asking the local person; the answer comes back through ReceivePlay, ReceiveBid or ReceiveCard.
    void GetPlay(APlayer player, bool isRestrictedBet = false, int restrictedBetQuantity = 0);
    void GetBid(APlayer player, int maxBid);
    void GetCard(APlayer player);

    void GameStarted(List<APlayer> players);
    void GameEnded();
    void RoundStarted(Round round);
    void RoundEnded(List<APlayer> players);
    void TurnStarted(Turn turn);
    void TurnEnded(APlayer winnerPlayer);
    void PlayerThinkingPlay(APlayer player);
    void PlayerThinkingCard(APlayer player);
    void PlayerThinkingBid(APlayer player);
    void CardsDealt(List<Card> cards);
    void CardPlayed(APlayer player, Card card);
    void PlayPlayed(APlayer player, Play play);
    void BidPlayed(APlayer player, BiddedPlay bid);
    void BidEnded(BiddedPlay winnerBid);
    void ScoreUpdated(APlayer player);
    void PlayerAttributeUpdated(APlayer player);
    void WaitingForPlayerStarted(APlayer player);
    void WaitingForPlayerEnded(APlayer player);
    void ReceivePlay(Play play);
    void ReceiveBid(BiddedPlay bid);
    void ReceiveCard(Card card);
    void DealAnimationEnd();
    void SendChatMessage(string playerName, string message);
    void ReceiveChatMessage(string playerName, string message);

    void AddOnPlayReceivedDelegate(OnPlayReceivedDelegate onPlayReceivedDelegate);
    void RemoveOnPlayReceivedDelegate(OnPlayReceivedDelegate onPlayReceivedDelegate);
    void AddOnBidReceivedDelegate(OnBidReceivedDelegate onBidReceivedDelegate);
    void RemoveOnBidReceivedDelegate(OnBidReceivedDelegate onBidReceivedDelegate);
    void AddOnCardReceivedDelegate(OnCardReceivedDelegate onCardReceivedDelegate);
    void RemoveOnCardReceivedDelegate(OnCardReceivedDelegate onCardReceivedDelegate);
    void AddOnGameStartedDelegate(OnGameStartedDelegate onGameStartedDelegate);
    void RemoveOnGameStartedDelegate(OnGameStartedDelegate onGameStartedDelegate);
    void AddOnGameEndedDelegate(OnGameEndedDelegate onGameEndedDelegate);
    void RemoveOnGameEndedDelegate(OnGameEndedDelegate onGameEndedDelegate);
    void AddOnRoundStartedDelegate(OnRoundStartedDelegate onRoundStartedDelegate);
    void RemoveOnRoundStartedDelegate(OnRoundStartedDelegate onRoundStartedDelegate);
    void AddOnDealAnimationsEndedDelegate(OnDealAnimationsEndedDelegate onDealAnimationsEndedDelegate);
    void RemoveOnDealAnimationsEndedDelegate(OnDealAnimationsEndedDelegate onDealAnimationsEndedDelegate);
    void AddOnRoundEndedDelegate(OnRoundEndedDelegate onRoundEndedDelegate);
    void RemoveOnRoundEndedDelegate(OnRoundEndedDelegate onRoundEndedDelegate);
    void AddOnTurnStartedDelegate(OnTurnStartedDelegate onTurnStartedDelegate);
    void RemoveOnTurnStartedDelegate(OnTurnStartedDelegate onTurnStartedDelegate);
    void AddOnTurnEndedDelegate(OnTurnEndedDelegate onTurnEndedDelegate);
    void RemoveOnTurnEndedDelegate(OnTurnEndedDelegate onTurnEndedDelegate);
    void AddOnPlayerThinkingPlayDelegate(OnPlayerThinkingPlayDelegate onPlayerThinkingPlayDelegate);
    void RemoveOnPlayerThinkingPlayDelegate(OnPlayerThinkingPlayDelegate onPlayerThinkingPlayDelegate);
    void AddOnPlayerThinkingBidDelegate(OnPlayerThinkingBidDelegate onPlayerThinkingBidDelegate);
    void RemoveOnPlayerThinkingBidDelegate(OnPlayerThinkingBidDelegate onPlayerThinkingBidDelegate);
    void AddOnPlayerThinkingCardDelegate(OnPlayerThinkingCardDelegate onPlayerThinkingCardDelegate);
    void RemoveOnPlayerThinkingCardDelegate(OnPlayerThinkingCardDelegate onPlayerThinkingCardDelegate);
    void AddOnCardsDealtDelegate(OnCardsDealtDelegate onCardsDealtDelegate);
    void RemoveOnCardsDealtDelegate(OnCardsDealtDelegate onCardsDealtDelegate);
    void AddOnCardPlayedDelegate(OnCardPlayedDelegate onCardPlayedDelegate);
    void RemoveOnCardPlayedDelegate(OnCardPlayedDelegate onCardPlayedDelegate);
    void AddOnPlayPlayedDelegate(OnPlayPlayedDelegate onPlayPlayedDelegate);
    void RemoveOnPlayPlayedDelegate(OnPlayPlayedDelegate onPlayPlayedDelegate);
    void AddOnBidPlayedDelegate(OnBidPlayedDelegate onBidPlayedDelegate);
    void RemoveOnBidPlayedDelegate(OnBidPlayedDelegate onBidPlayedDelegate);
    void AddOnBidEndedDelegate(OnBidEndedDelegate onBidEndedDelegate);
    void RemoveOnBidEndedDelegate(OnBidEndedDelegate onBidEndedDelegate);
    void AddOnPlayerLoggedInDelegate(OnPlayerLoggedInDelegate onPlayerLoggedInDelegate);
    void RemoveOnPlayerLoggedInDelegate(OnPlayerLoggedInDelegate onPlayerLoggedInDelegate);
    void AddOnScoreUpdatedDelegate(OnScoreUpdatedDelegate onScoreUpdatedDelegate);
    void RemoveOnScoreUpdatedDelegate(OnScoreUpdatedDelegate onScoreUpdatedDelegate);
    void AddOnPlayerAttributeUpdatedDelegate(OnPlayerAttributeUpdatedDelegate onPlayerAttributeUpdatedDelegate);
    void RemoveOnPlayerAttributeUpdatedDelegate(OnPlayerAttributeUpdatedDelegate onPlayerAttributeUpdatedDelegate);
    void AddOnWaitingForPlayerStartedDelegate(OnWaitingForPlayerStartedDelegate onWaitingForPlayerStartedDelegate);
    void RemoveOnWaitingForPlayerStartedDelegate(OnWaitingForPlayerStartedDelegate onWaitingForPlayerStartedDelegate);
    void AddOnWaitingForPlayerEndedDelegate(OnWaitingForPlayerEndedDelegate onWaitingForPlayerEndedDelegate);
    void RemoveOnWaitingForPlayerEndedDelegate(OnWaitingForPlayerEndedDelegate onWaitingForPlayerEndedDelegate);
    void AddOnSendChatMessageDelegate(OnSendChatMessageDelegate onSendChatMessageDelegate);
    void RemoveOnSendChatMessageDelegate(OnSendChatMessageDelegate onSendChatMessageDelegate);
    void AddOnChatMessageReceivedDelegate(OnChatMessageReceivedDelegate onChatMessageReceivedDelegate);
    void RemoveOnChatMessageReceivedDelegate(OnChatMessageReceivedDelegate onChatMessageReceivedDelegate);
}
