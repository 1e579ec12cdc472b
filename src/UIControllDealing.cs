/*
 * Animates dealing cards to the table round by round. deal builds the table for the current player
 * count, choosing which card objects and waypoints represent the other players, then moves the own
 * card to its waypoint and shrinks the others toward theirs with staggered iTween tweens. The
 * tween on the last other card calls deal again when it ends, so rounds repeat until dealedCards
 * reaches numCardsToDeal, after which hideCards drops the own card and asks the grandparent object
 * to raise the hand. Start must run before the first deal, because it caches the start position
 * and scale every round resets to.
 */
using UnityEngine;
using System.Collections;

public class UIControllDealing : MonoBehaviour {

    [Header("Times")]
    public float dealACardTime;
    public float delayBetwenCards;

    [Header("Cards")]
    public GameObject handCard;
    public GameObject[] cards;

    [Header("Waypoints")]
    public GameObject[] waypoints;

    [Header("Card back")]
    public CardsResources cardsResources;

    /// <summary>
    /// Total seats including this player; createTable sizes its arrays from it.
    /// </summary>
    private int numPlayers;
    public int NumCardsToDeal
    {
        set
        {
            numCardsToDeal = value;
        }
    }
    public int NumPlayers {
        set {
            numPlayers = value;
        }
    }

    /// <summary>
    /// Rounds dealt so far, counted when the last card's tween of a round is set up.
    /// </summary>
    private int dealedCards;
    public int DealedCards
    {
        set
        {
            dealedCards = value;
        }
    }
    
    private int numCardsToDeal;
    private GameObject[] currentPlayers;
    private GameObject[] currentWp;
    /// <summary>
    /// Start position and scale of cards[0], shared by every card at the start of each round.
    /// </summary>
    private Vector3 origin;
    private Vector3 originalScale;

    void Awake()
    {
        dealedCards = 0;
    }
    //// Use this for initialization
    void Start () {
        origin = cards[0].transform.localPosition;
        handCard.SetActive(false);
        originalScale = cards[0].transform.localScale;  
    }

    void OnEnable()
    {
        // Each active child Image is given the sprite returned for suit none and value 0.
        UnityEngine.UI.Image[] images = GetComponentsInChildren<UnityEngine.UI.Image>();
        foreach (UnityEngine.UI.Image image in images)
        {
            Sprite backsprite = cardsResources.GetCardSprite(ECardSuit.none, 0);
            image.sprite = backsprite;
        }
    }

    public void deal()
    {
        createTable();
        // Reached again from the last tween's oncomplete, so this test is what ends the dealing
        // loop.
        if (this.dealedCards < numCardsToDeal) {
            dealOwn();
			dealOthers ();
            
		} else {
            this.hideCards();
		}
    }

    /// <summary>
    /// Sets both counts and starts dealing; dealedCards is not reset here, only by Awake or
    /// hideCards.
    /// </summary>
    public void deal(int players, int cards)
    {
        numPlayers = players;
        numCardsToDeal = cards;
        deal();
    }

    private void dealOwn()
    {
        // Snapped back so every round's own card flies from the same spot.
        cards[0].transform.localPosition = origin;
        Hashtable param = new Hashtable();
        param.Add("position", waypoints[0].transform.localPosition);
        param.Add("time", dealACardTime);
        param.Add("delay", 0);
        param.Add("islocal", true);
        param.Add("looptype", iTween.LoopType.none);
        param.Add("easetype", iTween.EaseType.easeInOutQuart);
        // The hand card appears once the own card reaches its waypoint.
        param.Add("oncomplete", "showHand");
        param.Add("oncompletetarget", this.gameObject);
        param.Add("onstart", "playSound");
        param.Add("onstarttarget", this.gameObject);
        iTween.MoveTo(cards[0], param);
    }

    public void showHand()
    {
        handCard.SetActive(true);
    }

