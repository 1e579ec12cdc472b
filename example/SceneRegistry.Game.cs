// The game's scenes: loadinggame, gameplay, endgame.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public static partial class SceneRegistry
{
	static void RegisterGameScenes()
	{
		Host.RegisterScene(SceneNavigator.Scenes.loadinggame.ToString(), LoadingGame);
		Host.RegisterScene(SceneNavigator.Scenes.gameplay.ToString(), Gameplay);
		Host.RegisterScene(SceneNavigator.Scenes.endgame.ToString(), Endgame);
		Host.RegisterPrefab("Prefabs/Players/HumanPlayer", () => PlayerPrefab<HumanPlayer>("HumanPlayer"));
		Host.RegisterPrefab("Prefabs/Players/MasterBotPlayer", () => PlayerPrefab<MasterBotPlayer>("MasterBotPlayer"));
		Host.RegisterPrefab("Prefabs/Players/SafeBotPlayer", () => PlayerPrefab<SafeBotPlayer>("SafeBotPlayer"));
		Host.RegisterPrefab("Prefabs/Players/RiskyBotPlayer", () => PlayerPrefab<RiskyBotPlayer>("RiskyBotPlayer"));
		Host.RegisterPrefab("Prefabs/Game/ExternalPlayer", ExternalPlayer);
		Host.RegisterPrefab("Prefabs/FriendToInviteListItem", () => Item<UIFriendToInviteListItem>("FriendToInviteListItem"));
	}

	#region Prefabs
	/// <summary>A seat at the table: the network identity and the player, tagged as the code looks it up.</summary>
	static GameObject PlayerPrefab<T>(string name) where T : APlayer
	{
		GameObject player = new GameObject(name);
		player.tag = "Player";
		player.AddComponent<NetworkIdentity>();
		player.AddComponent<T>();
		return player;
	}

	/// <summary>
	/// Another player at the table: the avatar with its timer, and the card he plays, which flies from
	/// the avatar to the table and on to the trick's winner. A prefab's card has no game controller.
	/// </summary>
	static GameObject ExternalPlayer()
	{
		UIExternalPlayer player = Wiring.Root<UIExternalPlayer>("ExternalPlayer");
		player.timer = PlayerTimer(player.transform);
		player.avatar = PlayerAvatar(player.transform, player.timer);
		player.card = TableCard(player.transform, "card");
		UIPlayedCardsAnimation played = player.gameObject.AddComponent<UIPlayedCardsAnimation>();
		PlayedCard(played, player.card);
		return player.gameObject;
	}
	#endregion

	#region Loading
	/// <summary>
	/// The loading screen, and the lobby that lives on from here: the player's prefab, the offline
	/// bot, the online bots and the Wi-Fi discovery. A private game's host has the invite-friends
	/// panel, with a row for each friend and its popup for a failed invitation. The test helper
	/// _AddFalsePlayers fills a public game's seats on screen while its bar runs.
	/// </summary>
	static void LoadingGame()
	{
		PochaLobbyManager lobby = Wiring.Root<PochaLobbyManager>("PochaLobbyManager", m =>
		{
			m.playerPrefab = Resources.Load<GameObject>("Prefabs/Players/HumanPlayer");
			m.offlineBotPrefab = Resources.Load<GameObject>("Prefabs/Players/MasterBotPlayer");
			m.onlineBotPrefabs = new GameObject[]
			{
				Resources.Load<GameObject>("Prefabs/Players/SafeBotPlayer"),
				Resources.Load<GameObject>("Prefabs/Players/RiskyBotPlayer"),
			};
		});
		lobby.discovery = lobby.gameObject.AddComponent<PochaNetworkDiscovery>();

		UILoadingGameController loading = Wiring.Root<UILoadingGameController>("LoadingGame", l =>
		{
			l.barFillMaxSpeed = 10f;
			l.maxBarLoadValue = 20f;
			l.maxJoinTime = 60f;
		});
		loading.playersFiveObj = RectChild(loading, "playersFive").gameObject;
		loading.playersFive = LoadingAvatars(loading.playersFiveObj, 5);
		loading.playersSixObj = RectChild(loading, "playersSix").gameObject;
		loading.playersSix = LoadingAvatars(loading.playersSixObj, 6);
		loading.playersEightObj = RectChild(loading, "playersEight").gameObject;
		loading.playersEight = LoadingAvatars(loading.playersEightObj, 8);
		loading.gameObject.AddComponent<_AddFalsePlayers>().loadingGameController = loading;
		loading.loadingPanel = Wiring.Child<UILoadingPanel>(loading, "loadingPanel");
		loading.createLocalPanel = Wiring.Child<UIPanel>(loading, "createLocalPanel");
		loading.joinLocalPanel = Wiring.Child<UIPanel>(loading, "joinLocalPanel");
		UIInviteFriendsPanel invite = Wiring.Child<UIInviteFriendsPanel>(loading, "inviteFriendsPanel");
		invite.FriendToInvitePrefab = Resources.Load<GameObject>("Prefabs/FriendToInviteListItem");
		loading.inviteFriendsPanel = invite;
		Wiring.Fill(lobby, loading);
		invite.messageSystem.gameObject.SetActive(false);
		loading.loadingPanel.gameObject.SetActive(false);
		loading.createLocalPanel.gameObject.SetActive(false);
		loading.joinLocalPanel.gameObject.SetActive(false);
		loading.inviteFriendsPanel.gameObject.SetActive(false);
	}

	static UILoadingAvatar[] LoadingAvatars(GameObject layout, int count)
	{
		UILoadingAvatar[] avatars = new UILoadingAvatar[count];
		for (int i = 0; i < count; i++)
			avatars[i] = Wiring.Child<UILoadingAvatar>(layout.transform, "Player" + (i + 1));
		return avatars;
	}
	#endregion

	#region Gameplay
	/// <summary>
	/// The table: the game controller with its suit animations, the game interface that the lobby's
	/// game talks to, the card faces, the "ThinkTimer" that rounds, turns and players copy, the local
	/// player's avatar, hand and played card, the seats of the others, the deal, and the popups.
	/// </summary>
	static void Gameplay()
	{
		GameInterfaceImpl gameInterface = Wiring.Root<GameInterfaceImpl>("GameInterface");
		gameInterface.gameObject.AddComponent<NetworkIdentity>();

		CardsResources resources = Wiring.Root<CardsResources>("CardsResources", r =>
		{
			r.clubsCards = new Sprite[10];
			r.swordsCards = new Sprite[10];
			r.goldCards = new Sprite[10];
			r.cupsCards = new Sprite[10];
		});

		// The template counts up from 0 to the final time each user sets.
		GameObject thinkTimer = new GameObject("ThinkTimer");
		thinkTimer.tag = "ThinkTimer";
		thinkTimer.AddComponent<UITimer>().initialTime = 0f;

		// The game's info panel, the round's popup and the deal come first in the scene: they start
		// before the game controller, which hides them until the game starts. The popup reads its
		// texts when it starts, so it is open in the scene.
		UIGameInfo gameInfo = Wiring.Root<UIGameInfo>("gameInfo");
		gameInfo.prizes = new GameObject("prizes");
		gameInfo.prizes.transform.SetParent(gameInfo.transform, false);
		gameInfo.bigPrize = Wiring.Child<Text>(gameInfo.prizes.transform, "bigPrize");
		gameInfo.mediumPrize = Wiring.Child<Text>(gameInfo.prizes.transform, "mediumPrize");
		gameInfo.smallPrize = Wiring.Child<Text>(gameInfo.prizes.transform, "smallPrize");

		UIRoundPopup popupRound = Wiring.Root<UIRoundPopup>("popupRound");
		popupRound.popup = popupRound.gameObject;
		popupRound.playersBets = new UIPlayerBet[8];
		for (int i = 0; i < popupRound.playersBets.Length; i++)
			popupRound.playersBets[i] = Wiring.Child<UIPlayerBet>(popupRound, "PlayerBet" + (i + 1));

		// The deal: one card for the local player and one for each seat; when it ends, it calls
		// HandCardsRise on the object two levels up, the game controller.
		GameObject deal = new GameObject("Deal", typeof(RectTransform));
		UIControllDealing dealing = Wiring.Child<UIControllDealing>(deal.transform, "dealAnimationCards");
		dealing.dealACardTime = 0.3f;
		dealing.delayBetwenCards = 0.1f;
		dealing.cardsResources = resources;
		dealing.cards = new GameObject[8];
		dealing.waypoints = new GameObject[8];
		for (int i = 0; i < 8; i++)
		{
			dealing.cards[i] = Wiring.Child<Image>(dealing, "DealCard" + (i + 1)).gameObject;
			dealing.waypoints[i] = RectChild(dealing, "DealWp" + (i + 1)).gameObject;
		}

		UIGameController game = Wiring.Root<UIGameController>("GameController", g =>
		{
			g.gameInterface = gameInterface;
			g.cardResources = resources;
			g.gameInfo = gameInfo;
			g.popupRound = popupRound;
			g.dealAnimationCards = dealing.gameObject;
		});
		gameInterface.uiGameController = game;
		game.gameObject.AddComponent<AnimationsLauncher>();
		gameInfo.transform.SetParent(game.transform, false);
		popupRound.transform.SetParent(game.transform, false);
		deal.transform.SetParent(game.transform, false);

		game.popupAuction = Wiring.Child<UIAuctionPopup>(game, "popupAuction");
		game.popupAuction.popup = game.popupAuction.gameObject;
		game.popupAuction.suitsToggleGroup = Wiring.Child<ToggleGroup>(game.popupAuction, "suitsToggleGroup");
		game.popupAuction.cups = SuitToggle(game.popupAuction, "cups");
		game.popupAuction.gold = SuitToggle(game.popupAuction, "gold");
		game.popupAuction.swords = SuitToggle(game.popupAuction, "swords");
		game.popupAuction.clubs = SuitToggle(game.popupAuction, "clubs");

		// The hand: eight cards, each with its shadow first and its button second, as the hand's
		// animations look them up, and the eight waypoints it spreads them to. The hand comes before
		// the local player's played card, so its first card is the first one a tap finds.
		game.cards = Wiring.Child<UIHandAnimations>(game, "Hand");
		game.cards.cardsSeparationDegrees = 10f;
		game.cards.riseTime = 1f;
		game.cards.expandTime = 1f;
		game.cards.colapseTime = 0.5f;
		game.cards.disabledColor = Color.grey;
		game.cards.cardContainer = RectChild(game.cards, "cardContainer").gameObject;
		game.cards.cards = new GameObject[8];
		UICard[] handCards = new UICard[8];
		game.cards.expandedWps = new Transform[8];
		for (int i = 0; i < 8; i++)
		{
			handCards[i] = TableCard(game.cards.cardContainer.transform, "HandCard" + (i + 1));
			game.cards.cards[i] = handCards[i].gameObject;
			game.cards.expandedWps[i] = RectChild(game.cards, "ExpandedWp" + (i + 1));
			game.cards.expandedWps[i].localPosition = new Vector3(-280 + 80 * i, 0, 0);
		}

		// The test helper: a sprite that follows the hand's first card.
		_TestCard follower = Wiring.Root<_TestCard>("TestCard");
		follower.target = handCards[0].gameObject;
		follower.cardImage = Wiring.Child<SpriteRenderer>(follower, "cardImage");

		game.localPlayer = Wiring.Child<UIInternalPlayer>(game, "localPlayer");
		game.localPlayer.cards = handCards;
		game.localPlayer.timer = PlayerTimer(game.localPlayer.transform);
		game.localPlayer.avatar = PlayerAvatar(game.localPlayer.transform, game.localPlayer.timer);
		UIPlayedCardsAnimation played = Wiring.Child<UIPlayedCardsAnimation>(game.localPlayer, "playedCard");
		game.localPlayer.currentCard = TableCard(played.transform, "currentCard");
		PlayedCard(played, game.localPlayer.currentCard);

		game.sceneSpawnPoints = new GameObject[8];
		for (int i = 0; i < game.sceneSpawnPoints.Length; i++)
		{
			UISpawnPoint spawnPoint = Wiring.Child<UISpawnPoint>(game, "SpawnPoint" + (i + 1));
			spawnPoint.cardTransform = RectChild(spawnPoint, "cardTransform");
			game.sceneSpawnPoints[i] = spawnPoint.gameObject;
		}
		game.externalPlayerPrefab = Resources.Load<GameObject>("Prefabs/Game/ExternalPlayer");

		// The chat sizes itself through its RectTransform.
		game.chat = RectChild(game, "chat").gameObject.AddComponent<UIChatController>();
		game.chat.scrollRect = Wiring.Child<ScrollRect>(game.chat, "scrollRect");
		game.chat.scrollRect.verticalScrollbar = Wiring.Child<Scrollbar>(game.chat.scrollRect, "verticalScrollbar");
		game.chat.collapseIcon = BlankSprite("collapseIcon");
		game.chat.expandIcon = BlankSprite("expandIcon");
		game.chat.muteIcon = BlankSprite("muteIcon");
		game.chat.unmuteIcon = BlankSprite("unmuteIcon");

		UIStartCountdownPanel countdown = Wiring.Root<UIStartCountdownPanel>("StartCountdown", c => c.countdownTime = 3);

		Wiring.Fill(game, gameInterface, resources, countdown);
		game.popupAuction.gameObject.SetActive(false);
		game.localPlayer.gameObject.SetActive(false);
		foreach (UIPlayerBet bet in game.popupRound.playersBets)
			bet.gameObject.SetActive(false);
	}

	static Toggle SuitToggle(UIAuctionPopup auction, string suit)
	{
		Toggle toggle = Wiring.Child<Toggle>(auction, suit);
		toggle.group = auction.suitsToggleGroup;
		return toggle;
	}

	static RectTransform RectChild(Component parent, string name)
	{
		GameObject rect = new GameObject(name, typeof(RectTransform));
		rect.transform.SetParent(parent.transform, false);
		return (RectTransform)rect.transform;
	}

	/// <summary>A blank sprite of that name: the scene's art is not here.</summary>
	static Sprite BlankSprite(string name)
	{
		Sprite sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}

	/// <summary>A player's timer: it counts up from 0 to the time each question sets.</summary>
	static UITimer PlayerTimer(Transform parent)
	{
		GameObject timer = new GameObject("timer");
		timer.transform.SetParent(parent, false);
		UITimer uiTimer = timer.AddComponent<UITimer>();
		uiTimer.initialTime = 0f;
		return uiTimer;
	}

	/// <summary>The avatar's panel, whose clock shows the player's timer.</summary>
	static UIAvatarController PlayerAvatar(Transform parent, UITimer timer)
	{
		GameObject avatarObject = new GameObject("avatar");
		avatarObject.transform.SetParent(parent, false);
		UIAvatarController avatar = avatarObject.AddComponent<UIAvatarController>();
		avatar.animsTime = 0.3f;
		avatar.selectionAnimTime = 0.3f;
		avatar.selectionScaleIncrement = 0.2f;
		avatar.timerScript = timer;
		Wiring.Fill(avatar);
		return avatar;
	}

	/// <summary>A card: its shadow, then its face with the button that plays it.</summary>
	static UICard TableCard(Transform parent, string name)
	{
		GameObject cardObject = new GameObject(name, typeof(RectTransform));
		cardObject.transform.SetParent(parent, false);
		UICard card = cardObject.AddComponent<UICard>();
		card.shadow = Wiring.Child<Image>(card, "shadow");
		card.imageCard = Wiring.Child<Image>(card, "imageCard");
		card.button = card.imageCard.gameObject.AddComponent<Button>();
		return card;
	}

	static void PlayedCard(UIPlayedCardsAnimation played, UICard card)
	{
		played.winAnimationTime = 0.5f;
		played.playCardAnimationTime = 0.3f;
		played.card = card.gameObject;
		played.cardImage = card.imageCard;
		played.shadowImage = card.shadow;
		played.avatarCenter = RectChild(played, "avatarCenter");
	}
	#endregion

	#region Endgame
	/// <summary>The end screen: the podium's three avatars, the experience bar, and the share, video and continue buttons.</summary>
	static void Endgame()
	{
		UIEndgameController endgame = Wiring.Root<UIEndgameController>("Endgame", e => e.growSliderSpeed = 10);
		endgame.avatars = new UIEndGameAvatar[3];
		UIEndGameAvatar.TROPHIES[] trophies = { UIEndGameAvatar.TROPHIES.gold, UIEndGameAvatar.TROPHIES.silver, UIEndGameAvatar.TROPHIES.bronze };
		for (int i = 0; i < endgame.avatars.Length; i++)
		{
			endgame.avatars[i] = Wiring.Child<UIEndGameAvatar>(endgame, "Avatar" + (i + 1));
			endgame.avatars[i].currentTrophy = trophies[i];
		}
		endgame.buttons = Wiring.Child<UIThreeButtons>(endgame, "buttons");
		endgame.buttons.gameObject.AddComponent<Image>();
		Wiring.Fill(endgame);
	}
	#endregion
}
