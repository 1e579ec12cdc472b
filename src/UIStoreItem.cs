/*
 * A store entry that displays a product and reports clicks. Populate fills the texts, formats the
 * price and sets whether the button can be pressed. The purchase button raises OnStoreItemClicked
 * with this item, so a listener can read Id and Consumable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStoreItem : MonoBehaviour
{
	public delegate void AttemptingPurchase(UIStoreItem item);
	public event AttemptingPurchase OnStoreItemClicked;

	public Text textName;
	public Text textDescription;
	public Text textPriceValue;
	public Text textPriceCurrency;

	public Button purchaseButton;

	private string id;
	public string Id
	{
		get { return this.id; }
		set { this.id = value; }
	}

	public bool Enabled
	{
		get { return this.purchaseButton.interactable; }
		set { this.purchaseButton.interactable = value; }
	}

	private bool consumable;
	public bool Consumable
	{
		get { return this.consumable; }
		set { this.consumable = value; }
	}

	public void Populate(string id, string name, string description, uint price, string currency, bool enabled = true, bool consumable = true)
	{
		this.Id = id;

		if (textName != null)
		{
			this.textName.text = name;
		}

		if (textDescription != null)
		{
			this.textDescription.text = description;
		}

		if (textPriceValue != null & textPriceCurrency != null)
		{ 
			// Price is an integer in hundredths shown with a comma: 1999 gives "19,99", 100 gives
			// "1,00", and 5 gives "0,05" through the padded branch.
			string t = price.ToString();

			string v, d;
			if (price < 100)
			{
				v = "0";
				d = t.PadLeft(2,'0');
			}
			else
			{
				v = t.Substring(0, t.Length - 2);
				v = v.PadLeft(1, '0');
				d = t.Substring(t.Length - 2, 2);
			}

			textPriceValue.text = string.Format("{0},{1}", v, d);
			textPriceCurrency.text = currency;
		}

		// Applied even when the text fields are missing.
		this.Enabled = enabled;
		this.Consumable = consumable;
	}

	public void OnClickPurchaseButton()
	{
		if (this.OnStoreItemClicked != null)
		{
			this.OnStoreItemClicked(this);
		}
	}
}