    private void createTable()
    {
        // One slot per other player; a numPlayers below 1 gives a negative size and the allocation
        // throws.
        currentPlayers = new GameObject[numPlayers-1];
        currentWp = new GameObject[numPlayers-1];
       
        int current = 0;
        switch (numPlayers)
        {
            case 5:
                for (int i = 0; i < cards.Length; i++)
                {
                    // With five players and eight cards, indices 0, 1, 2 and 7 are skipped, so
                    // cards 3 to 6 fill the four slots.
                    if (i != 0 && i != 1 && i != 2 && i != 7)
                    {
                        currentPlayers[current] = cards[i];                        
                        currentWp[current] = waypoints[i];
                        current++;
                    }
                }
                break;
            case 6:
                for (int i = 0; i < cards.Length; i++)
                {
                    // With six players, cards 3 to 7 fill the five slots, given eight cards.
                    if (i != 0 && i != 1 && i != 2 )
                    {
                        currentPlayers[current] = cards[i];
                        currentWp[current] = waypoints[i];
                        current++;
                    }
                }
                break;
            case 7:
            case 8:
            default:
                // Other counts take consecutive cards from index 1: with 8 players, cards 1 to 7;
                // with 3 players, cards 1 and 2.
                for (int i = 0 ; i < Mathf.Min(cards.Length, currentPlayers.Length) ; i++)
                {
                    currentPlayers[i] = cards[i+1];
                    currentWp[i] = waypoints[i+1];
                }
                break;
        }
        // Each chosen card is reset to the own card's start position and size before it moves.
        foreach (GameObject card in currentPlayers)
        {
            card.transform.localPosition = origin;
            card.transform.localScale = originalScale;
        }
    }

    private void dealOthers()
    {
        int current = 0;
        foreach (GameObject card in currentPlayers)
        {
            Hashtable paramPos = new Hashtable();
            paramPos.Add("position", currentWp[current].transform.localPosition);
            paramPos.Add("time", dealACardTime);
            // Cards leave 0.1 s apart after the own card: the first other card waits 0.1 s, the
            // third 0.3 s.
            paramPos.Add("delay", 0.1 * (current + 1));
            paramPos.Add("islocal", true);
            paramPos.Add("looptype", iTween.LoopType.none);
            paramPos.Add("easetype", iTween.EaseType.easeInOutQuart);
            iTween.MoveTo(card, paramPos);

            Hashtable paramScale = new Hashtable();
            // Shrinks to a tenth of unit scale while it moves, not relative to its current size.
            paramScale.Add("scale", Vector3.one * 0.1f);
            paramScale.Add("time", dealACardTime);
            paramScale.Add("delay", 0.1 * (current + 1));
            paramScale.Add("looptype", iTween.LoopType.none);
            paramScale.Add("easetype", iTween.EaseType.easeInOutQuart);
            paramScale.Add("onstart", "playSound");
            paramScale.Add("onstarttarget", this.gameObject);
            // Only the last card counts the round and chains the next deal; with a single player
            // the array is empty, so no round is counted and deal is not called again.
            if (current == currentPlayers.Length-1)
            {
				this.dealedCards++;
                paramScale.Add("oncomplete", "deal");
                paramScale.Add("oncompletetarget", this.gameObject);
            }
            iTween.ScaleTo(card, paramScale);
            current++;
        }
    }

    public void playSound()
    {
        // The int overload of Random.Range excludes its maximum, giving 1 to 4, one per sound.
        int playedSound = Random.Range(1, 5);
        AudioManager.Sound sound;
        switch (playedSound)
        {
            case 1:
                sound = AudioManager.Sound.DEAL_CARD_1;
                break;

            case 2:
                sound = AudioManager.Sound.DEAL_CARD_2;
                break;

            case 3:
                sound = AudioManager.Sound.DEAL_CARD_3;
                break;

            case 4:
            default:
                sound = AudioManager.Sound.DEAL_CARD_4;
                break;
        }
        AudioManager.Instance.playSound(sound);		
	}

    private void hideCards()
    {
        // Reset so a later deal starts a fresh sequence of rounds.
        dealedCards = 0;
        handCard.SetActive(false);
        Hashtable paramPos = new Hashtable();
        // MoveAdd shifts the own card 200 units down in local y from wherever it is.
        paramPos.Add("y", -200);
        paramPos.Add("time", 1);
        paramPos.Add("delay", 0);
        paramPos.Add("islocal", true);
        paramPos.Add("looptype", iTween.LoopType.none);
        paramPos.Add("easetype", iTween.EaseType.easeInBack);
        paramPos.Add("oncomplete", "HandCardsRise");
        // The callback goes to the grandparent of this object, so it must implement HandCardsRise.
        paramPos.Add("oncompletetarget", this.gameObject.transform.parent.transform.parent.gameObject);
        iTween.MoveAdd(cards[0], paramPos);
    }
}
