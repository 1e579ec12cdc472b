/*
 * Animates the player's hand of UI cards between an off-screen point, a collapsed fan and an
 * expanded row. rise gathers the visible cards, moves them up from the out waypoint and rotates
 * them into a fan; expand moves them to the expanded waypoints and straightens them; collapse
 * moves them out, and the first card's tween then calls rise to bring the hand back fanned. state
 * is animation while tweens run and becomes collapsed or expanded from iTween completion
 * callbacks, and switchHandPosition only acts outside animation. orderedCards is filled only by
 * rise, so expand does nothing until rise has run once.
 */
using UnityEngine;
using System.Collections;

public class UIHandAnimations : MonoBehaviour {

    /// <summary>
    /// Degrees between neighbouring cards in the fan built by open.
    /// </summary>
    public float cardsSeparationDegrees;
	public float pairHandInclination;
	public float oddPairInclination;
    public GameObject cardContainer;
    public GameObject[] cards;
    public Color disabledColor;
    /// <summary>
    /// Visible cards packed at the front, nulls after; rebuilt by GetCurrentCards.
    /// </summary>
    private GameObject[] currentCards;
    private int currentCardsNumber;
    /// <summary>
    /// Snapshot of the visible cards taken by rise and used by every later move.
    /// </summary>
    private GameObject[] orderedCards;

    /// <summary>
    /// animation blocks switchHandPosition until a completion callback sets one of the other two
    /// states.
    /// </summary>
    private enum HandState
    {
        expanded,
        collapsed,
        animation
    };

    [Header("Waypoints")]
    public Transform handWp;
    public Transform outWp;
    public Transform[] expandedWps;

    [Header("Times")]
    public float riseTime;
    public float expandTime;
    public float colapseTime;

	private HandState state = HandState.collapsed;
	
	/// <summary>
	/// open starts riseTime/2 − 0.3 s in: with riseTime 2 it starts at 0.7 s, before the 1 s climb
	/// ends.
	/// </summary>
	public void rise() 
	{
        //Reordena las cartas de forma que siempre se mueven en el mismo orden
		ReorderCards();
        //Pone las cartas abajo y las sube hasta "tenerlas en mano"
        up();
        //Desplega las cartas  
        open(riseTime / 2 - 0.3f);
    }

    private void up()
    {
        // Stays animation until the first open rotation completes and sets collapsed.
        state = HandState.animation;
        foreach (GameObject card in orderedCards)
        {
            if (card != null)
            {
                // Each card is snapped to the out waypoint first, so the climb always starts
                // off-screen.
                card.transform.localPosition = outWp.localPosition;
                Hashtable param = new Hashtable();
                param.Add("position", handWp.localPosition);
                param.Add("time", riseTime / 2);
                param.Add("islocal", true);
                param.Add("easetype", iTween.EaseType.easeOutQuad);
                iTween.MoveTo(card, param);
            }
        }
		foreach (GameObject current in cards) 
		{
			// The second child of each card is taken as its button holder, so every card needs at
			// least two children.
			GameObject cardButton = current.transform.GetChild (1).gameObject;

			if (cardButton != null) {
				UnityEngine.UI.Button button = cardButton.GetComponentInChildren <UnityEngine.UI.Button> ();
				if (button != null) {
					UnityEngine.UI.ColorBlock colorProps = button.colors;
					// Disabled buttons are shown in white while the hand is only risen; correctArc
					// applies disabledColor when interaction is on.
					colorProps.disabledColor = Color.white;
					button.colors = colorProps;
				}
			}

		}
    }

