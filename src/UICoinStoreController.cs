/*
 * Runs the coin store scene. It fetches the PlayFab catalog (a guest login comes first unless the
 * account is premium), fills the store items and carries purchases through OpenIAB and PlayFab.
 * Clicks on items go to playfabEconomy.PurchaseProduct. When OpenIAB reports a purchase, its
 * receipt goes to PlayFab for validation. On confirmation, the coin amount is read from the
 * catalog entry and credited, the user is saved, and the purchase is consumed on OpenIAB. A
 * confirmed or restored no-ads item switches ads off. Service and OpenIAB events are subscribed in
 * OnEnable and removed in OnDisable, while item click handlers are added during population.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using PlayFab;
using SmartLocalization;
using PlayFab.ClientModels;
using OnePF;

public class UICoinStoreController : MonoBehaviour
{
	/// <summary>
	/// Static, so it outlives this component. The catalog ids are therefore mapped to Google Play
	/// SKUs only on the first PopulateStoreItems call in the process.
	/// </summary>
	private static bool openIABInitialized = false;

	/// <summary>
	/// A purchase failure with this code is replayed as a confirmed, non-consumable no-ads
	/// purchase.
	/// </summary>
	private const int ItemAlreadyOwnedErrorCode = 7;

	public UIStoreItem adsStoreItem;
	public UIStoreItem[] coinsStoreItems;
	public GameObject storeContent;
	public UIStorePopup storePopup;
	public Text coinsText;
	public UIFreeCoinsMessages messageSystem;
	public GameObject restoreButton;

	private PlayfabLogin playfabLogin;
	private PlayfabEconomy playfabEconomy;
	
	private string currentItemId;
	/// <summary>
	/// Written by HandleOnConfirmPurchaseSuccess.
	/// </summary>
	private string currentOrderId;
	/// <summary>
	/// Only the latest OpenIAB purchase is kept, and both consume paths hand this same object back
	/// to OpenIAB.
	/// </summary>
	private Purchase currentPurchase;
	
	void Awake() 
	{
		//Language managment
		LanguageManager languageManager = LanguageManager.Instance;		
		languageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);
		
		// These are created in Awake because OnEnable, which runs right after, subscribes to their
		// events.
		playfabLogin = new PlayfabLogin(false);
		playfabEconomy = new PlayfabEconomy(false);
	}
	
	private void OnEnable()
	{
		
		playfabLogin.OnLoginFail += HandleOnLoginFail;
		playfabLogin.OnLoginSuccess += HandleOnLoginSuccess;
		
		playfabEconomy.OnCatalogDataFail += HandleOnCatalogDataFail;
		playfabEconomy.OnCatalogDataSuccess += HandleOnCatalogDataSuccess;
		playfabEconomy.OnConfirmPurchaseFail += HandleOnConfirmPurchaseFail;
		playfabEconomy.OnConfirmPurchaseSuccess += HandleOnConfirmPurchaseSuccess;
		playfabEconomy.OnItemConsumedFail += HandleOnPlayfabConsumeFail;
		playfabEconomy.OnItemConsumedSuccess += HandleOnPlayfabConsumeSuccess;
		playfabEconomy.OnVirtualCurrencyOperationSuccess += HandleOnVirtualCurrencyOperationSuccess;
		playfabEconomy.OnVirtualCurrencyOperationFail += HandleOnVirtualCurrencyOperationFail;
		playfabEconomy.OnStartPurchaseSuccess += HandleOnStartPurchaseSuccess;
		playfabEconomy.OnStartPurchaseFail += HandleOnStartPurchaseFail;
		
		// Confirming in the popup goes straight to the PlayFab purchase call.
		storePopup.OnStoreItemConfirmationClicked += OnStoreItemConfirmationClicked;
		
		//Open IAB
		OpenIABEventManager.billingSupportedEvent += HandleOnBillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += HandleOnBillingNotSupportedEvent;		
		OpenIABEventManager.purchaseSucceededEvent += HandleOnPurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += HandleOnPurchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += HandleOnConsumeSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += HandleOnConsumeFailedEvent;
		OpenIABEventManager.restoreSucceededEvent += HandleOnRestoreSucceededEvent;
		OpenIABEventManager.transactionRestoredEvent += HandleOnTransactionRestoredEvent;
		OpenIABEventManager.restoreFailedEvent += HandleOnRestoreFailedEvent;		
		
		if(restoreButton!=null)
		{
			restoreButton.SetActive(false);
		}
	}
	
	private void OnDisable()
	{
		playfabLogin.OnLoginFail -= HandleOnLoginFail;
		playfabLogin.OnLoginSuccess -= HandleOnLoginSuccess;
		
		playfabEconomy.OnCatalogDataFail -= HandleOnCatalogDataFail;
		playfabEconomy.OnCatalogDataSuccess -= HandleOnCatalogDataSuccess;
		playfabEconomy.OnConfirmPurchaseFail -= HandleOnConfirmPurchaseFail;
		playfabEconomy.OnConfirmPurchaseSuccess -= HandleOnConfirmPurchaseSuccess;
		playfabEconomy.OnItemConsumedFail -= HandleOnPlayfabConsumeFail;
		playfabEconomy.OnItemConsumedSuccess -= HandleOnPlayfabConsumeSuccess;
		playfabEconomy.OnVirtualCurrencyOperationSuccess -= HandleOnVirtualCurrencyOperationSuccess;
		playfabEconomy.OnVirtualCurrencyOperationFail -= HandleOnVirtualCurrencyOperationFail;
		playfabEconomy.OnStartPurchaseSuccess -= HandleOnStartPurchaseSuccess;
		playfabEconomy.OnStartPurchaseFail -= HandleOnStartPurchaseFail;
		
		storePopup.OnStoreItemConfirmationClicked -= OnStoreItemConfirmationClicked;
		// Removes the click handlers that PopulateStoreItem added. Removing a handler that was
		// never added is a no-op for C# delegates.
		adsStoreItem.OnStoreItemClicked -= OnStoreItemClicked;

		foreach (UIStoreItem coinStoreItem in coinsStoreItems)
		{
			coinStoreItem.OnStoreItemClicked -= OnStoreItemClicked;
		}
		
		//Open IAB
		OpenIABEventManager.billingSupportedEvent -= HandleOnBillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= HandleOnBillingNotSupportedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= HandleOnPurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= HandleOnPurchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= HandleOnConsumeSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= HandleOnConsumeFailedEvent;
		OpenIABEventManager.restoreSucceededEvent -= HandleOnRestoreSucceededEvent;
		OpenIABEventManager.transactionRestoredEvent -= HandleOnTransactionRestoredEvent;
		OpenIABEventManager.restoreFailedEvent -= HandleOnRestoreFailedEvent;
	}
	
	/// <summary>
	/// Ends by initialising OpenIAB with the Google Play key held in GlobalState and an
	/// installer-then-best-fit store search. This happens after the catalog request has been
	/// issued.
	/// </summary>
	void Start()
	{
		// The catalog is cached in GlobalState across scenes. Until it arrives, the store content
		// stays hidden.
		if(TFMonoBehaviourSingleton<GlobalState>.Instance.Catalog == null)
		{
			storeContent.SetActive(false);
			// Premium accounts fetch the catalog directly. Others log in as a guest first, and
			// HandleOnLoginSuccess then fetches it.
			if(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.IsPremiumAccount())
			{
				playfabEconomy.GetCatalogItems();
			}
			else
			{
				playfabLogin.GuestLogin(false);	
			}
		}
		else
		{
			PopulateStoreItems();
		}
		
		// Shows the cached balance. Later credits update it in
		// HandleOnVirtualCurrencyOperationSuccess.
		coinsText.text = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Inventory.VirtualCurrencyBalance.ToString();
		
		// for Open IAB
		OpenIAB.init(new Options {
			storeKeys = { {OpenIAB_Android.STORE_GOOGLE, TFMonoBehaviourSingleton<GlobalState>.Instance.googlePlayKey}},
			storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT
		});
	}
	
	#region login
	private void HandleOnLoginFail(string msg)
	{
		Debug.Log("Login fail (guest): " + msg);
	}
	
	/// <summary>
	/// The guest login is only a step toward the catalog request.
	/// </summary>
	private void HandleOnLoginSuccess(bool retrieveUserInfo)
	{
		Debug.Log("Login success (guest)");
		playfabEconomy.GetCatalogItems();
	}
	#endregion login
	
	#region catalog
	private void HandleOnCatalogDataFail()
	{
		TFUtils.TFLog("Catalog data fail");
	}
	
	/// <summary>
	/// The catalog is cached globally so that re-entering the store skips the fetch.
	/// </summary>
	private void HandleOnCatalogDataSuccess(List<CatalogItem> catalog)
	{
		TFUtils.TFLog("Catalog data success");
		
		TFMonoBehaviourSingleton<GlobalState>.Instance.Catalog = catalog;
		PopulateStoreItems();
	}
	#endregion catalog
	
	#region purchase
	private void HandleOnStartPurchaseFail()
	{
		TFUtils.TFLog("Start purchase fail");
	}
	
	private void HandleOnStartPurchaseSuccess(string orderId, Dictionary<string, int> virtualCurrencyBalances, List<PaymentOption> paymentOptions)
	{
		TFUtils.TFLog("Start purchase success (order ID: " + orderId + ")");
	}
	
	private void HandleOnPayForPurchaseFail()
	{
		TFUtils.TFLog("Pay per purchase fail");
	}
	
	private void HandleOnPayForPurchaseSuccess(string sku)
	{
		TFUtils.TFLog("Pay per purchase success");
		playfabEconomy.ConfirmPurchase(sku, currentOrderId);
	}
	
	private void HandleOnConfirmPurchaseFail()
	{
		TFUtils.TFLog("Confirm purchase fail");
	}
	
	/// <summary>
	/// After PlayFab records the consumption, the same purchase is consumed on the OpenIAB side.
	/// </summary>
	private void HandleOnPlayfabConsumeSuccess(){
		TFUtils.TFLog("Confirm playfab consumption succes");
		OpenIAB.consumeProduct(currentPurchase);
	}
	
	private void HandleOnPlayfabConsumeFail(){
		TFUtils.TFLog("Confirm playfab consumption fail");
	}
	
	/// <summary>
	/// Scans the whole catalog for the SKU and parses that entry's DisplayName as the coin amount;
	/// if several entries match, the last one wins. For example, DisplayName "500" credits 500
	/// coins. If nothing parses, the SKU is checked against the no-ads id.
	/// </summary>
	private void HandleOnConfirmPurchaseSuccess(string sku, string orderId, bool consumable)
	{	
		currentOrderId = orderId;
		TFUtils.TFLog("Confirm purchase success with SKU '" + sku + "' and order id '" + orderId + "'");
		
		bool parsedSuccess = false;
		int amount = 0;
		foreach (CatalogItem item in TFMonoBehaviourSingleton<GlobalState>.Instance.Catalog)
		{
			TFUtils.TFLog("Catalog SKU: " + item.ItemId);
			
			if (item.ItemId==sku)
			{
				parsedSuccess = int.TryParse(item.DisplayName, out amount);
			}
		}
		
		if (parsedSuccess)
		{
			// A guest's balance is computed locally, for example 200 + 500 = 700, and passed
			// straight to the success handler. Other users are credited through PlayFab, whose
			// result arrives at the same handler through its event.
			if (TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.LoginMethod == LoginMethod.Guest)
			{
				int virtualCurrencyBalance = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Inventory.VirtualCurrencyBalance + amount;
				
				HandleOnVirtualCurrencyOperationSuccess( amount, virtualCurrencyBalance, consumable );
			}
			else
			{
				playfabEconomy.AddUserVirtualCurrency(amount);
			}	
		}
		else
		{
			TFUtils.TFLog("Current purchased item with ID '" + sku + "' has not a valid amount");

			if (sku.Equals(TFMonoBehaviourSingleton<AdsManager>.Instance.NoAdsPurchaseId))
			{
				RemoveAds();
			}
		}
	}
	#endregion purchase

	#region virtual currency

	/// <summary>
	/// Stores and persists the new balance, updates the label and shows the coin message. A
	/// consumable purchase is then consumed through OpenIAB. A durable one skips consumption and
	/// calls the consume-success handler directly, which only logs.
	/// </summary>
	private void HandleOnVirtualCurrencyOperationSuccess(int amount, int balance, bool isConsumable )
	{
		TFUtils.TFLog("Add virtual currency succeeded (Amount=" + amount + ")");
		TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Inventory.VirtualCurrencyBalance = balance;
		
		PersistenceManager.SaveLoggedUser(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser);
		
		coinsText.text = balance.ToString();
		
		messageSystem.ShowCoinsMessage(amount);
		
		if (isConsumable) 
		{
			OpenIAB.consumeProduct(currentPurchase);
		}
		else
		{
			TFUtils.TFLog("No consumable (durable) item", this.GetType());
			HandleOnConsumeSucceededEvent(currentPurchase);
		}
	}
	
	private void HandleOnVirtualCurrencyOperationFail(string msg)
	{
		TFUtils.TFLog("Confirm virtual currency operation fail '" + msg + "'");
	}
	#endregion virtual currency

	#region OpenIAB

	private void HandleOnBillingSupportedEvent()
	{
		TFUtils.TFLog("HandleOnBillingSupportedEvent: Billing is supported");
	}
	
	private void HandleOnBillingNotSupportedEvent(string error)
	{
		TFUtils.TFLog("HandleOnBillingNotSupportedEvent: Billing is not supported '" + error + "'");
	}
	
	/// <summary>
	/// The purchase is kept for the later consume step. Its original JSON and signature go to
	/// PlayFab for Google Play validation.
	/// </summary>
	private void HandleOnPurchaseSucceededEvent(Purchase purchase)
	{
		TFUtils.TFLog("HandleOnPurchaseSucceededEvent: Purchase with ID '" + purchase.Sku + "' succeeded");
		currentPurchase = purchase;
		playfabEconomy.ValidateGooglePlayPurchase(purchase.OriginalJson, purchase.Signature, purchase.Sku, purchase.OrderId);
	}
	
	private void HandleOnPurchaseFailedEvent(int errorCode, string errorMsg)
	{
		TFUtils.TFLog ("HandleOnPurchaseFailedEvent: Purchase has failed '" + errorMsg + " (" + errorCode + ")'");
		if (errorCode == ItemAlreadyOwnedErrorCode)
		{
			// The empty order id becomes currentOrderId, and false marks the item as durable, so
			// nothing is consumed.
			HandleOnConfirmPurchaseSuccess( TFMonoBehaviourSingleton<AdsManager>.Instance.NoAdsPurchaseId, string.Empty, false );
		}
	}
	
	private void HandleOnConsumeSucceededEvent(Purchase purchase)
	{
		TFUtils.TFLog("HandleOnConsumeSucceededEvent: Purchase consumption with ID '" + purchase.Sku + "' succeeded");
	}
	
	private void HandleOnConsumeFailedEvent(string error)
	{
		TFUtils.TFLog("HandleOnConsumeFailedEvent: Consuming item has failed '" + error + "'");
	}
	#endregion OpenIAB
	
	#region restore
	/// <summary>
	/// Each restored transaction id is compared with the no-ads id. Coin packs are not restored
	/// here.
	/// </summary>
	private void HandleOnTransactionRestoredEvent(string obj)
	{
		if (obj.Equals(TFMonoBehaviourSingleton<AdsManager>.Instance.NoAdsPurchaseId))
		{
			RemoveAds();
		}
		
		Debug.Log("HandleOnTransactionRestoredEvent: Restored '" + obj + "'");
	}
	
	private void HandleOnRestoreSucceededEvent()
	{
		Debug.Log("HandleOnRestoreSucceededEvent: Restore succeeded");
	}
	
	private void HandleOnRestoreFailedEvent(string error)
	{
		Debug.Log("HandleOnRestoreFailedEvent: Restore failed '" + error + "'");
	}
	#endregion restore
	
	/// <summary>
	/// Filters the cached catalog into the ads item and coin packs, with the coin packs sorted by
	/// real-money price. The items are filled only when the combined count equals one plus the
	/// number of coin slots; with 4 slots, 5 catalog items are needed. Otherwise the content stays
	/// hidden.
	/// </summary>
	private void PopulateStoreItems()
	{
		//Get Ads CatalogItem
		List<CatalogItem> adsCatalogList = PlayfabCatalog.FilterByClass(TFMonoBehaviourSingleton<GlobalState>.Instance.Catalog, ItemClass.Ads);

		//Get CoinPack CatalogItem list
		List<CatalogItem> coinPackCatalogList = PlayfabCatalog.FilterByClass(TFMonoBehaviourSingleton<GlobalState>.Instance.Catalog, ItemClass.CoinPack);
		coinPackCatalogList = PlayfabCatalog.SortByPrice(coinPackCatalogList, Currency.RM, true);
		
		if(adsCatalogList.Count + coinPackCatalogList.Count == 1 + coinsStoreItems.Length)
		{
			// The no-ads item is clickable only while the user is not ad-free, and it is passed as
			// non-consumable.
			bool purchasedStatus = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.AdFree;

			//Populate Ad item
			adsCatalogList[0].DisplayName = LanguageManager.Instance.GetTextValue("ptg.no_ads");

			PopulateStoreItem(adsCatalogList[0], adsStoreItem, !purchasedStatus, false);

			//Populate CoinPack items
			int i = 0;
			foreach(CatalogItem coinItem in coinPackCatalogList)
			{
				// Coin slots are filled in sorted-price order, so slot i shows the i-th entry.
				PopulateStoreItem(coinItem, coinsStoreItems[i],true,true);
				i++;
			}
		
			storeContent.SetActive(true);
		}

		// Set even when the counts did not match, so no SKU mapping happens on later calls.
		openIABInitialized = true;
	}

	/// <summary>
	/// Adds a click handler on each call. SKUs are mapped only while openIABInitialized is still
	/// false.
	/// </summary>
	private void PopulateStoreItem(CatalogItem catalogItem, UIStoreItem storeItem, bool interactable = true, bool consumable = true)
	{
		string itemId = catalogItem.ItemId;
		string itemName = catalogItem.DisplayName;
		string itemDescription = catalogItem.Description;
		uint itemPrice = PlayfabCatalog.GetPrice(catalogItem);
		string itemCurrency = PlayfabCatalog.GetCurrencySimbol();

		storeItem.OnStoreItemClicked += OnStoreItemClicked;

		if(!openIABInitialized)
		{
			OpenIAB.mapSku(catalogItem.ItemId, OpenIAB_Android.STORE_GOOGLE, catalogItem.ItemId);
		}
		storeItem.Populate( itemId,itemName, itemDescription,  itemPrice , itemCurrency, interactable, consumable);
	}

	#region store management
	/// <summary>
	/// Clicking an item skips storePopup and starts the purchase at once.
	/// </summary>
	private void OnStoreItemClicked(UIStoreItem storeItem)
	{
		OnStoreItemConfirmationClicked(storeItem.Id, storeItem.Consumable);
	}

	private void OnStoreItemConfirmationClicked(string itemId, bool itemConsumable)
	{
		playfabEconomy.PurchaseProduct(itemId, itemConsumable);
	}
	
	public void OnRestorePurchasesClicked()
	{
		Debug.Log("OnRestorePurchasesClicked");
		OpenIAB.restoreTransactions();
	}
	#endregion store management
	
	public void GoToMenu()
	{
		SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.menu);
	}
	
	public void GoToFreeCoins()
	{
		SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.freecoins);
	}
	
	/// <summary>
	/// Updates the ad flag on PlayFab and locally, saves the user and disables the no-ads item in
	/// the store.
	/// </summary>
	private void RemoveAds()
	{
		PlayfabUser playfabUser = new PlayfabUser( false );
		playfabUser.UpdateUserAdStatus(true);
		
		TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.AdFree = true;
		
		PersistenceManager.SaveLoggedUser(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser);

		adsStoreItem.Enabled = false;
	}
}
