// Stand-in for the OpenIAB in-app billing plug-in: billing answers unpaid unless a test accepts payments.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace OnePF
{
	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Options
	{
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();

		public SearchStrategy storeSearchStrategy;
	}

	public class Purchase
	{
		public string Sku { get; internal set; }

		public string OrderId { get; internal set; }

		public string OriginalJson { get; internal set; }

		public string Signature { get; internal set; }
	}

	/// <summary>
	/// Billing is not supported: a purchase fails (code 3, billing unavailable) and a restore finds
	/// nothing. After SetTestPaymentsAccepted(true) billing is supported, a purchase succeeds and is
	/// owned until consumed, buying an owned product fails with code 7 (already owned), and a restore
	/// gives back the owned products. Every answer comes through OpenIABEventManager on a later frame.
	/// </summary>
	public static class OpenIAB
	{
		const int BillingUnavailable = 3;
		const int ItemUnavailable = 4;
		const int ItemAlreadyOwned = 7;
		const string TestSignature = "test-signature";

		static bool paymentsAccepted;
		static int nextOrder = 1;
		static readonly Dictionary<string, Purchase> owned = new Dictionary<string, Purchase>();
		static readonly HashSet<string> issuedReceipts = new HashSet<string>();

		/// <summary>Test only: true makes purchases succeed, as if the player paid; false puts billing back to unavailable.</summary>
		public static void SetTestPaymentsAccepted(bool accepted)
		{
			paymentsAccepted = accepted;
		}

		/// <summary>Whether this receipt was issued by a purchase here (for the back end's receipt check).</summary>
		internal static bool IsIssuedReceipt(string receiptJson, string signature)
		{
			return signature == TestSignature && receiptJson != null && issuedReceipts.Contains(receiptJson);
		}

		public static void init(Options options)
		{
			bool supported = paymentsAccepted;
			Host.NextFrame(() =>
			{
				if (supported)
					OpenIABEventManager.RaiseBillingSupported();
				else
					OpenIABEventManager.RaiseBillingNotSupported("Billing is not available.");
			});
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (!paymentsAccepted)
			{
				Host.NextFrame(() => OpenIABEventManager.RaisePurchaseFailed(BillingUnavailable, "Billing is not available."));
				return;
			}
			if (sku == null)
			{
				Host.NextFrame(() => OpenIABEventManager.RaisePurchaseFailed(ItemUnavailable, "Unknown product."));
				return;
			}
			if (owned.ContainsKey(sku))
			{
				Host.NextFrame(() => OpenIABEventManager.RaisePurchaseFailed(ItemAlreadyOwned, "Item already owned."));
				return;
			}
			string orderId = "TEST." + (nextOrder++).ToString("D6");
			string json = JsonConvert.SerializeObject(new Dictionary<string, object>
			{
				{ "orderId", orderId },
				{ "productId", sku },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "developerPayload", developerPayload ?? "" },
				{ "purchaseToken", Guid.NewGuid().ToString("N") }
			});
			Purchase purchase = new Purchase { Sku = sku, OrderId = orderId, OriginalJson = json, Signature = TestSignature };
			owned[sku] = purchase;
			issuedReceipts.Add(json);
			Host.NextFrame(() => OpenIABEventManager.RaisePurchaseSucceeded(purchase));
		}

		public static void consumeProduct(Purchase purchase)
		{
			Purchase ownedPurchase;
			if (purchase != null && purchase.Sku != null && owned.TryGetValue(purchase.Sku, out ownedPurchase) && ownedPurchase == purchase)
			{
				owned.Remove(purchase.Sku);
				Host.NextFrame(() => OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase));
			}
			else
				Host.NextFrame(() => OpenIABEventManager.RaiseConsumePurchaseFailed("The purchase is not owned."));
		}

		public static void restoreTransactions()
		{
			List<string> skus = new List<string>(owned.Keys);
			Host.NextFrame(() =>
			{
				foreach (string sku in skus)
					OpenIABEventManager.RaiseTransactionRestored(sku);
				OpenIABEventManager.RaiseRestoreSucceeded();
			});
		}
	}
}
