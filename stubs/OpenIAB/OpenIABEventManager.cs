// Stand-in for OpenIAB's event manager: the billing answers, raised by the OpenIAB stand-in.
using System;

namespace OnePF
{
	/// <summary>
	/// Only the internal Raise methods fire these events here; in OpenIAB, a MonoBehaviour fires
	/// them from native plugin messages.
	/// </summary>
	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
		public static event Action restoreSucceededEvent;
		public static event Action<string> transactionRestoredEvent;
		/// <summary>
		/// Nothing raises this event in this stub.
		/// </summary>
		public static event Action<string> restoreFailedEvent;

		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }

		internal static void RaiseBillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }

		internal static void RaisePurchaseSucceeded(Purchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }

		internal static void RaisePurchaseFailed(int errorCode, string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, error); }

		internal static void RaiseConsumePurchaseSucceeded(Purchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }

		internal static void RaiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }

		internal static void RaiseRestoreSucceeded() { if (restoreSucceededEvent != null) restoreSucceededEvent(); }

		internal static void RaiseTransactionRestored(string sku) { if (transactionRestoredEvent != null) transactionRestoredEvent(sku); }
	}
}
