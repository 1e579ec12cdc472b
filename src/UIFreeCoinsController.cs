/*
 * Grants free coins for sharing on Facebook or watching a rewarded video, and keeps the shown
 * balance in step. A shop-item click stores the chosen item, then starts the share or the ad. Its
 * success callback runs UpdateEconomy, which reads the reward from that stored item. Playfab adds
 * the coins for signed-in users, while guests get the new balance computed locally, and both
 * routes end in the same success handler that saves the user and refreshes the text.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Tag.Delegates;

public class UIFreeCoinsController : MonoBehaviour
{
	[Header("In-game economy references")]
	public UIShopItem facebookShopItem;
	public UIShopItem videoShopItem;
	public Text balanceText;

	[Header("Message system")]
	public UIFreeCoinsMessages messageSystem;

	private PlayfabEconomy playfabEconomy;
	private string content, description;
	private UIShopItem currentShopItem;

	private void Awake()
	{
		// Shows the stored balance at once; it is replaced later only by a successful grant.
		balanceText.text = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Inventory.VirtualCurrencyBalance.ToString();
		playfabEconomy = new PlayfabEconomy(false);
	}
	private void OnEnable ()
	{
		//Start Languages
		LanguageManager languageManager = LanguageManager.Instance;
		
		languageManager.OnChangeLanguage += OnChangeLanguage;
		
		languageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);

		facebookShopItem.OnSelectingShopItem += OnShopItemClicked;
		videoShopItem.OnSelectingShopItem += OnShopItemClicked;

		TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.OnFacebookShareSuccess += HandleShareOnFacebookSuccess;
		TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.OnFacebookShareFail += HandleShareOnFacebookFail;

		playfabEconomy.OnVirtualCurrencyOperationSuccess += HandleAddVirtualCurrencySuccess;
		playfabEconomy.OnVirtualCurrencyOperationFail += HandleAddVirtualCurrencyFail;
	}
	
	private void OnDisable()
	{
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;

		facebookShopItem.OnSelectingShopItem -= OnShopItemClicked;
		videoShopItem.OnSelectingShopItem -= OnShopItemClicked;

		TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.OnFacebookShareSuccess -= HandleShareOnFacebookSuccess;
		TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.OnFacebookShareFail -= HandleShareOnFacebookFail;
		
		playfabEconomy.OnVirtualCurrencyOperationSuccess -= HandleAddVirtualCurrencySuccess;
		playfabEconomy.OnVirtualCurrencyOperationFail -= HandleAddVirtualCurrencyFail;
	}

	private void OnShopItemClicked(UIShopItem shopItem)
	{
		// Kept so UpdateEconomy, called later from an async share or ad callback, knows which
		// item's reward to grant.
		currentShopItem = shopItem;
		switch( shopItem.itemType )
		{
		case ShopItemType.shareOnFacebook:
			// The localized content and description are filled by OnChangeLanguage.
			TFMonoBehaviourSingleton<GlobalState>.Instance.FacebookManager.ShareContent(content, description, true, true);
			break;
			
		case ShopItemType.rewardedVideo:
			bool videoAvailable = TFMonoBehaviourSingleton<AdsManager>.Instance.ShowRewardedAd(HandleShowVideoResult);
			if(!videoAvailable)
			{
				messageSystem.ShowAdUnavailableErrorMessage();
			}
			break;
		}
	}

	private void HandleShowVideoResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			TFUtils.TFLog("The ad was successfully shown.");
			// Only a fully watched video grants coins; skipped or failed videos show an error
			// message instead.
			UpdateEconomy();
			break;
			
		case ShowResult.Skipped:
			TFUtils.TFLog("The ad was skipped before reaching the end.");
			messageSystem.ShowAdSkippedErrorMessage();
			break;
			
		case ShowResult.Failed:
			TFUtils.TFLogError("The ad failed to be shown.");
			messageSystem.ShowAdFailedErrorMessage();
			break;
		}
	}
	
	private void HandleShareOnFacebookSuccess()
	{
		TFUtils.TFLog("Content shared on Facebook successfully.");
		UpdateEconomy();
	}
	
	private void HandleShareOnFacebookFail()
	{
		TFUtils.TFLog("Content not chared on Facebook.");
		messageSystem.ShowFacebookShareErrorMessage();
	}
	

	/// <summary>
	/// The balance replaces the stored value, is saved, and is shown in balanceText before the
	/// coins message appears.
	/// </summary>
	private void HandleAddVirtualCurrencySuccess(int amount, int balance, bool consumable)
	{
		TFUtils.TFLog("Add virtual currency succeeded (Amount=" + amount + ")");
		TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Inventory.VirtualCurrencyBalance = balance;
		PersistenceManager.SaveLoggedUser(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser);
		balanceText.text = balance.ToString();
		messageSystem.ShowCoinsMessage(amount);
	}
	private void HandleAddVirtualCurrencyFail(string msg)
	{
		TFUtils.TFLog("Add virtual currency failed: " + msg);
		messageSystem.ShowCoinsErrorMessage(msg);
	}


	public void OnBackButtonClicked ()
	{
		SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.menu);
	}
	public void GoToCoinStore()
	{
		SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.coinstore);
	}
	
	private void UpdateEconomy()
	{
		// Reads the reward from the item clicked last, so this only runs after OnShopItemClicked
		// has set currentShopItem.
		int rewardAmount = currentShopItem.GetRewardAmount();

		//Check if currently logged user is a guest, in which case we only add the currency locally, and 
		//not add it to playfab, since guests do not appear in Playfab at all (because no login has been made for them)
		if(TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.LoginMethod == LoginMethod.Guest)
		{
			//Directly add the currency
			int amount = rewardAmount;
			int balance = TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.Inventory.VirtualCurrencyBalance + amount;
			HandleAddVirtualCurrencySuccess(amount, balance, true);
		}
		else
		{
			playfabEconomy.AddUserVirtualCurrency(rewardAmount);
		}

		// Awarded once the grant is requested, before Playfab has replied.
		TFMonoBehaviourSingleton<GlobalState>.Instance.LoggedUser.WinAchievement( AchievementTypes.TheOportunist );
	}

	
	private void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		content = thisLanguageManager.GetTextValue("ptg.UIFreeCoinsController.content");
		description = thisLanguageManager.GetTextValue("ptg.UIFreeCoinsController.description");
	}
}
