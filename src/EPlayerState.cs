/// <summary>
/// What a player is deciding, kept so that a bot that takes a seat over can resume it.
/// </summary>
public enum EPlayerState {
    Idle,
    ThinkingPlay,
    ThinkingCard,
    ThinkingBid,
}
