using UnityEngine;
using PlayFab.ClientModels;
using System.Collections.Generic;
using SmartLocalization;

/// <summary>
/// The purpose of this class is to enclose all
/// catalog-related logic and gather it in a 
/// only accessible place. Most of the methods must
/// be accessed in MonoBehaviour instance classes, like
/// MainMenuManager or BuyManager.
/// </summary>
public class PlayfabCatalog : MonoBehaviour
{

    #region Filter CatalogItems public methods

	/// <summary>
	/// Filters the catalog items list, as per a given ItemClass.
	/// </summary>
	/// <returns>The filtered list, containing only those items of a given class.</returns>
	/// <param name="catalog">Catalog Items List.</param>
	/// <param name="itemClass">The ItemClass to filter by.</param>
	public static List<CatalogItem> FilterByClass(List<CatalogItem> catalog, ItemClass itemClass)
	{
		string itemClassStr = itemClass.ToString();
		List<CatalogItem> instances = new List<CatalogItem> ();
		foreach (CatalogItem item in catalog)
		{
			// Compares names as strings, so the item's class text must exactly match the enum
			// member name, case included.
			if (item.ItemClass.ToString().Equals(itemClassStr))
			{
				instances.Add (item);
			}
		}

		return instances;
	}

    /// <summary>
    /// Searchs an item in the list by its ID.
    /// </summary>
    /// <returns>The catalog item.</returns>
    /// <param name="catalogItems">Catalog items.</param>
    /// <param name="id">The Item ID.</param>
    public static CatalogItem SearchById(List<CatalogItem> catalogItems, string id)
    {
        bool found = false;
        int i = 0;

        // Linear scan that returns the first match, so duplicate IDs resolve to the earliest item;
        // a null ItemId would throw.
        while (!found && i < catalogItems.Count)
        {
            if (catalogItems[i].ItemId.Equals(id))
            {
                found = true;
            }
            else
            {
                i++;
            }
        }

        // Null means there was no match, and an empty list also gives null.
        return found ? catalogItems[i]: null;
    }

    #endregion

    #region Filter InventoryItems public methods

	/// <summary>
	/// Filters the inventory items list, as per a given ItemClass.
	/// </summary>
	/// <returns>The filtered list, containing only those items of a given class.</returns>
	/// <param name="inventory">Catalog Items List.</param>
	/// <param name="itemClass">The ItemClass to filter by.</param>
	public static List<InventoryItem> FilterByClass(List<InventoryItem> inventory, ItemClass itemClass)
	{
		string itemClassStr = itemClass.ToString();
		List<InventoryItem> instances = new List<InventoryItem> ();
		foreach (InventoryItem item in inventory)
		{
			if (item.ItemClass.ToString().Equals(itemClassStr))
			{
				instances.Add (item);
			}
		}

		return instances;
	}

    /// <summary>
    /// Searchs an item in the inventory by its ID.
    /// </summary>
    /// <returns>The item in the inventory.</returns>
    /// <param name="inventoryItems">Catalog items.</param>
    /// <param name="id">The Item ID.</param>
    public static InventoryItem SearchById(List<InventoryItem> inventoryItems, string id)
    {
        bool found = false;
        int i = 0;

        // Same scan as the catalog version, but matching on InventoryItem.Id.
        while (!found && i < inventoryItems.Count)
        {
            if (inventoryItems[i].Id.Equals(id))
            {
                found = true;
            }
            else
            {
                i++;
            }
        }

        return found ? inventoryItems[i] : null;
    }

    #endregion

    #region Sort CatalogItems public methods

    /// <summary>
    /// Sorts the Catalog items by price.
    /// </summary>
    /// <returns>The catalog items list sorted by price.</returns>
    /// <param name="catalog">Catalog to be sorted.</param>
    /// <param name="currency">The currency that makes the item available to be bought.</param>
    /// <param name="ascendent">If set to <c>true</c> 
    /// the list gets sorted in ascendant order.
    /// Otherwise, it is sorted descending.</param>
	public static List<CatalogItem> SortByPrice(List<CatalogItem> catalog, Currency currency, bool ascendent)
	{
        // Store the currency as a string
		string currencyStr = currency.ToString();

        // Bubble sort the catalog (yeah, I know...) 
		CatalogItem temp;
		bool foundA, foundB;
		uint amountA, amountB;
        // The list is sorted in place and the same instance is returned, so the caller's catalog
        // is reordered.
        for (int i = 0; i < catalog.Count; i++)
        {
            /* Make two nested "for" cycles to iterate two times the whole 
			 * catalog. The reason for this is the algorthm used to sort the list. 
			 * This algoritm is called Bubble Sort and has this name because 
			 * this sorter moves across the list comparing elements and
			 * switching them if needed. It is a very expensive method since
			 * its efficiency complexity is O(n²). */
            for (int j = 0; j < catalog.Count - 1; j++)
            {
				foundA = catalog[j].VirtualCurrencyPrices.TryGetValue(currencyStr, out amountA);
				foundB = catalog[j+1].VirtualCurrencyPrices.TryGetValue(currencyStr, out amountB);
                // A pair is only swapped when both items have a price in this currency, so
                // unpriced items stay where they are and can keep the priced items around them
                // from being fully ordered.
                if (foundA && foundB)
				{
					// A strict comparison leaves items with equal prices in their current order,
					// for example 100 and 100 are never swapped.
					bool moveOut = ascendent ? amountA > amountB : amountA < amountB;
					if (moveOut)
					{
						temp = catalog[j + 1];
						catalog[j + 1] = catalog [j];
						catalog [j] = temp;
					}
				}
            }
        }
		return catalog;
	}