    private void open(float delay)
    {
        bool musicPlayed = false;
        int i = 1;
        foreach(GameObject card in orderedCards)
        {
            if(card != null)
            {
				card.transform.rotation = Quaternion.Euler (Vector3.zero);
				// Recounts visible cards on each pass; currentCardsNumber sets the fan width.
				GetCurrentCards ();
                Hashtable param = new Hashtable();
				if (currentCardsNumber % 2 == 0) {
					// Both branches use one formula, centring the fan on 0: with 10° spacing, 3
					// cards get −10, 0, 10 and 4 cards −15, −5, 5, 15.
					param.Add( "z",cardsSeparationDegrees * (i - 1) - cardsSeparationDegrees * 0.5 * (currentCardsNumber - 1));

				} else {
					param.Add("z",  cardsSeparationDegrees*(i - 1) - cardsSeparationDegrees*0.5*(currentCardsNumber-1));
				}
                param.Add("time",riseTime);
                param.Add("delay", delay);
                param.Add("easetype", iTween.EaseType.easeOutBack);
                // Only the first card's tween plays the hand sound.
                if (!musicPlayed)
                {
                    param.Add("onstart", "playSound");
                    param.Add("onstarttarget", this.gameObject);
                    musicPlayed = true;
                }
                // Every card reports completion, so the state becomes collapsed when the first one
                // ends.
                param.Add("oncomplete", "SetCollapsedState");
                param.Add("oncompletetarget", this.gameObject);
                iTween.RotateTo(card, param);
            }
            i++;
        }
    }

    private void ReorderCards()
    {
        // Copies exactly eight slots, so cards must have at least eight entries.
        orderedCards = new GameObject[cards.Length];
        GetCurrentCards();
        orderedCards[0] = currentCards[0];
        orderedCards[1] = currentCards[1];
        orderedCards[2] = currentCards[2];
        orderedCards[3] = currentCards[3];
        orderedCards[4] = currentCards[4];
        orderedCards[5] = currentCards[5];
        orderedCards[6] = currentCards[6];
        orderedCards[7] = currentCards[7];

        foreach (GameObject card in orderedCards)
        {
            if (card != null)
            {
                // Each card in turn becomes first sibling in its parent, leaving the first visible
                // card last among them and drawn on top of the others.
                card.transform.SetAsFirstSibling();
            }
        }
    }

    private void GetCurrentCards()
    {
        // Visible cards go to the front in their cards order; hidden ones leave no gap.
        currentCards = new GameObject[cards.Length];
        currentCardsNumber = 0;

        int i = 0;
        foreach (GameObject card in cards)
        {
            // Every entry of cards must carry a UICard.
            if(card.GetComponent<UICard>().IsVisible)
            {
                currentCards[i] = card;
                currentCardsNumber++;
                i++;
            }
        }
    }

	/// <summary>
	/// The straightening rotation waits expandTime/2 − 0.6 s, e.g. 0.4 s for an expandTime of 2.
	/// </summary>
	public void expand(bool isInteractionMoment) 
	{
		this.goToWp ();
        this.correctArc(expandTime / 2 - 0.6f, isInteractionMoment);
	}

