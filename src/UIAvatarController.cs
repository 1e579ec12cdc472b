/*
 * Drives one player's seat panel. It mirrors points, level, name and the bid-versus-wins result
 * into Text fields, and copies the turn timer into an image or slider every frame. It grows and
 * shrinks the panel with a glow through iTween when the player is selected or unselected, and
 * shows a speech bubble that hides itself. iTween reaches playSound, OnAnimationEnds and
 * OnGlowIsSmall by name, so those methods must keep their names and stay on this GameObject. The
 * Name setter records the resting scale, so it has to run before selection or unselect.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIAvatarController : MonoBehaviour {

	private enum States
	{
		idle,
		animating,
	}

	// VARIABLES
	private int lvl;
	private int points;
	private int bid;
	private int won;
	private Vector3 initialScale;
	private string nickname;
	private int id;

	/// <summary>
	/// Guards the scale tween so only one runs at a time; unselectPending queues a shrink that was
	/// requested mid-animation.
	/// </summary>
	private States animationState = States.idle;
	private bool unselectPending;
	public float animsTime;
	public float selectionAnimTime;
	public float selectionScaleIncrement;
	public UITimer timerScript;

	// VECTORS
	[Header("Parts")]
	public GameObject selector;					// El marco ámbar de la imagen.
	public GameObject frameFill;
	public GameObject glow;							// Sutil brillo para destacar un jugador
	public Text tPoints;
	public Text tLvl;
	public Text tName;
	public Image timerImage;
	public Slider timerSlider;
	public Image avatar;
	public Image succesIndicator;
	public Text bet;
	public Text wons;
	public Image firstPlayerIcon;

	public GameObject dialogBubble;
	public Text message;

	[Header("Colors for bets")]
	public Color correct;
	public Color pending;
	public Color error;

	private bool isFirst;
	
	public int Points
	{
		get { return points; }
		set{ points = value;
			tPoints.text = points.ToString(); }
	}
	public int Lvl
	{
		get { return lvl; }
		set { lvl = value;
			tLvl.text = lvl.ToString(); }
	}
	public string Name
	{
		get { return nickname; }
		set { 
			// The scale at this moment becomes the size that unselect returns to and that
			// selection grows from.
			initialScale = this.transform.localScale;
			nickname = value; 
			tName.text = nickname; 
		}
	}
	public int Bid
	{
		get { return bid; }
		set { 
			bid = value;
			bet.text = bid.ToString();
			// Recolors the indicator against the new bid using the current win count.
			fillWins(won);
		}
	}
	public int Won
	{
		get { return won; }
		set { won = value;
			fillWins(won);
		}
	}
	 
	public float Time
	{
		// With a fill image the value becomes its fill amount. Otherwise the slider takes the
		// value and is hidden exactly at 0.
		set{
			if (timerImage != null) {
				timerImage.fillAmount = value;
			} else {
				if(value == 0f){
					timerSlider.gameObject.SetActive(false);
				}else{
					timerSlider.gameObject.SetActive(true);
				}

				timerSlider.value = value;
			}
		}
	}
	public Sprite Avatar
	{
		set { avatar.sprite = value; }
	}

	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	public void SetIsFirst(bool value){
		firstPlayerIcon.gameObject.SetActive(value);
	}
	void Start ()
	{
		glow.SetActive(false);
	}

	void Update ()
	{
		// Polled every frame, so timerScript must be assigned.
		Time = timerScript.GetValueUnit();
	}
	private void fillWins(int amount)
	{
		// Colors by how the wins compare to the bid: with a bid of 2, one win shows pending, two
		// show correct and three show error.
		if (amount < Bid) {
			succesIndicator.color = pending;
		} else if (amount == Bid) {
			succesIndicator.color = correct;
		} else {
			succesIndicator.color = error;
		}

		wons.text = amount.ToString();
	}

	public void selection()
	{
		// A fresh selection drops any queued shrink. A selection requested while a tween runs
		// starts nothing.
		unselectPending = false;
		if (animationState == States.idle) {
			//Mostrar brillo
			glow.SetActive(true);

			animationState = States.animating;
			Hashtable parameters = new Hashtable();
			// With a resting scale of 1 and an increment of 0.2, the panel grows to 1.2 on every
			// axis.
			parameters.Add("scale",initialScale + Vector3.one * selectionScaleIncrement);
			parameters.Add("time",selectionAnimTime);
			parameters.Add("easetype", iTween.EaseType.easeInOutBack);
			parameters.Add("onstart","playSound");
			parameters.Add("onstarttarget", gameObject);
			parameters.Add("oncomplete","OnAnimationEnds");
			parameters.Add("oncompletetarget", gameObject);
			iTween.ScaleTo(gameObject,parameters);


			Hashtable effectHash = new Hashtable();
			// The glow grows to full size alongside the panel.
			effectHash.Add("scale",Vector3.one);
			effectHash.Add("time",selectionAnimTime);
			effectHash.Add("easetype",iTween.EaseType.easeInOutBack);
			iTween.ScaleTo(glow, effectHash);

		}
	}
	public void unselect()
	{
		if (animationState == States.idle) {
			animationState = States.animating;
			Hashtable parameters = new Hashtable();
			parameters.Add("scale",initialScale);
			parameters.Add("time",selectionAnimTime);
			parameters.Add("easetype", iTween.EaseType.easeInOutBack);
			parameters.Add("oncomplete","OnAnimationEnds");
			parameters.Add("oncompletetarget", gameObject);
			iTween.ScaleTo(gameObject,parameters);
			
			Hashtable effectHash = new Hashtable();
			// The glow shrinks to a tenth of its size and is hidden only when that tween
			// completes.
			effectHash.Add("scale",Vector3.one * 0.1f);
			effectHash.Add("time",selectionAnimTime);
			effectHash.Add("easetype",iTween.EaseType.easeInOutBack);
			effectHash.Add("oncomplete","OnGlowIsSmall");
			effectHash.Add("oncompletetarget", gameObject);
			iTween.ScaleTo(glow, effectHash);

		} else {
			// Asked while animating: it shrinks once the animation ends.
			unselectPending = true;
		}
	}

	public void playSound(){
		AudioManager.Instance.playSound(AudioManager.Sound.AVATAR_GROW);
	}

	public void OnAnimationEnds(){
		// The state returns to idle before the queued unselect, so that call starts a tween
		// instead of queuing itself again.
		animationState = States.idle;
		if (unselectPending) {
			unselectPending = false;
			unselect();
		}
	}

	public void OnGlowIsSmall(){

		glow.SetActive(false);
	}
    public void ResetResults()
    {
		// Bid is cleared before Won, so the final indicator color compares zero wins with a zero
		// bid.
		Bid = 0;
		Won = 0;
    }

	public void InitResults(int bet)
	{

		Bid = bet;
	}

	public void UpdateMarker(int bet)
	{
		Bid = bet;
	}

	public void UpdateWonBids()
	{
		// Goes through the setter, so the win label and result color update on each increment.
		Won++;
	}

	public void ShowBubble(string Message){
		message.text = Message;
		dialogBubble.gameObject.SetActive(true);
		// A new message cancels the earlier one's hide, so each stays its full 3 seconds.
		CancelInvoke("HideBubble");
		Invoke("HideBubble", 3f);
	}

	public void HideBubble(){
		message.text = string.Empty;
		dialogBubble.gameObject.SetActive(false);
	}
}
