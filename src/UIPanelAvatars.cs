/*
 * Shows every avatar texture as a toggle in a grid, where the player picks an avatar already owned
 * or buys one with coins. On start it needs the catalog cached in GlobalState. When that is
 * missing, the container is hidden and the catalog is fetched: straight away for a premium
 * account, or after a guest login otherwise. The catalog handler then builds the items. A purchase
 * runs in three steps: OnSelectingAvatar stores the avatar in tempAvatar and opens the popup,
 * OnConfirmingPurchase sends the request, and the success handler charges the local balance and
 * refreshes the toggles. Playfab and avatar events are subscribed on enable and dropped on
 * disable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The avatars of the profile: an owned one is chosen, the others are bought with coins. Made the
/// way UIPanelDecks is.
/// </summary>
public class UIPanelAvatars : UIPanel
{
    // Avatars
    [Header("Avatars")]
    public GameObject avatarContainer;
    /// <summary>
    /// Needs a UIAvatar component; an instance without one is still parented to the container, but
    /// it is not set up or kept in avatars.
    /// </summary>
    public GameObject avatarPrefab;
    
    // Popup
    [Header("Popup")]
    public UIConfirmBuyPopup confirmationPopup;
    
    // Message system
    [Header("Message system")]
    public UIMenuMessages messageSystem;
    
    // Variables ------------------------------------------------

	private string currentAvatarId;
    /// <summary>
    /// The avatar awaiting purchase, set only when the player can afford it. OnConfirmingPurchase
    /// and the purchase success handler read it, so they rely on that step having run.
    /// </summary>
    private UIAvatar tempAvatar;

    private PlayfabLogin playfabLogin;
    private PlayfabEconomy playfabEconomy;
	/// <summary>
	/// Items made by Populate, kept so AddDelegates and RemoveDelegates can hook and unhook their
	/// selection events.
	/// </summary>
	private List<UIAvatar> avatars = new List<UIAvatar> ();

    public string CurrentAvatarId
    {
		get { return currentAvatarId; }
		set { currentAvatarId = value; }
    }
    
    public delegate void BalanceChanged();
    /// <summary>
    /// Raised only after a successful purchase, once the local balance has been lowered, so
    /// listeners read the new amount.
    /// </summary>
    public event BalanceChanged OnBalanceChanged;
    
    // Initialization -------------------------------------------

    void Awake()
    {
        // Made in Awake because OnEnable, which Unity calls right after, subscribes to their
        // events.
        playfabLogin = new PlayfabLogin(false);
		playfabEconomy = new PlayfabEconomy(false);
    }

    void OnEnable()
    {
		// Read from the logged user on every enable; choosing an owned avatar later changes only
		// this panel's copy.
		CurrentAvatarId = GlobalState.Instance.LoggedUser.AvatarName;
        AddDelegates();
    }
    
    void OnDisable()
    {
        RemoveDelegates();
    }

    void Start()
    {
        // A null catalog means none was fetched yet; once HandleOnCatalogDataSuccess stores it, a
        // later Start builds without a request.
        if (GlobalState.Instance.Catalog == null)
        {
			avatarContainer.SetActive (false);
			if(GlobalState.Instance.LoggedUser.IsPremiumAccount())
			{
				playfabEconomy.GetCatalogItems();
			}
			else
			{
				// Only a guest session is opened here; HandleOnLoginSuccess asks for the catalog
				// once it succeeds.
				playfabLogin.GuestLogin(false);
			}
        }
		else {
			// An empty container means the items were never built; otherwise the existing ones
			// only get their toggles reset.
			if(avatarContainer.transform.childCount == 0)
			{
				this.Populate();
			}
			else {
				this.Refresh();
			}
		}

		StartCoroutine (myUpdate ());

    }

	IEnumerator myUpdate()
	{
		while (true) {
			// Keep the container at x = 0
			if(avatarContainer.transform.position.x != 0){
				// Sets the world position, not the local one; the Vector2 converts to a Vector3
				// with z set to 0.
				avatarContainer.transform.position = new Vector2(0,avatarContainer.transform.position.y);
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
        GlobalState.Instance.Catalog = catalog;
        this.Populate();
    }
    
    void HandleOnItemPurchaseWithVirtualCurrencyFail()
    {
        TFUtils.TFLog("Purchasing item with virtual currency failed");
        confirmationPopup.Close();
        messageSystem.ShowPurchaseAvatarErrorMessage();
        
    }

    void HandleItemPurchaseWithVirtualCurrencySuccess()
    {
        TFUtils.TFLog("Purchasing item with virtual currency succeeded");
        // The balance is lowered locally by the stored price, not read back from the server: 500
        // coins and a 120-coin avatar leave 380.
        confirmationPopup.Close();
        messageSystem.ShowPurchaseAvatarSuccessMessage();
        
        // Update local balance:
        GlobalState.Instance.LoggedUser.Inventory.VirtualCurrencyBalance -= tempAvatar.Price;
        
        // Notify others:
        if (OnBalanceChanged != null)
        {
            OnBalanceChanged();
        }

        // Update UIAvatar state:
        tempAvatar.buyButton.gameObject.SetActive(false);
        // With isOnSale false, selecting this avatar again takes the plain choice branch of
        // OnSelectingAvatar.
        tempAvatar.isOnSale = false;

        // Refresh list of avatars
        this.Refresh();
    }

    // UIAvatar listeners ---------------------------
    public void OnSelectingAvatar(UIAvatar avatar)
    {
        // A price equal to the balance is allowed: 100 coins buys a 100-coin avatar, while a
        // 101-coin one shows the not-enough-coins message.
        if (avatar.isOnSale)
        {
            if (avatar.Price > GlobalState.Instance.LoggedUser.Inventory.VirtualCurrencyBalance)
            {
                messageSystem.PurchaseInsufficentCoins();
            }
            else
            {
                tempAvatar = avatar;
                confirmationPopup.Open(UIConfirmBuyPopup.ItemTypes.Avatars);
            }
        }
        else
        {
            // An owned avatar is only recorded as current; no refresh or save happens here.
            CurrentAvatarId = avatar.Id;
        }
    }

    // UIConfirmBuyPopup listeners ---------------------------
    public void OnConfirmingPurchase()
    {
        // Uses tempAvatar, so it must follow an OnSelectingAvatar call that reached the popup.
        playfabEconomy.PurchaseItemWithVirtualCurrency(tempAvatar.Id, tempAvatar.Price);
    }

    public void OnCancelingPurchase()
    {
        confirmationPopup.Close();
    }

    private void Populate()
    {
	    // Builds nothing when the container, prefab or ToggleGroup is missing, which leaves the
	    // container as Start left it, possibly hidden.
	    if (avatarContainer == null || avatarPrefab == null)
	    {
		    return;
	    }

	    ToggleGroup toggleGroup = avatarContainer.GetComponent<ToggleGroup>();
	    if (toggleGroup == null)
	    {
		    return;
	    }
	    avatarContainer.SetActive (true);

        List<CatalogItem> catalogItems = GlobalState.Instance.Catalog;
        catalogItems = PlayfabCatalog.FilterByClass(catalogItems, ItemClass.AvatarPack);

        List<InventoryItem> inventoryItems = GlobalState.Instance.LoggedUser.Inventory.InventoryItems;
        inventoryItems = PlayfabCatalog.FilterByClass(inventoryItems, ItemClass.AvatarPack);

        // Get all avatars from Resources folder
        foreach (Texture2D textureAvatar in ResourceLoader.GetAvatars())
        {
            // Create with a prefab
            GameObject avatarGameObject = Instantiate(avatarPrefab);

            // Get the script
            UIAvatar avatarItem = avatarGameObject.GetComponent<UIAvatar>();

            if (avatarItem != null)
            {
                // Get some aux variables
                CatalogItem catalogItem = PlayfabCatalog.SearchById(catalogItems, textureAvatar.name);
                // Items are matched to catalog and inventory entries by the texture's name, which
                // also serves as the avatar id.
                InventoryItem inventoryItem = PlayfabCatalog.SearchById(inventoryItems, textureAvatar.name);
                string avatarId = textureAvatar.name;
                bool toggleOn = !avatarId.Equals(currentAvatarId);
                Sprite avatarSprite = ImageHelper.ConvertTexture2DToSprite(textureAvatar);

                // And now, let's compute the rest of the info
                uint price = 0;  // by default
                // Stays 0 when the avatar has no catalog entry or no PC price.
                if (catalogItem != null)
                {
                    bool fetched = catalogItem.VirtualCurrencyPrices.TryGetValue(Currency.PC.ToString(), out price);
                    if (!fetched)
                    {
                        price = 0;
                    }
                }

                // Update the element
                bool isOnSale = inventoryItem == null && !IsFreeAvatar(avatarId);
                // An avatar is on sale when it is missing from the inventory and is not the free
                // "default" one; the uint price is cast to int for Init.
                avatarItem.Init(avatarId, toggleOn, avatarSprite, (int)price, isOnSale, toggleGroup);
                avatarItem.OnSelectingAvatar += OnSelectingAvatar;

                // And now that everything's initialized, add it to the list
                avatars.Add(avatarItem);
            }
            
            // Set avatar parent and make sure its scale is the same
            avatarGameObject.transform.SetParent(avatarContainer.transform);    
            // SetParent keeps world scale by default, so the local scale is set after it to give
            // every item the same 0.9 size in x and y.
            avatarGameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1f);  
        }
    }
 
    /// <summary>
    /// Unchecks every toggle and makes only the current avatar's toggle non-interactable, so it
    /// cannot be picked again; children without a UIAvatar are skipped.
    /// </summary>
    public void Refresh()
    {
        if (avatarContainer == null)
        {
            return;
        }
        
        // Make sure it's active
        avatarContainer.SetActive(true);
        
        // Go through all avatars
        for (int i = 0; i < avatarContainer.transform.childCount; i++)
        {
            Transform tempChildTransform = avatarContainer.transform.GetChild(i);
	        UIAvatar avatar = tempChildTransform.GetComponent<UIAvatar> ();
		    if (avatar != null) {
				avatar.toggle.isOn = false;
				avatar.toggle.interactable = !avatar.Id.Equals (currentAvatarId);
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

		foreach (UIAvatar avatar in avatars) {
			avatar.OnSelectingAvatar += OnSelectingAvatar;			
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
		
		foreach (UIAvatar avatar in avatars) {
			avatar.OnSelectingAvatar -= OnSelectingAvatar;			
		}
	}

    private bool IsFreeAvatar(string avatarId)
    {
        return avatarId.Equals("default");
    }
}
