using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A seat at the table, a person (HumanPlayer) or a bot (ABotPlayer). The round asks it for a
/// prediction, a bid or a card, and it answers through its "selected" events. It keeps its hand,
/// its play for the round (with the tricks won) and its score.
/// </summary>
public abstract class APlayer : NetworkBehaviour {

    // Seconds a person has to decide; the server waits a little longer before it calls a stall.
    public const float THINK_PLAY_TIME = 15f;
    public const float THINK_CARD_TIME = 10f;
    public const float THINK_BID_TIME = 15f;

    public delegate void OnPlaySelectedDelegate(Play play);
    public delegate void OnCardSelectedDelegate(Card card);
    public delegate void OnBidSelectedDelegate(BiddedPlay bid);

    private OnPlaySelectedDelegate onPlaySelectedDelegates;
    private OnCardSelectedDelegate onCardSelectedDelegates;
    private OnBidSelectedDelegate onBidSelectedDelegates;

    protected List<Card> cards = new List<Card>();
    protected List<Card> suitableCards = new List<Card>();
    protected Play play;

    [SyncVar]
    private int customId;
    [SyncVar]
    private string nickname;
    [SyncVar]
    private string avatarName;
    [SyncVar]
    private int level;
    [SyncVar]
    private int score;

    private Sprite avatar;
    private bool localPlayer;
    private EPlayerState playerState = EPlayerState.Idle;
    private IGameInterface gameInterface;

    public List<Card> Cards { get { return cards; } set { cards = value; } }
    public List<Card> SuitableCards { get { return suitableCards; } }
    public Play Play { get { return play; } set { play = value; } }
    public EPlayerState PlayerState { get { return playerState; } set { playerState = value; } }
    public int CustomId { get { return customId; } set { customId = value; } }
    public string Nickname { get { return nickname; } set { nickname = value; } }
    public string AvatarName { get { return avatarName; } set { avatarName = value; } }
    public Sprite Avatar { get { return avatar; } set { avatar = value; } }
    public int Level { get { return level; } set { level = value; } }
    public int Score { get { return score; } set { score = value; } }
    public bool LocalPlayer { get { return localPlayer; } set { localPlayer = value; } }

    /// <summary>
    /// The game's interface. Game sets it on the server; elsewhere it is the scene's
    /// AGameInterfaceImpl, found on first use.
    /// </summary>
    public IGameInterface GameInterface {
        get {
            if (gameInterface == null) {
                AGameInterfaceImpl[] impls = FindObjectsOfType<AGameInterfaceImpl>();
                if (impls != null && impls.Length > 0) {
                    gameInterface = impls[0];
                }
            }
            return gameInterface;
        }
        set { gameInterface = value; }
    }

    /***************************************************
     * Game flow, overridden by people and bots
     ***************************************************/

    // A person's nickname comes from the lobby; bots pick theirs in their override.
    public virtual void InitNickName() {
    }

    public virtual void InitGamePlay() {
        score = 0;
        play = null;
        playerState = EPlayerState.Idle;
    }

    public virtual void GetNextPlay(Round round) {
        playerState = EPlayerState.ThinkingPlay;
    }

    public virtual void GetCard(Turn turn) {
        playerState = EPlayerState.ThinkingCard;
    }

    public virtual void GetBidPlay(BiddedRound biddedRound) {
        playerState = EPlayerState.ThinkingBid;
    }

    // The choice made; the subclass hands it to the round through Notifiy*Selected.
    public virtual void OnCardReceived(Card card) {
    }

    public virtual void OnPlayReceived(Play play) {
        this.play = play;
    }

    public virtual void OnBidPlayReceived(BiddedPlay bid) {
        this.play = bid;
    }

    public virtual void AllCardsDealt() {
    }

    public virtual void NotifyReadyToLeaveGame() {
    }

    public void WinTrick() {
        if (play != null) {
            play.WinTrick();
        }
    }

    /// <summary>
    /// Scores the round that ended. An exact prediction earns 10 points plus 5 for each trick won;
    /// a miss loses 5 for each trick over or under, as the card game is traditionally scored. A
    /// gold trump doubles the round's points, the "double punctuation" the table shows whenever gold
    /// is trump (UIGameController.OnRoundStarted).
    /// </summary>
    public virtual void RoundEnded(Card triumph) {
        playerState = EPlayerState.Idle;
        if (play == null) {
            return;
        }
        int points;
        if (play.WonTricks == play.Bet) {
            points = 10 + 5 * play.WonTricks;
        } else {
            points = -5 * Mathf.Abs(play.WonTricks - play.Bet);
        }
        if (triumph != null && triumph.Suit == ECardSuit.gold) {
            points *= 2;
        }
        score += points;
    }

    /***************************************************
     * Selected events: the round and the turn listen here
     ***************************************************/

    public void AddOnPlaySelectedDelegate(OnPlaySelectedDelegate onPlaySelectedDelegate) {
        onPlaySelectedDelegates += onPlaySelectedDelegate;
    }

    public void RemoveOnPlaySelectedDelegate(OnPlaySelectedDelegate onPlaySelectedDelegate) {
        onPlaySelectedDelegates -= onPlaySelectedDelegate;
    }

    public void AddOnCardSelectedDelegate(OnCardSelectedDelegate onCardSelectedDelegate) {
        onCardSelectedDelegates += onCardSelectedDelegate;
    }

    public void RemoveOnCardSelectedDelegate(OnCardSelectedDelegate onCardSelectedDelegate) {
        onCardSelectedDelegates -= onCardSelectedDelegate;
    }

    public void AddOnBidSelectedDelegate(OnBidSelectedDelegate onBidSelectedDelegate) {
        onBidSelectedDelegates += onBidSelectedDelegate;
    }

    public void RemoveOnBidSelectedDelegate(OnBidSelectedDelegate onBidSelectedDelegate) {
        onBidSelectedDelegates -= onBidSelectedDelegate;
    }

    protected void NotifiyCardSelected(Card card) {
        playerState = EPlayerState.Idle;
        if (onCardSelectedDelegates != null) {
            onCardSelectedDelegates(card);
        }
    }

    protected void NotifiyPlaySelected(Play play) {
        // The server's copy of the play is the one that counts the tricks.
        this.play = play;
        playerState = EPlayerState.Idle;
        if (onPlaySelectedDelegates != null) {
            onPlaySelectedDelegates(play);
        }
    }

    protected void NotifiyBidSelected(BiddedPlay bid) {
        this.play = bid;
        playerState = EPlayerState.Idle;
        if (onBidSelectedDelegates != null) {
            onBidSelectedDelegates(bid);
        }
    }

    /***************************************************
     * Dealing to a remote player's own client
     ***************************************************/

    [ClientRpc]
    public void RpcClearCards() {
        if (isLocalPlayer) {
            cards = new List<Card>();
        }
    }

    /// <summary>
    /// One card of the hand dealt; on the owner's client the hand is complete after numCards calls.
    /// </summary>
    [ClientRpc]
    public void RpcAddCard(int suit, int number, int pointValue, int numCards) {
        if (!isLocalPlayer) {
            return;
        }
        cards.Add(new Card((ECardSuit)suit, number, pointValue));
        if (cards.Count >= numCards) {
            AllCardsDealt();
        }
    }
}
