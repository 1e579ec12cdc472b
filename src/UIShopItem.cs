/*
 * A reward button in the shop, configured by itemType. Start hooks the language-change event,
 * applies the current language from GlobalState, then sets the icon, button text and reward amount
 * by switching on itemType. A click raises OnSelectingShopItem with this item for the three reward
 * types and only logs for any other type. Listeners can read GetRewardAmount for the coins to
 * grant.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Tag.Delegates;

public class UIShopItem : MonoBehaviour
{
	public delegate void SelectingShopItem(UIShopItem shopItem);
	public event SelectingShopItem OnSelectingShopItem;

	[Header("Item type")]
	public ShopItemType itemType;

	[Header("UI references")]
	public Image iconImage;
	public Text coinsText;
	public Text buttonText;

	[Header("Icon sprites")]
	public Sprite videoSprite;
	public Sprite facebookSprite;
	public Sprite invitationSprite;


	/// <summary>
	/// Localized button captions, filled by OnChangeLanguage and read by GetButtonText.
	/// </summary>
	private string view;
	private string share;
	private string invite;
		
	[Header("Rewards amount")]
	public int videoAmount = 200;
	public int facebookAmount = 100;
	public int invitationAmount = 150;

	#region Callbacks

	void Start()
	{
		LanguageManager thisLanguageManager = LanguageManager.Instance;
		// Subscribing before ChangeLanguage lets the handler fill the captions, if that call
		// raises the event, before GetButtonText reads them below.
		thisLanguageManager.OnChangeLanguage += OnChangeLanguage;

		thisLanguageManager.ChangeLanguage(TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);

		iconImage.sprite = GetIconImage();
		buttonText.text = GetButtonText();
		coinsText.text = GetRewardAmount().ToString();
	}

	void OnDestroy()
	{
		// HasInstance is checked first so teardown only unsubscribes from a manager that exists.
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	#endregion

	#region public interface

	public void OnButtonClick()
	{
		switch (itemType)
		{
		case ShopItemType.rewardedVideo:
		case ShopItemType.shareOnFacebook:
		case ShopItemType.inviteFriend:
			if (OnSelectingShopItem != null) { OnSelectingShopItem(this);
				} break;
		default:
			TFUtils.TFLog("Do something when button is pressed");
			break;
		}
	}

	#endregion

	#region Private Functions

	private string GetButtonText()
	{
		switch (itemType)
		{
		case ShopItemType.rewardedVideo: return this.view;
		case ShopItemType.shareOnFacebook: return this.share;
		case ShopItemType.inviteFriend: return this.invite;
		// Unknown types show a fixed placeholder rather than null.
		default: return "NON ASSIGNED TEXT";
		}
	}

	public int GetRewardAmount()
	{
		switch (itemType)
		{
		case ShopItemType.rewardedVideo: return videoAmount;
		case ShopItemType.shareOnFacebook: return facebookAmount;
		case ShopItemType.inviteFriend: return invitationAmount;
		// Types without a reward give 0 coins.
		default: return 0;
		}
	}

	private Sprite GetIconImage()
	{
		switch (itemType)
		{
		case ShopItemType.rewardedVideo: return videoSprite;
		case ShopItemType.shareOnFacebook: return facebookSprite;
		case ShopItemType.inviteFriend: return invitationSprite;
		default:
			TFUtils.TFLog ("Missing sprite for " + itemType);
			return null;
		}
	}

	// Callbacks
	private void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		// The keys are looked up again on every language change.
		this.view = thisLanguageManager.GetTextValue("ptg.UIShopItem.view");

		this.share = thisLanguageManager.GetTextValue("ptg.UIShopItem.share");

		this.invite = thisLanguageManager.GetTextValue("ptg.UIShopItem.invite");
	}

	#endregion





}
