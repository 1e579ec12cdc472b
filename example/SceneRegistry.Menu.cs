// The menu scene, and the prefabs of the items its lists show.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneRegistry
{
	static void RegisterMenuScenes()
	{
		Host.RegisterScene(SceneNavigator.Scenes.menu.ToString(), Menu);
		// A price shows on its buy button, which the panels hide for what the player owns.
		Host.RegisterPrefab("Prefabs/DeckItem", () => Item<UIDeckItem>("DeckItem", d => d.priceLabel.transform.SetParent(d.buyButton.transform, false)));
		Host.RegisterPrefab("Prefabs/AvatarItem", () => Item<UIAvatar>("AvatarItem", a => a.prize.transform.SetParent(a.buyButton.transform, false)));
		Host.RegisterPrefab("Prefabs/BackgroundItem", () => Item<UIBackgroundItem>("BackgroundItem", b => b.priceLabel.transform.SetParent(b.buyButton.transform, false)));
		Host.RegisterPrefab("Prefabs/AchievementItem", () => Item<UIAchievement>("AchievementItem"));
		// A friend's row shows the name: the list has no level or coins to give (UIFriendsPanel passes 0 and 0).
		Host.RegisterPrefab("Prefabs/FriendListItem", () => Item<UIFriendListItem>("FriendListItem", f => f.friendLevelText = f.friendCoinsText = null));
		Host.RegisterPrefab("Prefabs/InvitationListItem", () => Item<UIRequestItem>("InvitationListItem"));
	}

	/// <summary>A list item prefab: the component with its widgets, then what the setup changes.</summary>
	static GameObject Item<T>(string name, System.Action<T> setup = null) where T : Component
	{
		T item = Wiring.Root<T>(name);
		Wiring.Fill(item);
		if (setup != null)
			setup(item);
		return item.gameObject;
	}

	/// <summary>
	/// The menu: its controller with the five panels (main menu, settings, game config, profile,
	/// friends), the close-app and tutorial popups, the messages and the news ticker. The main menu's
	/// header shows the player's avatar, nickname and coins (the main menu's balance), beside the
	/// invitations' badge. Every panel but the main menu, and every popup, is hidden until opened.
	/// </summary>
	static void Menu()
	{
		UIMenuController menu = Wiring.Root<UIMenuController>("Menu");
		UIMenuMessages messages = Wiring.Root<UIMenuMessages>("MenuMessages");
		UINotificationWindow notifications = Wiring.Root<UINotificationWindow>("NotificationWindow");

		// The test menu's achievement button.
		menu.gameObject.AddComponent<TEST>();
		menu.closePopup = Wiring.Child<UICloseAppPopup>(menu, "CloseAppPopup");
		menu.closePopup.popup = menu.closePopup.gameObject;
		menu.tutorialPopup = new GameObject("TutorialPopup");
		menu.tutorialPopup.transform.SetParent(menu.transform, false);

		menu.mainMenu = Wiring.Child<UIPanelMainMenu>(menu, "MainMenu");
		menu.mainMenu.closePopup = menu.closePopup.gameObject;
		UIMenuAvatar header = Wiring.Child<UIMenuAvatar>(menu.mainMenu, "MenuAvatar");
		header.coins = menu.mainMenu.balanceText = Wiring.Child<Text>(header, "balanceText");
		menu.mainMenu.notText = Badge(menu.mainMenu, out menu.mainMenu.notIndicator);

		menu.settings = Wiring.Child<UIPanelSettings>(menu, "Settings");
		menu.settings.languageDropdown = Wiring.Child<Dropdown>(menu.settings, "languageDropdown");
		menu.settings.languageDropdown.AddOptions(new List<string> { "English", "Español" });
		Setting(menu.settings, "Music", "UIMusicSetting");
		Setting(menu.settings, "Sound", "Assets.Scripts.UISoundSetting");

		menu.gameConfigPanel = Wiring.Child<UIPanelGameConfig>(menu, "GameConfig");
		menu.gameConfig = menu.gameConfigPanel.gameObject.AddComponent<UIGameConfig>();
		menu.gameConfigPanel.gameConfig = menu.gameConfig;
		GameConfig(menu.gameConfig);
		Wiring.Child<UIPanelConfigHelp>(menu.gameConfigPanel, "ConfigHelp").gameObject.SetActive(false);

		menu.profile = Wiring.Child<UIPanelProfile>(menu, "Profile");
		Profile(menu.profile);
		menu.profile.menuAvatar = header;

		menu.friends = Wiring.Child<UIFriendsPanel>(menu, "Friends");
		Friends(menu.friends);
		menu.gameConfig.friendsPanel = menu.friends;

		Wiring.Fill(menu, messages, notifications);
		menu.friends.cover.SetActive(false);

		foreach (UIPopup popup in menu.GetComponentsInChildren<UIPopup>(true))
			popup.popup.SetActive(false);
		messages.popup.gameObject.SetActive(false);
		menu.tutorialPopup.SetActive(false);
		foreach (UIPanel panel in new UIPanel[] { menu.settings, menu.gameConfigPanel, menu.profile, menu.friends })
			panel.gameObject.SetActive(false);
	}

	/// <summary>The invitations' badge: the count, shown inside its indicator.</summary>
	static Text Badge(Component parent, out GameObject indicator)
	{
		indicator = new GameObject("notIndicator");
		indicator.transform.SetParent(parent.transform, false);
		return Wiring.Child<Text>(indicator.transform, "notText");
	}

	/// <summary>
	/// The friends: a tab for each list (friends, friend requests, game invitations) with its rows,
	/// the invitations' badge, the add-friend and remove-friend popups, each the popup's own object,
	/// and the cover shown while an accepted invitation is joined.
	/// </summary>
	static void Friends(UIFriendsPanel friends)
	{
		friends.FriendListItemPrefab = Resources.Load<GameObject>("Prefabs/FriendListItem");
		friends.InvitationListItemPrefab = Resources.Load<GameObject>("Prefabs/InvitationListItem");
		friends.myfriendsPanel = Tab(friends, "myfriendsPanel", "friendList", out friends.friendList);
		friends.friendRequestPanel = Tab(friends, "friendRequestPanel", "friendRequestList", out friends.friendRequestList);
		friends.playRequestPanel = Tab(friends, "playRequestPanel", "playRequestList", out friends.playRequestList);
		friends.notText = Badge(friends, out friends.notIndicator);
		friends.invitePopup = Wiring.Child<UIInvitePopup>(friends, "InvitePopup");
		friends.invitePopup.popup = friends.invitePopup.gameObject;
		friends.removePopup = Wiring.Child<UIConfirmRemovePopup>(friends, "ConfirmRemovePopup");
		friends.removePopup.popup = friends.removePopup.gameObject;
	}

	/// <summary>A tab's panel, with its list of rows inside.</summary>
	static GameObject Tab(Component parent, string name, string listName, out GameObject list)
	{
		GameObject tab = new GameObject(name);
		tab.transform.SetParent(parent.transform, false);
		list = new GameObject(listName);
		list.transform.SetParent(tab.transform, false);
		return tab;
	}

	/// <summary>A settings toggle (music or sound) with its script, which reads and writes the toggle.</summary>
	static void Setting(Component parent, string name, string script)
	{
		Toggle toggle = Wiring.Child<Toggle>(parent, name);
		toggle.gameObject.AddComponent(typeof(GlobalState).Assembly.GetType(script));
	}

	/// <summary>The game's setup: 5, 6 or 8 players, short, medium or long, the bet, the offline difficulty.</summary>
	static void GameConfig(UIGameConfig config)
	{
		ToggleGroup players = Wiring.Child<ToggleGroup>(config, "Players");
		config.toggleFive = Option(players, "Five", true);
		config.toggleSix = Option(players, "Six", false);
		config.toggleEight = Option(players, "Eight", false);
		ToggleGroup length = Wiring.Child<ToggleGroup>(config, "Length");
		config.shortToggle = Option(length, "Short", true);
		config.mediumToggle = Option(length, "Medium", false);
		config.longToggle = Option(length, "Long", false);
		config.SelectBet = new GameObject("SelectBet");
		config.SelectBet.transform.SetParent(config.transform, false);
		config.currentBetSlider = Wiring.Child<Slider>(config.SelectBet.transform, "currentBetSlider");
		config.currentBetSlider.wholeNumbers = true;
		config.currentBetSlider.minValue = 10;
		config.currentBetSlider.maxValue = 100;
		Slider difficulty = Wiring.Child<Slider>(config, "SelectDifficulty");
		difficulty.wholeNumbers = true;
		difficulty.minValue = 1;
		difficulty.maxValue = 5;
		difficulty.gameObject.AddComponent<UIDifficultySlider>();
		config.SelectDifficulty = difficulty.gameObject;
	}

	static Toggle Option(ToggleGroup group, string name, bool on)
	{
		Toggle toggle = Wiring.Child<Toggle>(group, name);
		toggle.group = group;
		toggle.isOn = on;
		return toggle;
	}

	/// <summary>
	/// The profile: the statistics, the achievements, and the avatars, decks and backgrounds to
	/// customize, chosen by the tabs of the options bar (avatars first), with one buy popup.
	/// </summary>
	static void Profile(UIPanelProfile profile)
	{
		ToggleGroup bar = Wiring.Child<ToggleGroup>(profile, "RightBar");
		profile.statsToggle = Option(bar, "Statistics", true);
		profile.customizeToggle = Option(bar, "Customize", false);
		profile.achievementsToggle = Option(bar, "Achievements", false);
		ToggleGroup options = Wiring.Child<ToggleGroup>(profile, "optionsBar");
		profile.optionsBar = options.gameObject;
		profile.avatarsToggle = Option(options, "Avatars", true);
		profile.decksToggle = Option(options, "Decks", false);
		profile.backgroundsToggle = Option(options, "Backgrounds", false);

		UIConfirmBuyPopup buy = Wiring.Child<UIConfirmBuyPopup>(profile, "ConfirmBuyPopup");
		profile.avatarsPanel = Wiring.Child<UIPanelAvatars>(profile, "AvatarsPanel");
		profile.avatarsPanel.avatarContainer = Wiring.Child<ToggleGroup>(profile.avatarsPanel, "avatarContainer").gameObject;
		profile.avatarsPanel.avatarPrefab = Resources.Load<GameObject>("Prefabs/AvatarItem");
		profile.avatarsPanel.confirmationPopup = buy;
		profile.decksPanel = Wiring.Child<UIPanelDecks>(profile, "DecksPanel");
		profile.decksPanel.deckContainer = Wiring.Child<ToggleGroup>(profile.decksPanel, "deckContainer").gameObject;
		profile.decksPanel.deckPrefab = Resources.Load<GameObject>("Prefabs/DeckItem");
		profile.decksPanel.confirmationPopup = buy;
		profile.backgroundsPanel = Wiring.Child<UIPanelBackgrounds>(profile, "BackgroundsPanel");
		profile.backgroundsPanel.backgroundContainer = Wiring.Child<ToggleGroup>(profile.backgroundsPanel, "backgroundContainer").gameObject;
		profile.backgroundsPanel.backgroundPrefab = Resources.Load<GameObject>("Prefabs/BackgroundItem");
		profile.backgroundsPanel.confirmationPopup = buy;
		profile.achievementsPanel = Wiring.Child<UIPanelAchievements>(profile, "AchievementsPanel");
		profile.achievementsPanel.achievementPrefab = Resources.Load<GameObject>("Prefabs/AchievementItem");
		foreach (UIPanel panel in new UIPanel[] { profile.avatarsPanel, profile.decksPanel, profile.backgroundsPanel, profile.achievementsPanel })
			panel.gameObject.SetActive(false);
	}
}
