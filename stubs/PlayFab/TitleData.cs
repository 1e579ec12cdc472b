// Stand-in for the PlayFab title's setup: its coin, catalog and news, read from PlayFab/title.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
	internal class TitleData
	{
		/// <summary>Each virtual currency of the title and the balance a new account starts with.</summary>
		public Dictionary<string, int> VirtualCurrencies { get; set; }
		public List<TitleItem> Catalog { get; set; }
		/// <summary>Newest first.</summary>
		public List<TitleNewsItem> News { get; set; }

		static TitleData loaded;

		internal static TitleData Get()
		{
			if (loaded == null)
			{
				string file = Path.Combine(AppContext.BaseDirectory, "PlayFab", "title.json");
				try
				{
					loaded = JsonConvert.DeserializeObject<TitleData>(File.ReadAllText(file));
				}
				catch (Exception e) when (e is IOException || e is JsonException)
				{
					throw new TitleError(PlayFabErrorCode.ServiceUnavailable, "The title's setup (" + file + ") could not be read: " + e.Message);
				}
			}
			return loaded;
		}

		internal TitleItem FindItem(string itemId)
		{
			return Catalog.Find(item => item.ItemId == itemId);
		}
	}

	/// <summary>A catalog entry as the title keeps it.</summary>
	internal class TitleItem
	{
		public string ItemId { get; set; }
		public string ItemClass { get; set; }
		public string DisplayName { get; set; }
		public string Description { get; set; }
		public Dictionary<string, uint> VirtualCurrencyPrices { get; set; } = new Dictionary<string, uint>();
		public Dictionary<string, uint> RealCurrencyPrices { get; set; } = new Dictionary<string, uint>();

		/// <summary>A fresh copy each time: the caller may change what it is given.</summary>
		internal CatalogItem ToCatalogItem()
		{
			return new CatalogItem
			{
				ItemId = ItemId,
				ItemClass = ItemClass,
				DisplayName = DisplayName,
				Description = Description,
				VirtualCurrencyPrices = new Dictionary<string, uint>(VirtualCurrencyPrices),
				RealCurrencyPrices = new Dictionary<string, uint>(RealCurrencyPrices)
			};
		}
	}
}
