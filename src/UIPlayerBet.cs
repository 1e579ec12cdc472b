/*
 * Shows one player's bet: assigning Player activates the row, copies the avatar's name and resets
 * the bet display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerBet : MonoBehaviour
{
	public Color enabledColor;
	public Color disabledColor;

	public Text name_txt;
	public Text number_txt;

	public Image image;

	private UIPlayer player;
	private string nickname;
	private int bet;

	public UIPlayer Player
	{
		get { return this.player; }
		set 
		{ 
			this.gameObject.SetActive (true);
			this.player = value; 
			this.Nickname = this.player.avatar.Name;
			this.resetBet ();
		}
	}

	public string Nickname 
	{
		get{ return this.nickname; }
		set { this.nickname = value; this.name_txt.text = this.nickname; }
	}

	public int Bet 
	{
		get { return this.bet; }
		set { this.bet = value; this.number_txt.text = this.bet.ToString(); this.image.color = enabledColor; }
	}

	void Start ()
	{
	}

	public void resetBet()
	{
		this.Bet = 0;
		// Must follow the Bet assignment, whose setter writes "0" and the enabled color; the reset
		// state then shows "-" in the disabled color.
		this.number_txt.text = "-";
		this.image.color = disabledColor;
	}
}