	private void goToWp()
	{
		// The first ordered card goes to expandedWps[7], the next to 6, and so on, so eight
		// waypoints are needed.
		int i = 7;
        if (orderedCards == null)
            return;
		state = HandState.animation;
		foreach (GameObject card in orderedCards) 
		{
			if (card != null) {                
				// Declared inside the loop, so it is false for every card and each card's tween
				// gets the playSound callback.
				bool musicPlayed = false;

                iTween[] tweens = card.GetComponents<iTween>();
                foreach(iTween tween in tweens)
                { 
                    // Running tweens on the card are destroyed so an earlier rise or collapse no
                    // longer moves it.
                    Destroy(tween);
				}

                RectTransform lastTransform = card.transform.GetChild(card.transform.childCount - 1).GetComponent<RectTransform>();
                float separation = 0f;
                if (lastTransform != null)
                {
                    // Thirty percent of the last child's width times (visible count − 1) is added
                    // to every x: width 100 with 3 cards shifts the whole row 60 units right.
                    separation = lastTransform.rect.width * 0.3f;                    
                }
                Vector3 wp = new Vector3(expandedWps[i].localPosition.x + separation * (currentCardsNumber - 1), expandedWps[i].localPosition.y, expandedWps[i].localPosition.z);
                Hashtable param = new Hashtable();
                param.Add("position", wp);
                param.Add("time", expandTime / 2);
				param.Add ("islocal", true);
				param.Add("easetype", iTween.EaseType.easeInOutExpo);
                if (!musicPlayed)
                {
                    param.Add("onstart", "playSound");
                    param.Add("onstarttarget", this.gameObject);
                    musicPlayed = true;
                }
                iTween.MoveTo(card, param);
			}
			i--;
		}
	}
	private void correctArc(float delay, bool isInteractionMoment) 
	{
        if (orderedCards == null)
            return;
        foreach (GameObject card in orderedCards) {
			if (card != null) {
				Hashtable param = new Hashtable();
				// Straightens each card; every card's completion sets the expanded state.
				param.Add ("z", 0.0f);
				param.Add ("time", expandTime);
                param.Add("delay", delay);				
                param.Add("easetype", iTween.EaseType.easeInOutExpo);
                param.Add ("oncomplete", "SetExpandedState");
                param.Add ("oncompletetarget", this.gameObject);
                iTween.RotateTo (card, param);
                // When interaction is allowed, disabled buttons show disabledColor instead of the
                // white set by up.
                if (isInteractionMoment)
                {
                    GameObject cardButton = card.transform.GetChild(1).gameObject;

                    if (cardButton != null)
                    {
                        UnityEngine.UI.Button button = cardButton.GetComponentInChildren<UnityEngine.UI.Button>();
                        if (button != null)
                        {
                            UnityEngine.UI.ColorBlock colorProps = button.colors;
                            colorProps.disabledColor = disabledColor;
                            button.colors = colorProps;
                        }
                    }
                }
			}
		}
    }
    public void collapse()
    {
        goOut();
    }

        private void goOut()
		{
            // Only the first card gets the sound and the rise callback; the rest move silently.
            bool musicPlayed = false;
            state = HandState.animation;
			int i = 0;
			foreach (GameObject card in orderedCards) 
			{
				if (card != null) {
					Hashtable param = new Hashtable();
					param.Add ("position", outWp.localPosition);
					param.Add ("time", riseTime / 2);
					param.Add ("islocal", true);
					param.Add("easetype", iTween.EaseType.easeOutQuad);
                    if (!musicPlayed)
                    {
                        param.Add("onstart", "playSound");
                        param.Add("onstarttarget", this.gameObject);
                        // When the cards are out of view, rise runs again, which brings the hand
                        // back up collapsed. The cards move together, so the first one calls it once.
                        param.Add("oncomplete", "rise");
                        param.Add("oncompletetarget", this.gameObject);
                        musicPlayed = true;
                    }
                    iTween.MoveTo(card, param);
				}
				i++;
			}
		}

    /// <summary>
    /// Jumps every card in cards, visible or not, to the out waypoint's world position at once,
    /// with no tween and no state change.
    /// </summary>
    public void hide()
    {        
        foreach (GameObject card in cards)
        {            
            card.transform.position = outWp.position;
        }
    }

    /// <summary>
    /// Called by name through iTween completion, which reaches private methods too.
    /// </summary>
    private void SetCollapsedState()
    {
        this.state = HandState.collapsed;
    }

    private void SetExpandedState()
    {
        this.state = HandState.expanded;
    }

	public void switchHandPosition(){
		// Input during any tween is ignored, so moves cannot overlap.
		if (this.state != HandState.animation) {
			if (state == HandState.expanded) {
				collapse ();
			} else {
                // From collapsed the hand expands without interaction, keeping the white disabled
                // colour.
                expand(false);
			}
		}
	}

    public void playSound()
    {
        AudioManager.Instance.playSound(AudioManager.Sound.OPEN_HAND);
    }
	
}
