/*
 * One selectable background in a toggle list, which can also be offered for sale with a price.
 * Init stores the id, title and price behind the Id, Tittle and Price getters. It also updates the
 * thumbnail, both labels, toggle interactivity and the buy button, and joins the toggle group.
 * OnSelect sends the item to OnSelectingBackground subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBackgroundItem : MonoBehaviour {
	
	public delegate void SelectingBackground(UIBackgroundItem background);
	public event SelectingBackground OnSelectingBackground;

	private string id;
	private int price;
    private string title;

    [Header("Parts")]
    public Image thumbnail;
	public Toggle toggle;
	public Text titleLabel;

	[Header("Button")]
	public Button buyButton;
	public Text priceLabel;
	public bool isOnSale = true;


	public string Id{
		get { return id; }
	}
    public int Price
    {
        get { return price; }
    }

    public string Tittle
    {
        get { return title; }
    }

    public void Init(string id, string title, bool isEnabled, Sprite sprite, int amount, bool isOnSale, ToggleGroup toggleGroup){
		this.id				= id;
		toggle.interactable = isEnabled;

		// Without a sprite the existing thumbnail stays.
		if (sprite != null) {
			thumbnail.sprite	= sprite;
		}

        price = amount;
		priceLabel.text = amount.ToString();
		this.isOnSale = isOnSale;
        buyButton.gameObject.SetActive(isOnSale);
        if (toggle != null)
        {
			toggle.group = toggleGroup;
		}

        this.title = title;
        titleLabel.text = title;
	}

	public void OnSelect()
	{
		if (OnSelectingBackground != null) {
			OnSelectingBackground(this);
		}
	}
}
