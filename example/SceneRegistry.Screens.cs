// The screens the menu opens with their own scene: coinstore, freecoins, credits, tutorial,
// animtutorial, leaderboards.
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;
using Tag.Delegates;

public static partial class SceneRegistry
{
	static void RegisterScreenScenes()
	{
		Host.RegisterScene(SceneNavigator.Scenes.coinstore.ToString(), CoinStore);
		Host.RegisterScene(SceneNavigator.Scenes.freecoins.ToString(), FreeCoins);
		Host.RegisterScene(SceneNavigator.Scenes.credits.ToString(), Credits);
		Host.RegisterScene(SceneNavigator.Scenes.tutorial.ToString(), Tutorial);
		Host.RegisterScene(SceneNavigator.Scenes.animtutorial.ToString(), AnimTutorial);
		Host.RegisterScene(SceneNavigator.Scenes.leaderboards.ToString(), Leaderboards);
		Host.RegisterPrefab("Prefabs/LeaderboardListItem", () =>
		{
			UILeaderboardListItem item = Wiring.Root<UILeaderboardListItem>("LeaderboardListItem", i => i.highlighted = Color.yellow);
			Wiring.Fill(item);
			return item.gameObject;
		});
	}

	/// <summary>
	/// The coin store: the no-ads item and one item for each of the catalog's 4 coin packs; its
	/// confirmation popup and its messages are hidden until shown.
	/// </summary>
	static void CoinStore()
	{
		UICoinStoreController store = Wiring.Root<UICoinStoreController>("CoinStore");
		store.storeContent = Wiring.Child<GridLayoutGroup>(store, "storeContent").gameObject;
		store.adsStoreItem = Wiring.Child<UIStoreItem>(store.storeContent.transform, "NoAds");
		store.coinsStoreItems = new UIStoreItem[4];
		for (int i = 0; i < store.coinsStoreItems.Length; i++)
			store.coinsStoreItems[i] = Wiring.Child<UIStoreItem>(store.storeContent.transform, "CoinPack" + (i + 1));
		Wiring.Fill(store);
		store.storePopup.popup.SetActive(false);
		store.messageSystem.popup.gameObject.SetActive(false);
	}

	/// <summary>Free coins: a rewarded video and a Facebook share; the messages are hidden until shown.</summary>
	static void FreeCoins()
	{
		UIFreeCoinsController freeCoins = Wiring.Root<UIFreeCoinsController>("FreeCoins");
		freeCoins.videoShopItem = Wiring.Child<UIShopItem>(freeCoins, "Video");
		freeCoins.videoShopItem.itemType = ShopItemType.rewardedVideo;
		freeCoins.facebookShopItem = Wiring.Child<UIShopItem>(freeCoins, "Facebook");
		freeCoins.facebookShopItem.itemType = ShopItemType.shareOnFacebook;
		Wiring.Fill(freeCoins);
		freeCoins.messageSystem.popup.gameObject.SetActive(false);
	}

	static void Credits()
	{
		UICreditsController credits = Wiring.Root<UICreditsController>("Credits");
		Wiring.Fill(credits);
	}

	/// <summary>The tutorial: a button for each of its 9 sections, and each section's panel of 2 pages, hidden until shown.</summary>
	static void Tutorial()
	{
		UITutotialController tutorial = Wiring.Root<UITutotialController>("Tutorial");
		tutorial.GameConfigPanel = TutorialSection(tutorial, "GameConfig");
		tutorial.GameRulesPanel = TutorialSection(tutorial, "GameRules");
		tutorial.AvatarInfoPanel = TutorialSection(tutorial, "AvatarInfo");
		tutorial.CardsPanel = TutorialSection(tutorial, "Cards");
		tutorial.QuickPlayPanel = TutorialSection(tutorial, "QuickPlay");
		tutorial.PrivateGamePanel = TutorialSection(tutorial, "PrivateGame");
		tutorial.SpecialRoundsPanel = TutorialSection(tutorial, "SpecialRounds");
		tutorial.GameTerminologyPanel = TutorialSection(tutorial, "GameTerminology");
		tutorial.PointsSystemPanel = TutorialSection(tutorial, "PointsSystem");
		Wiring.Fill(tutorial);
		foreach (UITutoPanel panel in tutorial.GetComponentsInChildren<UITutoPanel>())
			panel.gameObject.SetActive(false);
	}

	/// <summary>The section's button and its panel, whose title and pages are keys of the language files.</summary>
	static UITutoPanel TutorialSection(UITutotialController tutorial, string section)
	{
		Localized(tutorial.transform, section + "Button", "ptg.tutorial." + section + ".title");
		UITutoPanel panel = Wiring.Child<UITutoPanel>(tutorial, section + "Panel");
		Localized(panel.transform, "Title", "ptg.tutorial." + section + ".title");
		panel.panels = new GameObject[2];
		for (int page = 0; page < panel.panels.Length; page++)
			panel.panels[page] = Localized(panel.transform, "Page" + (page + 1), "ptg.tutorial." + section + ".page" + (page + 1)).gameObject;
		return panel;
	}

	/// <summary>A text the scene's author set to a key of the language files.</summary>
	static Text Localized(Transform parent, string name, string key)
	{
		Text text = Wiring.Child<Text>(parent, name);
		text.gameObject.AddComponent<LocalizedText>().localizedKey = key;
		return text;
	}

	/// <summary>The animated tutorial: 8 stages, each a text that takes its key from its name.</summary>
	static void AnimTutorial()
	{
		TutoAnimationcontroller tutorial = Wiring.Root<TutoAnimationcontroller>("AnimTutorial");
		tutorial.stages = new GameObject[8];
		for (int i = 0; i < tutorial.stages.Length; i++)
		{
			Text stage = Wiring.Child<Text>(tutorial, "Stage" + (i + 1).ToString("00"));
			stage.gameObject.AddComponent<TutoTextTranslator>();
			tutorial.stages[i] = stage.gameObject;
		}
		Wiring.Fill(tutorial);
	}

	/// <summary>The leaderboards: a panel for each statistic with its global and friends lists.</summary>
	static void Leaderboards()
	{
		UILeaderboardsController leaderboards = Wiring.Root<UILeaderboardsController>("Leaderboards");
		leaderboards.leaderboardsCointainer = Wiring.Child<Image>(leaderboards, "leaderboardsCointainer").gameObject;
		Transform container = leaderboards.leaderboardsCointainer.transform;
		leaderboards.experienceLeaderboardPanel = Wiring.Child<UILeaderboardPanel>(container, "Experience");
		leaderboards.totalPointsLeaderboardPanel = Wiring.Child<UILeaderboardPanel>(container, "TotalPoints");
		leaderboards.wonGamesLeaderboardPanel = Wiring.Child<UILeaderboardPanel>(container, "WonGames");
		foreach (UILeaderboardPanel panel in container.GetComponentsInChildren<UILeaderboardPanel>())
			panel.leaderboardListItemPrefab = Resources.Load<GameObject>("Prefabs/LeaderboardListItem");
		Wiring.Fill(leaderboards);
	}
}
