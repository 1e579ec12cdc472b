/*
 * Deck selection and purchase panel: it loads the catalog if needed, builds one UIDeckItem per
 * deck texture, and either selects an owned deck or runs a confirm-then-buy flow with virtual
 * currency. Catalog loading is asynchronous. A guest user first logs in, then the catalog is
 * requested, and the catalog success handler stores it globally and populates the list. Purchase
 * state lives in tempDeck from the selection, through the popup confirmation, to the success
 * handler, which lowers the local balance, raises OnBalanceChanged and refreshes the toggles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDecks : UIPanel
{
    // Decks
    [Header("Decks")]
    public GameObject deckContainer;
    public GameObject deckPrefab;
    
    // Popup
    [Header("Popup")]
    public UIConfirmBuyPopup confirmationPopup;
    
    // Message system
    [Header("Message system")]
    public UIMenuMessages messageSystem;
    
    // Variables ------------------------------------------------

	private string currentDeckId;
    /// <summary>
    /// Deck awaiting purchase. It is set only when an affordable deck that is on sale is chosen,
    /// and is read by OnConfirmingPurchase and the purchase success handler.
    /// </summary>
    private UIDeckItem tempDeck;

    private PlayfabLogin playfabLogin;
    private PlayfabEconomy playfabEconomy;
	/// <summary>
	/// Every UIDeckItem built by Populate, kept so their selection listeners can be removed on
	/// disable and added again on enable.
	/// </summary>
	private List<UIDeckItem> decks = new List<UIDeckItem> ();

    public string CurrentDeckId
    {
		get { return currentDeckId; }
		set { currentDeckId = value; }
    }
    
    public delegate void BalanceChanged();
    /// <summary>
    /// Raised after a purchase succeeds, once the local balance has already been reduced, so
    /// listeners read the new value.
    /// </summary>
    public event BalanceChanged OnBalanceChanged;
    
    // Initialization -------------------------------------------

    void Awake()
    {
        // Created in Awake so they exist before OnEnable subscribes to their events.
        playfabLogin = new PlayfabLogin(false);
		playfabEconomy = new PlayfabEconomy(false);
    }

    void OnEnable()
    {
		// OnEnable runs before Start on first activation, so Populate and Refresh already compare
		// against this id.
		CurrentDeckId = GlobalState.Instance.CurrentDeck.ToString ();
        AddDelegates();
    }
    
    void OnDisable()
    {
        RemoveDelegates();
    }

    void Start()
    {
        if (GlobalState.Instance.Catalog == null)
        {
			// Stays hidden until the catalog arrives; Populate or Refresh turns it on again.
			deckContainer.SetActive (false);
			if(GlobalState.Instance.LoggedUser.IsPremiumAccount())
			{
				playfabEconomy.GetCatalogItems();
			}
			else
			{
				// Non-premium users need a guest session first; HandleOnLoginSuccess then requests
				// the catalog.
				playfabLogin.GuestLogin(false);
			}
        }
		else {
			// Children mean the list was built on an earlier pass, so only the toggle states are
			// updated and no duplicate items are created.
			if(deckContainer.transform.childCount == 0)
			{
				this.Populate();
			}
			else {
				this.Refresh();
			}
		}

		StartCoroutine (myUpdate ());

    }

	/// <summary>
	/// Runs for the panel's whole life, checking every 0.2 seconds and snapping the container's
	/// world x back to 0; assigning a Vector2 also sets z to 0.
	/// </summary>
	IEnumerator myUpdate()
	{
		while (true) {
			// Keep the container at x = 0
			if(deckContainer.transform.position.x != 0){
				deckContainer.transform.position = new Vector2(0,deckContainer.transform.position.y);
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
        // Cached globally, so later Start calls skip the request and go straight to Populate or
        // Refresh.
        GlobalState.Instance.Catalog = catalog;
        this.Populate();
    }
    
    void HandleOnItemPurchaseWithVirtualCurrencyFail()
    {
        TFUtils.TFLog("Purchasing item with virtual currency failed");
        confirmationPopup.Close();
        messageSystem.ShowPurchaseDeckErrorMessage();
        
    }

    void HandleItemPurchaseWithVirtualCurrencySuccess()
    {
        // The balance is lowered locally by the deck's price, not fetched again, and
        // OnBalanceChanged fires only after that.
        TFUtils.TFLog("Purchasing item with virtual currency succeeded");
        confirmationPopup.Close();
        messageSystem.ShowPurchaseDeckSuccessMessage();
        
        // Update local balance:
        GlobalState.Instance.LoggedUser.Inventory.VirtualCurrencyBalance -= tempDeck.Price;
        
        // Notify others:
        if (OnBalanceChanged != null)
        {
            OnBalanceChanged();
        }

        // Update UIDeckItem state:
        tempDeck.buyButton.gameObject.SetActive(false);
        // With isOnSale cleared, selecting this deck again sets CurrentDeckId instead of opening
        // the purchase popup.
        tempDeck.isOnSale = false;

        // Refresh list of decks
        this.Refresh();
    }

    // UIDeckItem listeners ---------------------------
    public void OnSelectingDeck(UIDeckItem deck)
    {
        // Owned or free decks are selected at once; decks on sale enter the purchase flow only
        // when the user can afford them.
        if (deck.isOnSale)
        {
            // A price equal to the balance is allowed: price 100 with balance 100 opens the popup,
            // and price 101 shows the insufficient coins message.
            if (deck.Price > GlobalState.Instance.LoggedUser.Inventory.VirtualCurrencyBalance)
            {
                messageSystem.PurchaseInsufficentCoins();
            }
            else
            {
                tempDeck = deck;
                confirmationPopup.Open(UIConfirmBuyPopup.ItemTypes.Decks);
            }
        }
        else
        {
            // Only the panel's own id changes here; this class never writes
            // GlobalState.CurrentDeck.
            CurrentDeckId = deck.Id;
        }
    }

    // UIConfirmBuyPopup listeners ---------------------------
    public void OnConfirmingPurchase()
    {
        // Relies on tempDeck set by OnSelectingDeck; the result comes back through the purchase
        // success or fail handler.
        playfabEconomy.PurchaseItemWithVirtualCurrency(tempDeck.Id, tempDeck.Price);
    }

    public void OnCancelingPurchase()
    {
        confirmationPopup.Close();
    }

    private void Populate()
    {
	    // Returns silently if the scene references or the container's ToggleGroup are missing,
	    // leaving the container in its current state.
	    if (deckContainer == null || deckPrefab == null)
	    {
		    return;
	    }

	    ToggleGroup toggleGroup = deckContainer.GetComponent<ToggleGroup>();
	    if (toggleGroup == null)
	    {
		    return;
	    }
	    deckContainer.SetActive (true);

        List<CatalogItem> catalogItems = GlobalState.Instance.Catalog;
        // Only DeckPack items count, both for prices from the catalog and for ownership from the
        // inventory.
        catalogItems = PlayfabCatalog.FilterByClass(catalogItems, ItemClass.DeckPack);

        List<InventoryItem> inventoryItems = GlobalState.Instance.LoggedUser.Inventory.InventoryItems;
        inventoryItems = PlayfabCatalog.FilterByClass(inventoryItems, ItemClass.DeckPack);

        // Get all decks from Resources folder
        foreach (Texture2D textureDeck in ResourceLoader.GetDecks())
        {
            // Create with a prefab
            GameObject deckGameObject = Instantiate(deckPrefab);

            // Get the script
            UIDeckItem deckItem = deckGameObject.GetComponent<UIDeckItem>();

            if (deckItem != null)
            {
                // Get some aux variables
                CatalogItem catalogItem = PlayfabCatalog.SearchById(catalogItems, textureDeck.name);
                InventoryItem inventoryItem = PlayfabCatalog.SearchById(inventoryItems, textureDeck.name);
                // A deck is identified by its texture name, which is also looked up as the item id
                // in the catalog and the inventory.
                string deckId = textureDeck.name;
                // True for every deck except the currently selected one.
                bool toggleOn = !deckId.Equals(currentDeckId);
                Sprite deckSprite = ImageHelper.ConvertTexture2DToSprite(textureDeck);

                // And now, let's compute the rest of the info
                uint price = 0;  // by default
                if (catalogItem != null)
                {
                    // Price is read from the PC currency entry. A deck missing from the catalog or
                    // without a PC price costs 0, and the uint is cast to int when passed to Init.
                    bool fetched = catalogItem.VirtualCurrencyPrices.TryGetValue(Currency.PC.ToString(), out price);
                    if (!fetched)
                    {
                        price = 0;
                    }
                }

                // Update the element
                bool isOnSale = inventoryItem == null && !IsFreeDeck(deckId);
                // A deck is on sale only when the inventory lacks it and it is not the free deck,
                // so the free deck is never sold even when unowned.
                deckItem.Init(deckId, GetDeckTitle(deckId), toggleOn, deckSprite, (int)price, isOnSale, toggleGroup);
                // Subscribed here because OnEnable ran before this list was filled; later enables
                // subscribe again through AddDelegates.
                deckItem.OnSelectingDeck += OnSelectingDeck;

                // And now that everything's initialized, add it to the list
                decks.Add(deckItem);
            }
            
            // Set deck parent and make sure its scale is the same
            deckGameObject.transform.SetParent(deckContainer.transform);    
            // Each item is scaled to 0.9 in x and y after it is parented.
            deckGameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1f);  
        }
    }
 
    private string GetDeckTitle(string deckId)
    {
        // Joins underscore-separated parts with spaces, so "red_classic" gives "red classic";
        // empty parts are kept, so a double underscore yields two spaces.
        string[] words = deckId.Split(new string[] { "_" }, StringSplitOptions.None);
        string title = string.Empty;
        for (int i=0; i<words.Length; i++)
        {
            title += words[i];
            if (i != (words.Length - 1)) title += " ";
        }
        return title;
    }

    /// <summary>
    /// Sets every child's toggle to off and makes the current deck the only one that cannot be
    /// interacted with; children without a UIDeckItem are skipped.
    /// </summary>
    public void Refresh()
    {
        if (deckContainer == null)
        {
            return;
        }
        
        // Make sure it's active
        deckContainer.SetActive(true);
        
        // Go through all decks
        for (int i = 0; i < deckContainer.transform.childCount; i++)
        {
            Transform tempChildTransform = deckContainer.transform.GetChild(i);
	        UIDeckItem deck = tempChildTransform.GetComponent<UIDeckItem> ();
		    if (deck != null) {
				deck.toggle.isOn = false;
				deck.toggle.interactable = !deck.Id.Equals (currentDeckId);
		    }
        }
    }

	/// <summary>
	/// Paired with RemoveDelegates on disable, so re-enabling the panel never adds the same handler
	/// twice.
	/// </summary>
	private void AddDelegates()
	{
		playfabEconomy.OnItemPurchaseWithVirtualCurrencyFail += HandleOnItemPurchaseWithVirtualCurrencyFail;
		playfabEconomy.OnItemPurchaseWithVirtualCurrencySuccess += HandleItemPurchaseWithVirtualCurrencySuccess;
		playfabLogin.OnLoginFail += HandleOnLoginFail;
		playfabLogin.OnLoginSuccess += HandleOnLoginSuccess;
		playfabEconomy.OnCatalogDataFail += HandleOnCatalogDataFail;
		playfabEconomy.OnCatalogDataSuccess += HandleOnCatalogDataSuccess;

		foreach (UIDeckItem deck in decks) {
			deck.OnSelectingDeck += OnSelectingDeck;			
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
		
		foreach (UIDeckItem deck in decks) {
			deck.OnSelectingDeck -= OnSelectingDeck;			
		}
	}

    private bool IsFreeDeck(string deckId)
    {
        // Only the deck whose id equals the name of the POCHA value is free.
        return deckId.Equals(CardsResources.Decks.POCHA.ToString());
    }
}
