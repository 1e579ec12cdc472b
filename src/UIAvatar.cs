/*
 * One avatar choice in a toggle list, which can also be offered for sale. Init sets its id,
 * whether it can be toggled, its thumbnail, its price text and the buy button's visibility, and
 * joins the given toggle group. OnSelect passes the item to OnSelectingAvatar subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAvatar : MonoBehaviour {

	public delegate void SelectingAvatar(UIAvatar avatar);
	public event SelectingAvatar OnSelectingAvatar;

	private string id;
	private int price;

	public Image thumbnail;
	public Toggle toggle;

	[Header("Shop")]
	public Button buyButton;
	public Text prize;
	public bool isOnSale = true;

	public string Id{
		get { return id; }
	}

	public int Price{
		get { return price; }
	}

	public void Init(string id ,bool isEnabled, Sprite sprite, int amount, bool isOnSale, ToggleGroup toggleGroup){
		this.id				= id;
		toggle.interactable = isEnabled;

		// A null sprite keeps whatever thumbnail the object already shows.
		if (sprite != null) {
			thumbnail.sprite	= sprite;
		}

		price = amount;
		prize.text = amount.ToString();
		this.isOnSale = isOnSale;
		buyButton.gameObject.SetActive(isOnSale);

		if (toggle != null) {
			toggle.group = toggleGroup;
		}
	}

	public void OnSelect()
	{
		if (OnSelectingAvatar != null) {
			OnSelectingAvatar(this);
		}
	}
}
