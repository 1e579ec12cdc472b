/*
 * Animates one played card on the table with iTween. Start captures the hidden position and two
 * scale vectors. playCard then moves the card to playedPosition and scales it up. moveToWinner
 * sends the card to the winner, shrinks and fades it, and calls PrepareNextTurn on the game
 * controller. When the shrink ends, resetToHiddedPosition puts the card back under this object,
 * small and at the hidden position. It also stores spawnPoint as the target for the next playCard,
 * so playCard uses the zero vector until the first reset has run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIPlayedCardsAnimation : MonoBehaviour {

    public float winAnimationTime;
    public float playCardAnimationTime;
    public GameObject card;
    public Transform avatarCenter;

    private Vector3 bigScale;
    private Vector3 smallScale;
    private Vector3 playedPosition;
    private Vector3 hiddedPosition;

    public Image cardImage;
    public Image shadowImage;

    /// <summary>
    /// Multiplied by Vector3.one in Start, so the values must be set before Start runs. Changing
    /// them later has no effect.
    /// </summary>
    public float hiddedScale = 0.1f;

    public float playedScale = 0.8f;

    private GameObject gameController;

    /// <summary>
    /// These setters are write-only. Their values are read only when the win and reset tweens are
    /// built.
    /// </summary>
    public GameObject UIGameController {
        set {
            gameController = value;
        }
    }

    private Vector3 winnerPosition;

    public Vector3 WinnerPosition {
        set {
            winnerPosition = value;
        }
    }

    private Vector3 spawnPoint;

    public Vector3 SpawnPoint {
        set {
            spawnPoint = value;
        }
    }

    // Use this for initialization
    void Start () {
        // The card is returned to this local position after each win animation.
        hiddedPosition = avatarCenter.localPosition;
        bigScale = Vector3.one * playedScale;
        smallScale = Vector3.one * hiddedScale;
    }
	
	public void moveToWinner() {
        // Reparenting the card to this object's parent lets winnerPosition be read in the parent's
        // local space. Making it the first sibling draws it behind its new siblings in the UI.
        card.transform.SetParent(this.transform.parent);
        card.transform.SetAsFirstSibling();
        Hashtable hash = new Hashtable();
        hash.Add("position",winnerPosition);
        hash.Add("time", winAnimationTime);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.easeOutQuad);
        // PrepareNextTurn is called on the controller when the move ends. This relies on
        // UIGameController having been set beforehand.
        hash.Add("oncompletetarget", gameController);
        hash.Add("oncomplete", "PrepareNextTurn");
        iTween.MoveTo(card, hash);
        hash = new Hashtable();
        hash.Add("scale", smallScale);
        hash.Add("time", winAnimationTime);
        hash.Add("looptype", iTween.LoopType.none);
        hash.Add("easetype", iTween.EaseType.easeInOutQuart);
        hash.Add("onstart", "playSoundFold");
        hash.Add("onstarttarget", this.gameObject);
        hash.Add("oncompletetarget", this.gameObject);
        // resetToHiddedPosition is called on this object when the shrink ends.
        hash.Add("oncomplete", "resetToHiddedPosition");
        
        iTween.ScaleTo(card, hash);
        hash = new Hashtable();
        hash.Add("from", 1.0f);
        hash.Add("to", 0.0f);
        // The fade runs from 30% to 80% of winAnimationTime. With a 1-second win animation, it
        // fades from 0.3s to 0.8s, before the shrink finishes.
        hash.Add("delay", winAnimationTime*0.3f);
        hash.Add("time", winAnimationTime * 0.50f);
        hash.Add("easetype", iTween.EaseType.easeInOutQuart);
        hash.Add("onupdate", "changeOpacity");
        hash.Add("onupdatetarget", this.gameObject);
        iTween.ValueTo(card, hash);
    }

    void changeOpacity(float value) {
        // Both images receive the card image's colour with only the alpha changed.
        Color newColor = cardImage.color;
        newColor.a = value;
        cardImage.color = newColor;
        shadowImage.color = newColor;
    }

    public void playCard() {
        Hashtable hash = new Hashtable ();
        hash.Add("position", playedPosition);
        hash.Add ("time", playCardAnimationTime);
        hash.Add ("islocal", true);
        hash.Add ("easetype", iTween.EaseType.easeOutQuad);
        iTween.MoveTo (card, hash);
        hash = new Hashtable ();
        hash.Add ("scale", bigScale);
        hash.Add ("time", playCardAnimationTime);
        hash.Add ("looptype", iTween.LoopType.none);
        hash.Add ("easetype", iTween.EaseType.easeInOutQuart);
        hash.Add("onstart", "playSoundDeal");
        hash.Add("onstarttarget", this.gameObject);
        iTween.ScaleTo (card, hash);
	}

    public void playSoundDeal() {
        // The int overload of Random.Range excludes its upper bound, so the result is 1 to 4, one
        // for each deal sound.
        int randomResult = Random.Range(1, 5);
        AudioManager.Sound randomSound;
        switch(randomResult) {
            case 1:
                randomSound = AudioManager.Sound.DEAL_CARD_1;
                break;

            case 2:
                randomSound = AudioManager.Sound.DEAL_CARD_2;
                break;

            case 3:
                randomSound = AudioManager.Sound.DEAL_CARD_3;
                break;

            case 4:
            default:
                randomSound = AudioManager.Sound.DEAL_CARD_4;
                break;
        }
        AudioManager.Instance.playSound(randomSound);
    }

    public void playSoundFold() {
        AudioManager.Instance.playSound(AudioManager.Sound.FOLD);
    }

    public void resetToHiddedPosition() {
        // The next playCard moves the card to spawnPoint. Opacity is not touched here.
        playedPosition = spawnPoint;
        card.transform.SetParent(this.transform);
        card.transform.SetAsFirstSibling();
        
        card.transform.localScale = smallScale;
        card.transform.localPosition = hiddedPosition;
    }
}
