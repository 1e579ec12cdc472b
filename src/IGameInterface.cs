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
    void WaitingForPlayerStarted(APlayer player);
    void WaitingForPlayerEnded(APlayer player);
    void ReceiveChatMessage(string playerName, string message);

    void AddOnPlayReceivedDelegate(OnPlayReceivedDelegate onPlayReceivedDelegate);
    void RemoveOnPlayReceivedDelegate(OnPlayReceivedDelegate onPlayReceivedDelegate);
    void AddOnBidReceivedDelegate(OnBidReceivedDelegate onBidReceivedDelegate);
    void RemoveOnBidReceivedDelegate(OnBidReceivedDelegate onBidReceivedDelegate);
    void AddOnCardReceivedDelegate(OnCardReceivedDelegate onCardReceivedDelegate);
    void RemoveOnCardReceivedDelegate(OnCardReceivedDelegate onCardReceivedDelegate);
    void AddOnDealAnimationsEndedDelegate(OnDealAnimationsEndedDelegate onDealAnimationsEndedDelegate);
    void RemoveOnDealAnimationsEndedDelegate(OnDealAnimationsEndedDelegate onDealAnimationsEndedDelegate);
    void AddOnRoundEndedDelegate(OnRoundEndedDelegate onRoundEndedDelegate);
    void RemoveOnRoundEndedDelegate(OnRoundEndedDelegate onRoundEndedDelegate);
    void AddOnTurnEndedDelegate(OnTurnEndedDelegate onTurnEndedDelegate);
    void RemoveOnTurnEndedDelegate(OnTurnEndedDelegate onTurnEndedDelegate);
    void AddOnSendChatMessageDelegate(OnSendChatMessageDelegate onSendChatMessageDelegate);
    void RemoveOnSendChatMessageDelegate(OnSendChatMessageDelegate onSendChatMessageDelegate);
}