    #endregion

	#region Other public methods

	/// <summary>
	/// Gets the amount in the local currency for the given catalogItem.
	/// </summary>
	/// <returns>The amount in local currency. If there is no price label, it returns 0.</returns>
	/// <param name="catalogItem">Catalog item.</param>
	public static uint GetPrice(CatalogItem catalogItem)
	{
		// The currency is fixed to EUR, so the USD branch never runs and the price always comes
		// from RealCurrencyPrices.
		string currency = "EUR";
		Dictionary<string, uint> prices;
		if (currency.Equals("USD"))
		{
			currency = "RM";
			prices = catalogItem.VirtualCurrencyPrices;
		}
		else
		{
			prices = catalogItem.RealCurrencyPrices;
		}
		uint amount = 0;
		if (prices != null)
		{
			// If TryGetValue finds no entry it sets amount to 0, so an item without a EUR price
			// costs 0.
			prices.TryGetValue(currency, out amount);
		}
		
		return amount;
	}

	/// <summary>
	/// Gets the simbol of the currency to be shown in the game.
	/// </summary>
	/// <returns>The simbol of the currency.</returns>
	public static string GetCurrencySimbol ()
	{
		return "€";
	}

    #endregion

    #region Convert between CatalogItems and InventoryItems private methods

    /// <summary>
    /// Converts the item instance list to an inventory item list. Sets them
    /// back because Playfab SDK's Inventory is always phrased in terms of an ItemInstance
    /// </summary>
    /// <returns>The transfomed inventory items list.</returns>
    /// <param name="instanceItems">List of items that shall be converted to InventoryItem.</param>
    public static List<InventoryItem> ConvertListToInventoryItem(List<ItemInstance> instanceItems)
    {
        // Prepare a capture list to return all the needed 
        // InventoryItem list and return a List with a capacity
        // equal to the itemInstances.
        List<InventoryItem> convertedItems = new List<InventoryItem>(instanceItems.Count);

        // Do a foreach cycle and create the corresponding InventoryItem instances
        foreach (ItemInstance instanceItem in instanceItems)
        {
            InventoryItem addableItem = ConvertInventoryItem(instanceItem);
            convertedItems.Add(addableItem);
        }

        return convertedItems;
    }

    /// <summary>
    /// Converts the ItemInstance instance to an inventory item.
    /// </summary>
    /// <returns>The transfomed inventory item.</returns>
    /// <param name="itemInstance">The object to be converted to InventoryItem.</param>
    public static InventoryItem ConvertInventoryItem(ItemInstance itemInstance)
    {
        InventoryItem inventoryItem = new InventoryItem()
        {
            Id = itemInstance.ItemId,
            Name = itemInstance.DisplayName,
            ItemClass = GetItemClass(itemInstance.ItemClass),
            Price = (int) itemInstance.UnitPrice
        };

        return inventoryItem;
    }

    #endregion

    #region Private methods

    private static ItemClass GetItemClass(string itemClassStr)
    {
        // The match is exact and case-sensitive; any class string that is not listed maps to
        // ItemClass.None, and a null string throws.
        if (itemClassStr.Equals(ItemClass.CoinPack.ToString()))
        {
            return ItemClass.CoinPack;
        }
        else if (itemClassStr.Equals(ItemClass.AvatarPack.ToString()))
        {
            return ItemClass.AvatarPack;
        }
        else if (itemClassStr.Equals(ItemClass.DeckPack.ToString()))
        {
            return ItemClass.DeckPack;
        }
        else if (itemClassStr.Equals(ItemClass.BackgroundPack.ToString()))
        {
            return ItemClass.BackgroundPack;
        }
        else
        {
            return ItemClass.None;
        }
    }


    #endregion
}
