/*
 * Lists every background texture as a toggle, where the player picks an owned table background or
 * buys another with coins, following the same flow as the avatar panel. The catalog comes from
 * GlobalState. If it is missing, the container is hidden and the catalog is requested, directly
 * for a premium account or after a guest login, and its arrival triggers Populate. Items are
 * matched to catalog and inventory entries by texture name, which also gives their displayed title
 * through GetBackgroundTitle. Buying goes through OnSelectingBackground, which keeps the pending
 * item in tempBackground, then OnConfirmingPurchase, then the success handler, which lowers the
 * local coin balance and refreshes the toggles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The table backgrounds of the profile: an owned one is chosen, the others are bought with coins.
/// Made the way UIPanelDecks is.
/// </summary>
public class UIPanelBackgrounds : UIPanel
{
    // Backgrounds
    [Header("Backgrounds")]
    public GameObject backgroundContainer;
    public GameObject backgroundPrefab;
    
    // Popup
    [Header("Popup")]
    public UIConfirmBuyPopup confirmationPopup;
    
    // Message system
    [Header("Message system")]
    public UIMenuMessages messageSystem;
    
    // Variables ------------------------------------------------

	private string currentBackgroundId;
    /// <summary>
    /// The background awaiting purchase; it is set only when affordable, and OnConfirmingPurchase
    /// and the success handler read it.
    /// </summary>
    private UIBackgroundItem tempBackground;

    private PlayfabLogin playfabLogin;
    private PlayfabEconomy playfabEconomy;
	/// <summary>
	/// Items built by Populate; AddDelegates and RemoveDelegates walk this list to hook and unhook
	/// their selection events.
	/// </summary>
	private List<UIBackgroundItem> backgrounds = new List<UIBackgroundItem> ();

    public string CurrentBackgroundId
    {
		get { return currentBackgroundId; }
		set { currentBackgroundId = value; }
    }
    
    public delegate void BalanceChanged();
    public event BalanceChanged OnBalanceChanged;
    
    // Initialization -------------------------------------------

    void Awake()
    {
        // Created in Awake so the helpers exist before OnEnable subscribes to their events.
        playfabLogin = new PlayfabLogin(false);
		playfabEconomy = new PlayfabEconomy(false);
    }

    void OnEnable()
    {
		// CurrentBackground is turned into its enum name, which Populate and Refresh compare with
		// texture names.
		CurrentBackgroundId = GlobalState.Instance.CurrentBackground.ToString ();
        AddDelegates();
    }
    
    void OnDisable()
    {
        RemoveDelegates();
    }

    void Start()
    {
        // Null until a fetched catalog is stored in GlobalState; once it is there, Start builds
        // from it without a request.
        if (GlobalState.Instance.Catalog == null)
        {
			backgroundContainer.SetActive (false);
			if(GlobalState.Instance.LoggedUser.IsPremiumAccount())
			{
				playfabEconomy.GetCatalogItems();
			}
			else
			{
				// A non-premium user first gets a guest session; HandleOnLoginSuccess then
				// requests the catalog.
				playfabLogin.GuestLogin(false);
			}
        }
		else {
			// Children already present mean the items exist, so only their toggles are reset.
			if(backgroundContainer.transform.childCount == 0)
			{
				this.Populate();
			}
			else {
				this.Refresh();
			}
		}

		// Started once from Start; the loop never ends by itself and checks every 0.2 seconds
		// rather than every frame.
		StartCoroutine (myUpdate ());

    }

	IEnumerator myUpdate()
	{
		while (true) {
			// Keep the container at x = 0
			if(backgroundContainer.transform.position.x != 0){
				// Pins the world x at 0 and keeps y; z becomes 0 through the Vector2 to Vector3
				// conversion.
				backgroundContainer.transform.position = new Vector2(0,backgroundContainer.transform.position.y);
			}
			yield return new WaitForSeconds(0.2f);
		}
	}

    // Playfab delegates ---------------------------

    void HandleOnLoginFail(string msg)
    {
        Debug.Log("Login fail (guest): " + msg);
        messageSystem.ShowCatalogErrorMessage();
    }
    
    void HandleOnLoginSuccess(bool retrieveUserInfo)
    {
        Debug.Log("Login success (guest)");
        playfabEconomy.GetCatalogItems();
    }
    
    void HandleOnCatalogDataFail()
    {
        TFUtils.TFLog("Catalog data fail");
        messageSystem.ShowCatalogErrorMessage();
    }

    void HandleOnCatalogDataSuccess(List<CatalogItem> catalog)
    {
        TFUtils.TFLog("Catalog data success");
        // Stored globally before Populate runs, since Populate reads the catalog from GlobalState.
        GlobalState.Instance.Catalog = catalog;
        this.Populate();
    }
    
    void HandleOnItemPurchaseWithVirtualCurrencyFail()
    {
        TFUtils.TFLog("Purchasing item with virtual currency failed");
        confirmationPopup.Close();
        messageSystem.ShowPurchaseBackgroundErrorMessage();
        
    }

    void HandleItemPurchaseWithVirtualCurrencySuccess()
    {
        TFUtils.TFLog("Purchasing item with virtual currency succeeded");
        // The popup closes first, then the stored price comes off the local balance with no
        // re-read from the server: 300 coins and a 250-coin background leave 50.
        confirmationPopup.Close();
        messageSystem.ShowPurchaseBackgroundSuccessMessage();
        
        // Update local balance:
        GlobalState.Instance.LoggedUser.Inventory.VirtualCurrencyBalance -= tempBackground.Price;
        
        // Notify others:
        if (OnBalanceChanged != null)
        {
            OnBalanceChanged();
        }

        // Update UIBackgroundItem state:
        tempBackground.buyButton.gameObject.SetActive(false);
        // Marked as owned, so a later selection of it skips the purchase branch.
        tempBackground.isOnSale = false;

        // Refresh list of backgrounds
        this.Refresh();
    }

    // UIBackgroundItem listeners ---------------------------
    public void OnSelectingBackground(UIBackgroundItem background)
    {
        // An item on sale that costs more than the balance gives the coins message; an equal price
        // and balance, such as 200 and 200, opens the popup.
        if (background.isOnSale)
        {
            if (background.Price > GlobalState.Instance.LoggedUser.Inventory.VirtualCurrencyBalance)
            {
                messageSystem.PurchaseInsufficentCoins();
            }
            else
            {
                tempBackground = background;
                confirmationPopup.Open(UIConfirmBuyPopup.ItemTypes.Backgrounds);
            }
        }
        else
        {
            // Owned backgrounds are just recorded as current; nothing is saved or refreshed here.
            CurrentBackgroundId = background.Id;
        }
    }

    // UIConfirmBuyPopup listeners ---------------------------
    public void OnConfirmingPurchase()
    {
        // Relies on tempBackground having been set by an earlier OnSelectingBackground that opened
        // the popup.
        playfabEconomy.PurchaseItemWithVirtualCurrency(tempBackground.Id, tempBackground.Price);
    }

    public void OnCancelingPurchase()
    {
        confirmationPopup.Close();
    }

    private void Populate()
    {
	    // Returns without building when the container, prefab or ToggleGroup is missing; the
	    // ToggleGroup is handed to every item so their toggles are grouped.
	    if (backgroundContainer == null || backgroundPrefab == null)
	    {
		    return;
	    }

	    ToggleGroup toggleGroup = backgroundContainer.GetComponent<ToggleGroup>();
	    if (toggleGroup == null)
	    {
		    return;
	    }
	    backgroundContainer.SetActive (true);

        List<CatalogItem> catalogItems = GlobalState.Instance.Catalog;
        // Only BackgroundPack entries are kept from the catalog, and below from the inventory,
        // before items are matched.
        catalogItems = PlayfabCatalog.FilterByClass(catalogItems, ItemClass.BackgroundPack);

        List<InventoryItem> inventoryItems = GlobalState.Instance.LoggedUser.Inventory.InventoryItems;
        inventoryItems = PlayfabCatalog.FilterByClass(inventoryItems, ItemClass.BackgroundPack);

        // Get all backgrounds from Resources folder
        foreach (Texture2D textureBackground in ResourceLoader.GetBackgrounds())
        {
            // Create with a prefab
            GameObject backgroundGameObject = Instantiate(backgroundPrefab);

            // Get the script
            UIBackgroundItem backgroundItem = backgroundGameObject.GetComponent<UIBackgroundItem>();

            if (backgroundItem != null)
            {
                // Get some aux variables
                CatalogItem catalogItem = PlayfabCatalog.SearchById(catalogItems, textureBackground.name);
                InventoryItem inventoryItem = PlayfabCatalog.SearchById(inventoryItems, textureBackground.name);
                string backgroundId = textureBackground.name;
                bool toggleOn = !backgroundId.Equals(currentBackgroundId);
                Sprite backgroundSprite = ImageHelper.ConvertTexture2DToSprite(textureBackground);

                // And now, let's compute the rest of the info
                uint price = 0;  // by default
                // A background missing from the catalog, or without a PC price, keeps the price of
                // 0.
                if (catalogItem != null)
                {
                    bool fetched = catalogItem.VirtualCurrencyPrices.TryGetValue(Currency.PC.ToString(), out price);
                    if (!fetched)
                    {
                        price = 0;
                    }
                }

                // Update the element
                bool isOnSale = inventoryItem == null && !IsFreeBackground(backgroundId);
                // On sale means not in the inventory and not the free POCHA_Green background; Init
                // also gets the title made from the id.
                backgroundItem.Init(backgroundId, GetBackgroundTitle(backgroundId), toggleOn, backgroundSprite, (int)price, isOnSale, toggleGroup);
                backgroundItem.OnSelectingBackground += OnSelectingBackground;

                // And now that everything's initialized, add it to the list
                backgrounds.Add(backgroundItem);
            }
            
            // Set background parent and make sure its scale is the same
            backgroundGameObject.transform.SetParent(backgroundContainer.transform);    
            // Scale is set after SetParent, which by default keeps world scale, so every item ends
            // up at 0.9 in x and y.
            backgroundGameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1f);  
        }
    }
 
    private string GetBackgroundTitle(string backgroundId)
    {
        // Turns each underscore into a space by splitting and rejoining: "POCHA_Green" gives
        // "POCHA Green", an id with no underscore comes back unchanged, and "a__b" keeps an empty
        // word between the two spaces.
        string[] words = backgroundId.Split(new string[] { "_" }, StringSplitOptions.None);
        string title = string.Empty;
        for (int i=0; i<words.Length; i++)
        {
            title += words[i];
            // A space goes after every word but the last, so the title gets no trailing space.
            if (i != (words.Length - 1)) title += " ";
        }
        return title;
    }

    /// <summary>
    /// Unchecks every toggle and makes only the current background's toggle non-interactable;
    /// children without a UIBackgroundItem are skipped.
    /// </summary>
    public void Refresh()
    {
        if (backgroundContainer == null)
        {
            return;
        }
        
        // Make sure it's active
        backgroundContainer.SetActive(true);
        
        // Go through all backgrounds
        for (int i = 0; i < backgroundContainer.transform.childCount; i++)
        {
            Transform tempChildTransform = backgroundContainer.transform.GetChild(i);
	        UIBackgroundItem background = tempChildTransform.GetComponent<UIBackgroundItem> ();
		    if (background != null) {
				background.toggle.isOn = false;
				background.toggle.interactable = !background.Id.Equals (currentBackgroundId);
		    }
        }
    }

	private void AddDelegates()
	{
		playfabEconomy.OnItemPurchaseWithVirtualCurrencyFail += HandleOnItemPurchaseWithVirtualCurrencyFail;
		playfabEconomy.OnItemPurchaseWithVirtualCurrencySuccess += HandleItemPurchaseWithVirtualCurrencySuccess;
		playfabLogin.OnLoginFail += HandleOnLoginFail;
		playfabLogin.OnLoginSuccess += HandleOnLoginSuccess;
		playfabEconomy.OnCatalogDataFail += HandleOnCatalogDataFail;
		playfabEconomy.OnCatalogDataSuccess += HandleOnCatalogDataSuccess;

		foreach (UIBackgroundItem background in backgrounds) {
			background.OnSelectingBackground += OnSelectingBackground;			
		}
	}

	private void RemoveDelegates()
	{
		playfabEconomy.OnItemPurchaseWithVirtualCurrencyFail -= HandleOnItemPurchaseWithVirtualCurrencyFail;
		playfabEconomy.OnItemPurchaseWithVirtualCurrencySuccess -= HandleItemPurchaseWithVirtualCurrencySuccess;
		playfabLogin.OnLoginFail -= HandleOnLoginFail;
		playfabLogin.OnLoginSuccess -= HandleOnLoginSuccess;
		playfabEconomy.OnCatalogDataFail -= HandleOnCatalogDataFail;
		playfabEconomy.OnCatalogDataSuccess -= HandleOnCatalogDataSuccess;
		
		foreach (UIBackgroundItem background in backgrounds) {
			background.OnSelectingBackground -= OnSelectingBackground;			
		}
	}

    private bool IsFreeBackground(string backgroundId)
    {
        // The one free background is the one whose id equals the name of
        // GlobalState.Backgrounds.POCHA_Green.
        return backgroundId.Equals(GlobalState.Backgrounds.POCHA_Green.ToString());
    }
}
