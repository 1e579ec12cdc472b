/*
 * A serializable record of one owned item with id, class, name, price and thumbnail; its string
 * fields start empty rather than null.
 */
using System;


[Serializable]
public class InventoryItem
{
	private string id = string.Empty;

	private ItemClass itemClass;

	private string name = string.Empty;

	private int price;

	private string thumbnail = string.Empty;

	public string Id
	{
		get
		{
			return this.id;
		}

		set
		{
			this.id = value;
		}
	}

	public ItemClass ItemClass
	{
		get
		{
			return this.itemClass;
		}

		set
		{
			this.itemClass = value;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}

		set
		{
			this.name = value;
		}
	}

	public int Price
	{
		get
		{
			return this.price;
		}

		set
		{
			this.price = value;
		}
	}

	public string Thumbnail
	{
		get
		{
			return this.thumbnail;
		}

		set
		{
			this.thumbnail = value;
		}
	}

	/// <summary>
	/// Each field gets three tabs so it nests under the two-tab line that Inventory.ToString writes
	/// for the item.
	/// </summary>
	public override string ToString()
	{
		return(
			string.Format(
				"" +
				"\t\t\tId={0}\n" +
				"\t\t\tClass={1}\n" +
				"\t\t\tName={2}\n" +
				"\t\t\tPrice={3}\n" +
				"\t\t\tThumbnail={4}",
				this.Id,
				this.ItemClass,
				this.Name,
				this.Price,
				this.Thumbnail
			)
		);
	}
}
