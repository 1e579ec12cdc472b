/*
 * Queues menu feedback, covering profile, catalog, purchase, coin, guest and offline messages plus
 * localized PochaErrors codes, on the shared MessageSystem through this component's popup. The
 * localized texts are static fields that OnChangeLanguage refills on each language change, so
 * every instance shares them. Awake subscribes the handler and sets the language, and OnDestroy
 * unsubscribes. The Show/…Message methods only pass along the cached strings, or join them with a
 * number.
 */
using SmartLocalization;
using UnityEngine;

public class UIMenuMessages : MonoBehaviour
{
	/// <summary>
	/// Static text cache. Each field stays null until OnChangeLanguage has run at least once.
	/// </summary>
	public static string GetProfileSuccess;
	public static string GetProfileError;
	public static string GetCatalogError;
	public static string GetPurchaseAvatarError;
	public static string GetPurchaseAvatarSuccess;
	public static string GetNoEnoughCoins;
	public static string CoinsReturnedStart;
	public static string CoinsReturnedEnd;
	public static string CoinsDailyRewardStart;
	public static string CoinsDailyRewardEnd;
	public static string GuestPrivateGame;
	public static string InactiveFunction;
	public static string GetPurchaseDeckError;
	public static string GetPurchaseDeckSuccess;
	public static string GetPurchaseBackgroundError;
	public static string GetPurchaseBackgroundSuccess;
	public static string InsufficientCoins;
	public static string PlayOffline;

	public UIMessagePopup popup;

	/// <summary>
	/// This work runs in Awake rather than Start, so the texts can be filled before other
	/// components' Start methods call the Show methods.
	/// </summary>
	void Awake(){
		LanguageManager thisLanguageManager = LanguageManager.Instance;
		thisLanguageManager.OnChangeLanguage += OnChangeLanguage;
		thisLanguageManager.ChangeLanguage(GlobalState.Instance.CurrentLanguage);
	}
	
	void Start (){
	}

	void OnDestroy (){
		// The HasInstance check skips unsubscribing when the localization manager has already been
		// destroyed.
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	/// <summary>
	/// Stays up for 1.5f, shorter than the 2.5f most other messages here use.
	/// </summary>
	public void ShowProfileSuccessMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GetProfileSuccess, 1.5f, popup);
	}

	public void ShowProfileErrorMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GetProfileError, 2.5f, popup);
	}

	public void ShowCatalogErrorMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GetCatalogError, 2.5f, popup);
	}

	public void ShowPurchaseAvatarErrorMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GetPurchaseAvatarError, 2.5f, popup);
	}

	public void ShowPurchaseAvatarSuccessMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GetPurchaseAvatarSuccess, 2.5f, popup);
	}

	public void ShowPurchaseDeckErrorMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GetPurchaseDeckError, 2.5f, popup);
	}

	public void ShowPurchaseDeckSuccessMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GetPurchaseDeckSuccess, 2.5f, popup);
	}

	public void ShowPurchaseBackgroundErrorMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GetPurchaseBackgroundError, 2.5f, popup);
	}

	public void ShowPurchaseBackgroundSuccessMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GetPurchaseBackgroundSuccess, 2.5f, popup);
	}

	/// <summary>
	/// Resolves the code through PochaErrors, which sets the current language itself, and shows the
	/// result for 5f, longer than the other menu messages.
	/// </summary>
	public void ShowPochaErrorMessage(PochaErrors.EErrorType errorCode) {
		string connectionErrorMessage = PochaErrors.GetErrorMessage(errorCode);
        TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(connectionErrorMessage, 5f, popup);
    }

	public void NoEnoughCoins(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GetNoEnoughCoins, 2.5f, popup);
	}

	/// <summary>
	/// The start and end pieces carry their own padding spaces, so 20 coins gives
	/// "&lt;CoinsReturnedStart&gt; 20 &lt;CoinsReturnedEnd&gt;".
	/// </summary>
	public void CoinsReturnedMessage(int coins){
		string returnCoins = CoinsReturnedStart + coins.ToString() + CoinsReturnedEnd;
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(returnCoins, 2.5f, popup);
	}

	public void CoinsDailyRewardMessage(int coins){
		string coinsMessage = CoinsDailyRewardStart + coins.ToString() + CoinsDailyRewardEnd;
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(coinsMessage, 2.5f, popup);
	}

	public void GuestPrivateGameMessage() {
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(GuestPrivateGame, 2.5f, popup);
	}

	public void InactiveFunctionMessage(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(InactiveFunction, 2.5f, popup);
	}

	public void PurchaseInsufficentCoins(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(InsufficientCoins, 2.5f, popup);
	}

	public void TryToPlayOffline(){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(PlayOffline, 2.5f, popup);
	}

	/// <summary>
	/// Most keys live under ptg.UIMenuMessages. InactiveFunction and PlayOffline read keys from
	/// other groups. The four coin pieces get a space on their inner side, ready to be joined with
	/// a number.
	/// </summary>
	void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		GetProfileSuccess = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.GetProfileSuccess");
		GetProfileError = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.GetProfileError");
		GetCatalogError = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.GetCatalogError");
		GetPurchaseAvatarError = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.GetPurchaseAvatarError");
		GetPurchaseAvatarSuccess = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.GetPurchaseAvatarSuccess");
		GetNoEnoughCoins = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.NoEnoughCoins");
		CoinsReturnedStart = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.CoinsReturnedStart")+" ";
		CoinsReturnedEnd = " "+thisLanguageManager.GetTextValue("ptg.UIMenuMessages.CoinsReturnedEnd");
		CoinsDailyRewardStart = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.CoinsDailyRewardStart")+" ";
		CoinsDailyRewardEnd = " "+thisLanguageManager.GetTextValue("ptg.UIMenuMessages.CoinsDailyRewardEnd");
		GuestPrivateGame = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.GuestPrivateGame");
		InactiveFunction = thisLanguageManager.GetTextValue("ptg.option.inactive");
		GetPurchaseDeckError = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.GetPurchaseDeckError");
		GetPurchaseDeckSuccess = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.GetPurchaseDeckSuccess");
		GetPurchaseBackgroundError = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.GetPurchaseBackgroundError");
		GetPurchaseBackgroundSuccess = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.GetPurchaseBackgroundSuccess");
		InsufficientCoins = thisLanguageManager.GetTextValue("ptg.UIMenuMessages.InsufficientCoins");
		PlayOffline = thisLanguageManager.GetTextValue("ptg.offline.message.text");
	}

	/// <summary>
	/// Shows the caller's text as passed, with no localization.
	/// </summary>
	public void ShowCustomMessage(string msg){
		TFMonoBehaviourSingleton<MessageSystem>.Instance.AddMessage(msg, 2.5f, popup);
	}
	
	
}
