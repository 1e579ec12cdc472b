/*
 * Shows one card of the hand and forwards clicks to the game controller. UpdateCard stores the
 * Card and picks its sprite from a CardsResources component found in the scene by object name.
 * Turning a card shows the sprite for suit none and number 0 at zero alpha; otherwise the card's
 * own sprite shows at full alpha. A click detaches the local player's timer from ClickRandomCard,
 * resets the timer, turns the card, plays a sound and reports the card to the controller.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UICard : MonoBehaviour {

	// attributes
	private ECardSuit suit;
	private int number;

	// logic
	public UIGameController gameController;


	public Image imageCard;
	public Image shadow;
	public Button button;

	private bool alreadySelected = false;

	private Card card;
	private bool isVisible;
	private CardsResources cardsResources;

	public bool AlreadySelected {
		get {
			return alreadySelected;
		}
		set {
			alreadySelected = value;
		}
	}

	public Card Card {
		get {
			return card;
		}
	}

	public bool IsVisible
	{
		get { return isVisible; }
	}

	private CardsResources CardsResources {
		get {
			// The search by name repeats on each access until the object is found, after which the
			// component is cached. With no such object the property returns null and SetSprite
			// changes nothing.
			if(cardsResources == null)
			{
				GameObject cardsResourcesObject = GameObject.Find ("CardsResources");
				if(cardsResourcesObject != null)
				{
					cardsResources = cardsResourcesObject.GetComponent<CardsResources>();
				}
			}

			return cardsResources;
		}
	}

	public void UpdateCard(Card card, bool turnCard) {
		this.card = card;
		UpdateCard (card.Suit, card.Number, turnCard);
	}

	private void UpdateCard(ECardSuit cardSuit, int cardNumber, bool turnCard) {
		suit = cardSuit;
		number = cardNumber;
		SetSprite (turnCard);
	}

	public void SetVisibility(bool visible){
		this.gameObject.SetActive (visible);
	}

	public void SetInteractivity(bool interactable){
		if (button != null) {
			button.interactable = interactable;
		}
	}

	public void SetSprite(bool turnCard)
	{
		CardsResources resource = CardsResources;
		if (resource != null) {
			Sprite sprite;
			if(turnCard){
				sprite = resource.GetCardSprite(ECardSuit.none, 0);
				SetSprite(sprite, false);
			}else{
				sprite = resource.GetCardSprite(suit, number);
				SetSprite(sprite, true);
			}
		}
	}

	public void SetSprite(Sprite sprite, bool visible)
	{
		if (sprite == null) {
			// A missing sprite is only logged; the image is still assigned and tinted.
			TFUtils.TFLog("Problem to load "+number+" of "+suit);
		}
		isVisible = visible;
		imageCard.sprite = sprite;

		Color color = Color.white;
		// Alpha is 1 when visible and 0 otherwise, and the shadow, when present, gets the same
		// color.
		color.a = visible ? 1 : 0;

		if (shadow != null) {
			shadow.color = color;
		}
		imageCard.color = color;
	}

	public void UpdateSprite()
	{
		Color color = Color.white;
		// Reapplies the stored visibility as alpha without touching the sprite.
		color.a = isVisible ? 1 : 0;
		imageCard.color = color;
	}

	public override bool Equals (object obj)
	{
		Card c = obj as Card;

		if (c != null) {
			// A UICard equals a Card with the same suit and number; any other object falls back to
			// the base comparison.
			return suit == c.Suit && number == c.Number;
		}
		return base.Equals (obj);
	}

	public override int GetHashCode ()
	{
		return base.GetHashCode ();
	}

	//click carta
	public void OnCardSelected() {
		if (gameController != null && gameController.localPlayer != null && gameController.localPlayer.timer != null)
		{
			// Unsubscribing first keeps the timer's expiry from clicking a random card after the
			// player has already chosen one.
			gameController.localPlayer.timer.onTimerFinishes -= gameController.ClickRandomCard;
			gameController.localPlayer.timer.Reset();
		}

		AlreadySelected = true;
		// Passing true turns the card, which leaves it transparent.
		SetSprite (true);
		TFMonoBehaviourSingleton<AudioManager>.Instance.playSound(AudioManager.Sound.CLICK_CARD);
		if (gameController != null) {
			gameController.OnCardSelected(this);
		}
	}
}
