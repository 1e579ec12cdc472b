/*
 * Wraps PlayFab client economy calls (catalog, inventory, real-money purchase steps, store receipt
 * validation, consumption, virtual currency and coupons) and turns each asynchronous reply into a
 * C# event. Every public request calls the base HandleInit, sends one PlayFabClientAPI request and
 * routes the reply to a private success or error handler, which reports to the base class and then
 * raises the matching event if it has subscribers. The one shared field, currentItemConsumable, is
 * set by PurchaseProduct and carried by later confirmation and currency events. Coin spending and
 * grants also update GlobalState statistics, the leaderboard and the saved user.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Each operation has a success and a failure event; none is raised inside the request call itself,
/// only later from the PlayFab reply callbacks, so subscribe before calling the request method.
/// </summary>
public class PlayfabEconomy : PlayfabManager
{
    public delegate void SuccessCatalogDataHandler(List<CatalogItem> catalog);
    public event SuccessCatalogDataHandler OnCatalogDataSuccess;

    public delegate void FailedCatalogDataHandler();
    public event FailedCatalogDataHandler OnCatalogDataFail;

    public delegate void SuccessUserInventoryDataHandler(List<ItemInstance> inventory);
    public event SuccessUserInventoryDataHandler OnUserInventoryDataSuccess;

    public delegate void FailedUserInventoryDataHandler();
    public event FailedUserInventoryDataHandler OnUserInventoryDataFail;

    /// <summary>
    /// Raised after StartPurchase; the orderId it delivers is the value PayForPurchase and
    /// ConfirmPurchase expect as their order ID.
    /// </summary>
    public delegate void SuccessStartPurchaseHandler(string orderId, Dictionary<string, int> virtualCurrencyBalances, List<PaymentOption> paymentOptions);
    public event SuccessStartPurchaseHandler OnStartPurchaseSuccess;

    public delegate void FailedStartPurchaseHandler();
    public event FailedStartPurchaseHandler OnStartPurchaseFail;

    public delegate void SuccessPayForPurchaseHandler(string orderId);
    public event SuccessPayForPurchaseHandler OnPayForPurchaseSuccess;

    public delegate void FailedPayForPurchaseHandler();
    public event FailedPayForPurchaseHandler OnPayForPurchaseFail;

    /// <summary>
    /// Raised both by ConfirmPurchase and by the Google Play and iOS validation paths, so a
    /// subscriber cannot tell which route confirmed the purchase from the event alone.
    /// </summary>
    public delegate void SuccessConfirmPurchaseHandler(string sku, string orderId, bool consumable);
    public event SuccessConfirmPurchaseHandler OnConfirmPurchaseSuccess;

    public delegate void FailedConfirmPurchaseHandler();
    public event FailedConfirmPurchaseHandler OnConfirmPurchaseFail;

    /// <summary>
    /// The amount argument is the server's reported balance change, not necessarily the amount that
    /// was requested.
    /// </summary>
    public delegate void SuccessVirtualCurrencyOperationHandler(int amount, int balance, bool consumable);
    public event SuccessVirtualCurrencyOperationHandler OnVirtualCurrencyOperationSuccess;

    /// <summary>
    /// Unlike the other failure events, this one carries a message, taken from the base
    /// GetErrorData for the error code.
    /// </summary>
    public delegate void FailedVirtualCurrencyOperationHandler(string msg);
    public event FailedVirtualCurrencyOperationHandler OnVirtualCurrencyOperationFail;

    public delegate void SuccessItemPurchaseWithVirtualCurrencyHandler();
    public event SuccessItemPurchaseWithVirtualCurrencyHandler OnItemPurchaseWithVirtualCurrencySuccess;

    public delegate void FailedItemPurchaseWithVirtualCurrencyHandler();
    public event FailedItemPurchaseWithVirtualCurrencyHandler OnItemPurchaseWithVirtualCurrencyFail;

    public delegate void SuccessItemComsumedHandler();
    public event SuccessItemComsumedHandler OnItemConsumedSuccess;

    public delegate void FailedItemComsumedHandler();
    public event FailedItemComsumedHandler OnItemConsumedFail;

    /// <summary>
    /// Starts true and is only changed by PurchaseProduct; every later confirmation and currency
    /// event reports whatever value the most recent PurchaseProduct call left here, even for
    /// unrelated requests.
    /// </summary>
    private bool currentItemConsumable = true;

	public PlayfabEconomy(bool inBackground = false)
        : base(inBackground)
    {

    }

    public void GetCatalogItems()
    {
        this.HandleInit("CATALOG", "Retrieving catalog info...");

        //REQUEST FORMAT
        GetCatalogItemsRequest request = new GetCatalogItemsRequest();

        //RESPONSE
        PlayFabClientAPI.GetCatalogItems(request, (GetCatalogItemsResult result) =>
        {
            this.HandleCatalogSuccess("CATALOG", "Catalog info has been retrieved.", result.Catalog);
        },
        (PlayFabError error) =>
        {
            this.HandleCatalogError("CATALOG", "Error retrieving catalog info.", error.Error);
        });

    }

    public void GetUserInventoryItems()
    {
        this.HandleInit("INVENTORY", "Retrieving user inventory info...");

        //REQUEST FORMAT
        GetUserInventoryRequest request = new GetUserInventoryRequest();

        //RESPONSE
        PlayFabClientAPI.GetUserInventory(request, (GetUserInventoryResult result) =>
        {
            this.HandleUserInventorySuccess("INVENTORY", "User inventory info has been retrieved.", result.Inventory);
        },
        (PlayFabError error) =>
        {
            this.HandleUserInventoryError("INVENTORY", "Error retrieving user inventory info.", error.Error);
        });
    }

    /// <summary>
    /// Always requests exactly one unit of the given item, wrapped in a one-element list because
    /// the request takes a list of items.
    /// </summary>
    public void StartPurchase(string itemId)
    {
        this.HandleInit("PURCHASE", "Attempting to start purchase (item ID: " + itemId + ")...");

        //REQUEST FORMAT
        List<ItemPurchaseRequest> items = new List<ItemPurchaseRequest>(1);
        items.Add(new ItemPurchaseRequest() { ItemId = itemId, Quantity = 1 });
        
        StartPurchaseRequest request = new StartPurchaseRequest() { Items = items };

        //RESPONSE
        PlayFabClientAPI.StartPurchase(request, (StartPurchaseResult result) =>
        {
            this.HandleStartPurchaseSuccess("PURCHASE", "Start purchase has been succcessful", result.OrderId, result.VirtualCurrencyBalances, result.PaymentOptions);
        },
        (PlayFabError error) =>
        {
            this.HandleStartPurchaseError("PURCHASE", "Error during the purchase start.", error.Error);
        });
    }

    public void PayForPurchase(string orderId)
    {
        this.HandleInit("PURCHASE", "Attempting to pay for purchase (order ID: " + orderId + ")...");

        //REQUEST FORMAT
        PayForPurchaseRequest request = new PayForPurchaseRequest() { OrderId = orderId, ProviderName = "PayPal", Currency = "RM" };

        //RESPONSE
        PlayFabClientAPI.PayForPurchase(request, (PayForPurchaseResult result) =>
        {
            this.HandlePayForPurchaseSuccess("PURCHASE", "Pay for purchase has been succcessful", result.OrderId);
        },
        (PlayFabError error) =>
        {
            this.HandlePayForPurchaseError("PURCHASE", "Error during purchase payment.", error.Error);
        });
    }

    public void ConfirmPurchase(string sku, string orderId)
    {
        this.HandleInit("PURCHASE", "Attempting to confirm purchase (order ID: " + orderId + ")...");

        //REQUEST FORMAT
        ConfirmPurchaseRequest request = new ConfirmPurchaseRequest() { OrderId = orderId };

        //RESPONSE
        PlayFabClientAPI.ConfirmPurchase(request, (ConfirmPurchaseResult result) =>
        {
            // The sku comes from the caller and is not checked against the order; only the order
            // ID is sent to the server.
            this.HandleConfirmPurchaseSuccess("PURCHASE", "Confirm purchase has been succcessful", sku, result.OrderId);
        },
        (PlayFabError error) =>
        {
            this.HandleConfirmPurchaseError("PURCHASE", "Error during purchase confirmation.", error.Error);
        });
    }

    /// <summary>
    /// Records the consumable flag before handing off to OpenIAB, so the flag is already in place
    /// when the store reply is later validated and HandleConfirmPurchaseSuccess reports it.
    /// </summary>
    public void PurchaseProduct(string itemId, bool itemConsumable)
    {
        currentItemConsumable = itemConsumable;

        OnePF.OpenIAB.purchaseProduct(itemId, string.Empty);
    }

    /// <summary>
    /// The validation result itself is not read; on success the caller's sku and orderId are echoed
    /// back through the confirm-purchase event.
    /// </summary>
    public void ValidateGooglePlayPurchase(string json, string signature, string sku, string orderId)
    {
        this.HandleInit("PURCHASE", "Validating Google Play purchase...");

        //REQUEST FORMAT
        ValidateGooglePlayPurchaseRequest request = new ValidateGooglePlayPurchaseRequest() { ReceiptJson = json, Signature = signature };

        //RESPONSE
        PlayFabClientAPI.ValidateGooglePlayPurchase(request, (ValidateGooglePlayPurchaseResult result) =>
        {
            this.HandleConfirmPurchaseSuccess("PURCHASE", "Confirm Google Play purchase has been successful", sku, orderId);
        },
        (PlayFabError error) =>
        {
            this.HandleConfirmPurchaseError("PURCHASE", "Error during Google Play purchase validation.", error.Error);
        });
    }

    /// <summary>
    /// Like the Google Play path, success reuses the confirm-purchase event with the caller's sku
    /// and orderId, since the validation result carries nothing used here.
    /// </summary>
    public void ValidateIOSReceipt(string receiptData, string currencyCode, int purchasePrice, string sku, string orderId)
    {
        this.HandleInit("PURCHASE", "Validating iOS receipt...");

        //REQUEST FORMAT
        ValidateIOSReceiptRequest request = new ValidateIOSReceiptRequest() { ReceiptData = receiptData, CurrencyCode = currencyCode, PurchasePrice = purchasePrice };

        //RESPONSE
        PlayFabClientAPI.ValidateIOSReceipt(request, (ValidateIOSReceiptResult result) =>
        {
            this.HandleConfirmPurchaseSuccess("PURCHASE", "Confirm iOS receipt has been successful", sku, orderId);
        },
        (PlayFabError error) =>
        {
            this.HandleConfirmPurchaseError("PURCHASE", "Error during iOS receipt validation.", error.Error);
        });
    }

    public void ConsumeItem(string itemInstanceId, int consumeCount)
    {
        this.HandleInit("PURCHASE", "Comsuming item...");

        //REQUEST FORMAT
        ConsumeItemRequest request = new ConsumeItemRequest() { ItemInstanceId = itemInstanceId, ConsumeCount = consumeCount };

        //RESPONSE
        PlayFabClientAPI.ConsumeItem(request, (ConsumeItemResult result) =>
        {
            // No item is passed on because the consumption result is not used;
            // HandleConfirmConsumptionSuccess ignores its item argument anyway.
            this.HandleConfirmConsumptionSuccess("PURCHASE", "Confirm item consumption has been successful", null);
        },
        (PlayFabError error) =>
        {
            this.HandleConfirmConsumptionError("PURCHASE", "Error during item consumption validation.", error.Error);
        });
    }

    public void SubtractUserVirtualCurrency(int amount)
    {		
        this.HandleInit("PURCHASE", "Attempting to substract virtual currency...");
			
        //REQUEST FORMAT
        SubtractUserVirtualCurrencyRequest request = new SubtractUserVirtualCurrencyRequest() { VirtualCurrency = Currency.PC.ToString(), Amount = amount };

        //RESPONSE
        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (ModifyUserVirtualCurrencyResult result) =>
        {
            // Statistics are updated with the requested amount before the event fires, so
            // subscribers see the new totals; for example subtracting 30 adds 30 to
            // TotalSpentCoins.
            this.UpdateCoinsStatistics(-amount);
            this.HandleVirtualCurrencyOperationSuccess("PURCHASE", "Virtual currency has been substracted.", result.PlayFabId, result.BalanceChange, result.Balance, this.currentItemConsumable);
        },
        (PlayFabError error) =>
        {
            this.HandleVirtualCurrencyOperationError("PURCHASE", "Error substracting virtual currency.", error.Error);
        });
    }

    public void AddUserVirtualCurrency(int amount)
    {
        this.HandleInit("PURCHASE", "Attempting to add virtual currency...");

        //REQUEST FORMAT
        AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest() { VirtualCurrency = Currency.PC.ToString(), Amount = amount };

        //RESPONSE
        PlayFabClientAPI.AddUserVirtualCurrency(request, (ModifyUserVirtualCurrencyResult result) =>
        {
            this.UpdateCoinsStatistics(amount);
            this.HandleVirtualCurrencyOperationSuccess("PURCHASE", "Virtual currency has been added.", result.PlayFabId, result.BalanceChange, result.Balance, this.currentItemConsumable);
        },
        (PlayFabError error) =>
        {
            this.HandleVirtualCurrencyOperationError("PURCHASE", "Error adding virtual currency.", error.Error);
        });
    }

    public void PurchaseItemWithVirtualCurrency(string itemId, int price)
    {
        this.HandleInit("PURCHASE", "Attempting to purchasean item with virtual currency...");

        //REQUEST FORMAT
        PurchaseItemRequest request = new PurchaseItemRequest() { ItemId = itemId, VirtualCurrency = Currency.PC.ToString(), Price = price };

        //RESPONSE
        PlayFabClientAPI.PurchaseItem(request, (PurchaseItemResult result) =>
        {
			// Only the first returned instance is kept; when the list is null or empty,
			// itemInstance stays null and null is passed on to the success handler.
			List<ItemInstance> itemInstanceResults = result.Items;
			ItemInstance itemInstance = null;
			if (itemInstanceResults != null && itemInstanceResults.Count > 0) 
			{
				itemInstance = itemInstanceResults [0];
			}
			
			// The statistics use the price the caller requested rather than anything read from the
			// result; a price of 100 adds 100 to TotalSpentCoins.
			this.UpdateCoinsStatistics(-price);
            this.HandlePurchaseItemWithVirtualCurrencySuccess("PURCHASE", "Item has been purchased with virtual currency.", itemInstance);

        },
        (PlayFabError error) =>
        {
            this.HandlePurchaseItemWithVirtualCurrencyError("PURCHASE", "Error purchasing item with virtual currency.", error.Error);
        });
    }

    public void RedeemCoupon(string couponCode)
    {
        this.HandleInit("COUPON", "Attempting to redeem coupon");

        //REQUEST FORMAT
        RedeemCouponRequest request = new RedeemCouponRequest() { CouponCode = couponCode };

        //RESPONSE
        PlayFabClientAPI.RedeemCoupon(request, (RedeemCouponResult result) =>
            {
                // Only the first granted item is added to the local inventory and saved; any
                // further granted items are not recorded locally, and failures raise no event.
                if (result.GrantedItems.Count > 0)
                {
                    InventoryItem invItem = PlayfabCatalog.ConvertInventoryItem(result.GrantedItems[0]);
                    GlobalState.Instance.LoggedUser.Inventory.InventoryItems.Add(invItem);
                    PersistenceManager.SaveLoggedUser(GlobalState.Instance.LoggedUser);
                }
            },
            (PlayFabError error) =>
            {
            });
    }

    /// <summary>
    /// Reports to the base class before raising the event, so any base-class state is updated by
    /// the time subscribers run.
    /// </summary>
    private void HandleCatalogSuccess(string hashtag, string action, List<CatalogItem> catalog)
    {
        this.HandleSuccess(hashtag, action, null);

        if (this.OnCatalogDataSuccess != null)
        {
            this.OnCatalogDataSuccess(catalog);
        }
    }

    private void HandleCatalogError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        this.HandleError(hashtag, action, errorCode);

        if (this.OnCatalogDataFail != null)
        {
            this.OnCatalogDataFail();
        }
    }

    private void HandleUserInventorySuccess(string hashtag, string action, List<ItemInstance> inventory)
    {
        this.HandleSuccess(hashtag, action, null);

        if (this.OnUserInventoryDataSuccess != null)
        {
            this.OnUserInventoryDataSuccess(inventory);
        }
    }

    private void HandleUserInventoryError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        this.HandleError(hashtag, action, errorCode);

        if (this.OnUserInventoryDataFail != null)
        {
            this.OnUserInventoryDataFail();
        }
    }

    private void HandleStartPurchaseSuccess(string hashtag, string action, string orderId, Dictionary<string, int> virtualCurrencyBalances, List<PaymentOption> paymentOptions)
    {
        this.HandleSuccess(hashtag, action, null);

        if (this.OnStartPurchaseSuccess != null)
        {
            this.OnStartPurchaseSuccess(orderId, virtualCurrencyBalances, paymentOptions);
        }
    }

    private void HandleStartPurchaseError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        this.HandleError(hashtag, action, errorCode);

        if (this.OnStartPurchaseFail != null)
        {
            this.OnStartPurchaseFail();
        }
    }

    private void HandlePayForPurchaseSuccess(string hashtag, string action, string orderId)
    {
        this.HandleSuccess(hashtag, action, null);

        if (this.OnPayForPurchaseSuccess != null)
        {
            this.OnPayForPurchaseSuccess(orderId);
        }
    }

    private void HandlePayForPurchaseError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        this.HandleError(hashtag, action, errorCode);

        if (this.OnPayForPurchaseFail != null)
        {
            this.OnPayForPurchaseFail();
        }
    }

    private void HandleConfirmPurchaseSuccess(string hashtag, string action, string sku, string orderId)
    {
        this.HandleSuccess(hashtag, action, null);

        if (this.OnConfirmPurchaseSuccess != null)
        {
            // The consumable flag is not taken from the reply but from currentItemConsumable, as
            // last set by PurchaseProduct.
            this.OnConfirmPurchaseSuccess(sku, orderId, this.currentItemConsumable);
        }
    }

    private void HandleConfirmPurchaseError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        this.HandleError(hashtag, action, errorCode);

        if (this.OnConfirmPurchaseFail != null)
        {
            this.OnConfirmPurchaseFail();
        }
    }

    private void HandleVirtualCurrencyOperationSuccess(string hashtag, string action, string playfabId, int amount, int balance, bool consumable)
    {
        // This is the only handler that passes the PlayFab ID from the result to HandleSuccess;
        // all others pass null.
        this.HandleSuccess(hashtag, action, playfabId);

        if (this.OnVirtualCurrencyOperationSuccess != null)
        {
            this.OnVirtualCurrencyOperationSuccess(amount, balance, consumable);
        }
    }

    private void HandleVirtualCurrencyOperationError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        this.HandleError(hashtag, action, errorCode);

        if (this.OnVirtualCurrencyOperationFail != null)
        {
            this.OnVirtualCurrencyOperationFail(this.GetErrorData(errorCode).Message);
        }
    }

    private void HandlePurchaseItemWithVirtualCurrencySuccess(string hashtag, string action, ItemInstance item)
    {
        this.HandleSuccess(hashtag, action, null);

        // The purchased item is appended to the in-memory inventory first, then subscribers are
        // notified, then the user is saved, so handlers see the new item before it is persisted.
        InventoryItem invItem = PlayfabCatalog.ConvertInventoryItem(item);
        GlobalState.Instance.LoggedUser.Inventory.InventoryItems.Add(invItem);
        
        if (this.OnItemPurchaseWithVirtualCurrencySuccess != null)
        {
            this.OnItemPurchaseWithVirtualCurrencySuccess();
        }
        PersistenceManager.SaveLoggedUser(GlobalState.Instance.LoggedUser);
    }

    private void HandlePurchaseItemWithVirtualCurrencyError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        this.HandleError(hashtag, action, errorCode);

        if (this.OnItemPurchaseWithVirtualCurrencyFail != null)
        {
            this.OnItemPurchaseWithVirtualCurrencyFail();
        }
    }

    private void HandleConfirmConsumptionSuccess(string hashtag, string action, ItemInstance item)
    {
        this.HandleSuccess(hashtag, action, null);

        if (this.OnItemConsumedSuccess != null)
        {
            this.OnItemConsumedSuccess();
        }
    }

    private void HandleConfirmConsumptionError(string hashtag, string action, PlayFabErrorCode errorCode)
    {
        this.HandleError(hashtag, action, errorCode);

        if (this.OnItemConsumedFail != null)
        {
            this.OnItemConsumedFail();
        }
    }

    /// <summary>
    /// Splits a signed coin change into the two running totals: negative amounts count as spending,
    /// positive as winnings, and both totals only ever grow.
    /// </summary>
    private void UpdateCoinsStatistics(int amount)
    {
        // Zero returns early, so no leaderboard update is sent for a change that moves neither
        // total.
        if (amount == 0)
        {
            return;
        }

        if (amount < 0)
        {
            // Negating turns a spend of -25 into +25, so TotalSpentCoins stays a positive count.
            GlobalState.Instance.LoggedUser.Statistics.TotalSpentCoins += amount * -1;
        }
        else
        {
            GlobalState.Instance.LoggedUser.Statistics.TotalWonCoins += amount;
        }

		Statistics statistics = GlobalState.Instance.LoggedUser.Statistics;
		// A new PlayfabLeaderboards, constructed with true, is created for every update, and both
		// totals are sent together even though only one of them changed.
		PlayfabLeaderboards playfabLeaderboards = new PlayfabLeaderboards(true);
		playfabLeaderboards.UpdateStatistics(statistics.TotalWonCoins, statistics.TotalSpentCoins);
    }
}
