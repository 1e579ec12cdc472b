using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using LostPolygon.AndroidBluetoothMultiplayer;

/// <summary>
/// The lobby: FindMatch makes or finds the game of the GlobalState's lobby type and seats the local
/// player; the seats no one takes go to bots when the game starts (at once offline, when the public
/// game's loading scene lets gameplay in, or when the host of a private game presses start). It
/// creates the Game once every player is spawned in the gameplay scene, takes the players to the end
/// screen when the game ends, swaps a stalled player for a bot, and leaves the game.
/// </summary>
public class PochaLobbyManager : NetworkManager
{
	public delegate void OnReceivedPlayerInfoDelegate(string playerName, string avatarName, string uniqueUserName, int experienceLevel);
	public delegate void OnClientDisconnectedDelegate(string playerName);
	public delegate void OnNumPlayersDeterminedDelegate(int numPlayers);

	[Header("Bots")]
	public GameObject offlineBotPrefab;
	public GameObject[] onlineBotPrefabs;

	[Header("Local games")]
	public PochaNetworkDiscovery discovery;

	private OnReceivedPlayerInfoDelegate onReceivedPlayerInfoDelegates;
	private OnClientDisconnectedDelegate onClientDisconnectedDelegates;
	private OnNumPlayersDeterminedDelegate onNumPlayersDeterminedDelegates;

	private List<APlayer> players = new List<APlayer>();
	private List<APlayer> playersReadyToLeave = new List<APlayer>();
	private Game game;
	private bool isStartingGame;
	private OnlineGameInfo onlineGameInfo;

	public OnlineGameInfo OnlineGameInfo
	{
		get { return onlineGameInfo; }
	}

	private GlobalState State
	{
		get { return TFMonoBehaviourSingleton<GlobalState>.Instance; }
	}

	#region Delegates
	public void AddOnReceivedPlayerInfoDelegate(OnReceivedPlayerInfoDelegate onReceivedPlayerInfoDelegate)
	{
		onReceivedPlayerInfoDelegates += onReceivedPlayerInfoDelegate;
	}

	public void RemoveOnReceivedPlayerInfoDelegate(OnReceivedPlayerInfoDelegate onReceivedPlayerInfoDelegate)
	{
		onReceivedPlayerInfoDelegates -= onReceivedPlayerInfoDelegate;
	}

	public void AddOnClientDisconnectedDelegate(OnClientDisconnectedDelegate onClientDisconnectedDelegate)
	{
		onClientDisconnectedDelegates += onClientDisconnectedDelegate;
	}

	public void RemoveOnClientDisconnectedDelegate(OnClientDisconnectedDelegate onClientDisconnectedDelegate)
	{
		onClientDisconnectedDelegates -= onClientDisconnectedDelegate;
	}

	public void AddOnNumPlayersDeterminedDelegate(OnNumPlayersDeterminedDelegate onNumPlayersDeterminedDelegate)
	{
		onNumPlayersDeterminedDelegates += onNumPlayersDeterminedDelegate;
	}

	public void RemoveOnNumPlayersDeterminedDelegate(OnNumPlayersDeterminedDelegate onNumPlayersDeterminedDelegate)
	{
		onNumPlayersDeterminedDelegates -= onNumPlayersDeterminedDelegate;
	}

	public void NotifyNumPlayersDetermined(int numPlayers)
	{
		if (onNumPlayersDeterminedDelegates != null)
		{
			onNumPlayersDeterminedDelegates(numPlayers);
		}
	}
	#endregion

	#region Matchmaking
	/// <summary>
	/// Makes or looks for the game of the current lobby type. Returns the gameplay scene's load when
	/// it starts at once (offline and public games), so that the loading screen can follow it.
	/// </summary>
	public AsyncOperation FindMatch()
	{
		players.Clear();
		playersReadyToLeave.Clear();
		game = null;
		onlineGameInfo = null;
		switch (State.LobbyType)
		{
			case GlobalState.LobbyTypes.OFFLINE:
				StartHost();
				isStartingGame = true;
				return SceneManager.LoadSceneAsync(SceneNavigator.Scenes.gameplay.ToString());

			case GlobalState.LobbyTypes.PUBLIC:
				// The gameplay scene loads while the match fills; the loading screen lets it in.
				StartMatchMaker();
				matchMaker.ListMatches(0, 20, string.Empty, true, 0, 0, OnPublicMatchList);
				isStartingGame = true;
				AsyncOperation gameSceneLoad = SceneManager.LoadSceneAsync(SceneNavigator.Scenes.gameplay.ToString());
				gameSceneLoad.allowSceneActivation = false;
				return gameSceneLoad;

			case GlobalState.LobbyTypes.CREATE_PRIVATE_LOCAL:
				StartHost();
				discovery.StartBroadCast(GlobalState.GameVersion, State.NumberOfPlayers, State.GameLength);
				return null;

			case GlobalState.LobbyTypes.JOIN_PRIVATE_LOCAL:
				discovery.StartListening();
				return null;

			case GlobalState.LobbyTypes.CREATE_PRIVATE_ONLINE:
				// The game is named after its owner's PlayFab id, which the invitation carries.
				onlineGameInfo = new OnlineGameInfo(State.GetLoggedUserName(), PlayfabManager.PlayfabId);
				StartMatchMaker();
				matchMaker.CreateMatch(onlineGameInfo.matchName, (uint)State.NumberOfPlayers, false, string.Empty, string.Empty, string.Empty, 0, 0, OnPrivateMatchCreate);
				return null;

			case GlobalState.LobbyTypes.JOIN_PRIVATE_ONLINE:
				StartMatchMaker();
				matchMaker.ListMatches(0, 1, State.FriendGameName, false, 0, 0, OnFriendMatchList);
				return null;

			case GlobalState.LobbyTypes.CREATE_PRIVATE_BLUETOOTH:
			case GlobalState.LobbyTypes.JOIN_PRIVATE_BLUETOOTH:
				if (!AndroidBluetoothMultiplayer.GetIsBluetoothEnabled())
				{
					LeaveWithError(PochaErrors.EErrorType.NoBluetoothDiscoverabilityEnabled);
				}
				else if (State.LobbyType == GlobalState.LobbyTypes.CREATE_PRIVATE_BLUETOOTH)
				{
					// The plug-in hands the other devices' connections on to this host's port.
					AndroidBluetoothMultiplayer.StartServer((ushort)networkPort);
					StartHost();
				}
				else
				{
					// The player picks the host among the paired devices; the client starts once connected.
					AndroidBluetoothMultiplayer.ShowDeviceList();
				}
				return null;
		}
		return null;
	}

	private void OnPublicMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
	{
		MatchInfoSnapshot match = success ? matches.Find(m => m.currentSize < m.maxSize) : null;
		if (match != null)
		{
			matchMaker.JoinMatch(match.networkId, string.Empty, string.Empty, string.Empty, 0, 0, OnMatchJoin);
			return;
		}
		CreatePublicMatch();
	}

	private void CreatePublicMatch()
	{
		// No open game to join: this player makes one and waits for others.
		matchMaker.CreateMatch(State.GetLoggedUserName(), (uint)State.NumberOfPlayers, true, string.Empty, string.Empty, string.Empty, 0, 0, OnPublicMatchCreate);
	}

	/// <summary>
	/// A listed game was joined: this device is its client, and the host runs the game. A public
	/// game that can't be joined is made instead; a friend's is gone.
	/// </summary>
	private void OnMatchJoin(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		if (success)
		{
			isStartingGame = false;
			StartClient(matchInfo);
		}
		else if (State.IsOnlinePublicGame())
		{
			CreatePublicMatch();
		}
		else
		{
			LeaveWithError(PochaErrors.EErrorType.FriendGameNotFound);
		}
	}

	private void OnPublicMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		if (!success)
		{
			LeaveWithError(PochaErrors.EErrorType.MatchmakingStall);
			return;
		}
		StartHost(matchInfo);
	}

	private void OnPrivateMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		if (!success)
		{
			LeaveWithError(PochaErrors.EErrorType.GenericError);
			return;
		}
		StartHost(matchInfo);
		NotifyNumPlayersDetermined(State.NumberOfPlayers);
	}

	private void OnFriendMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
	{
		if (!success || matches.Count == 0)
		{
			LeaveWithError(PochaErrors.EErrorType.FriendGameNotFound);
			return;
		}
		if (matches[0].currentSize >= matches[0].maxSize)
		{
			LeaveWithError(PochaErrors.EErrorType.FriendGameFull);
			return;
		}
		matchMaker.JoinMatch(matches[0].networkId, string.Empty, string.Empty, string.Empty, 0, 0, OnMatchJoin);
	}

	/// <summary>
	/// The host of a private game starts it with the players seated; bots take the other seats.
	/// </summary>
	public void StartLocalGame()
	{
		if (!NetworkServer.active || isStartingGame)
		{
			return;
		}
		if (discovery != null && discovery.running)
		{
			discovery.StopBroadcast();
		}
		isStartingGame = true;
		SceneManager.LoadSceneAsync(SceneNavigator.Scenes.gameplay.ToString());
	}
	#endregion

	#region Players
	/// <summary>
	/// What a client tells the host of its player when it adds it.
	/// </summary>
	public class PlayerInfoMessage : MessageBase
	{
		public string nickname;
		public string avatarName;
		public string username;
		public int level;
	}

	/// <summary>
	/// This device's client reached the host, its own or another device's: it adds its player with
	/// the logged user's details.
	/// </summary>
	public override void OnClientConnect(NetworkConnection conn)
	{
		LoggedUser user = State.LoggedUser;
		ClientScene.AddPlayer(conn, 0, new PlayerInfoMessage { nickname = State.GetLoggedUserName(), avatarName = user.AvatarName, username = user.Username, level = user.Statistics.Experience.Level });
	}

	/// <summary>
	/// Seats the player of a client that joined, the host's own included, with the details it sent.
	/// </summary>
	public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId, NetworkReader extraMessageReader)
	{
		PlayerInfoMessage info = extraMessageReader.ReadMessage<PlayerInfoMessage>();
		GameObject playerObject = Instantiate(playerPrefab);
		DontDestroyOnLoad(playerObject);
		APlayer player = playerObject.GetComponent<APlayer>();
		player.CustomId = players.Count;
		player.Nickname = info.nickname;
		player.AvatarName = info.avatarName;
		player.Level = info.level;
		players.Add(player);
		NetworkServer.AddPlayerForConnection(conn, playerObject, playerControllerId);

		if (onReceivedPlayerInfoDelegates != null)
		{
			onReceivedPlayerInfoDelegates(player.Nickname, player.AvatarName, info.username, player.Level);
		}
	}

	private GameObject BotPrefab()
	{
		if (State.LobbyType == GlobalState.LobbyTypes.OFFLINE)
		{
			return offlineBotPrefab;
		}
		return onlineBotPrefabs[Random.Range(0, onlineBotPrefabs.Length)];
	}

	private ABotPlayer SpawnBot()
	{
		GameObject botObject = Instantiate(BotPrefab());
		DontDestroyOnLoad(botObject);
		NetworkServer.Spawn(botObject);
		return botObject.GetComponent<ABotPlayer>();
	}

	private void FillWithBots()
	{
		while (players.Count < State.NumberOfPlayers)
		{
			ABotPlayer bot = SpawnBot();
			bot.CustomId = players.Count;
			players.Add(bot);
		}
	}

	/// <summary>
	/// A bot takes the seat of a player who stopped answering: his place, hand, play, score and what
	/// he was deciding, which the bot resumes when it starts.
	/// </summary>
	public void OnPlayerStall(APlayer player)
	{
		int seat = players.IndexOf(player);
		if (seat < 0 || game == null)
		{
			return;
		}
		ABotPlayer bot = SpawnBot();
		bot.CustomId = player.CustomId;
		bot.Nickname = player.Nickname;
		bot.AvatarName = player.AvatarName;
		bot.Avatar = player.Avatar;
		bot.Level = player.Level;
		bot.Score = player.Score;
		bot.Cards = player.Cards;
		bot.Play = player.Play;
		bot.PlayerState = player.PlayerState;
		bot.GameInterface = player.GameInterface;
		bot.Game = game;
		bot.IsOnlineGame = State.LobbyType != GlobalState.LobbyTypes.OFFLINE;
		players[seat] = bot;
		Destroy(player.gameObject);

		if (onClientDisconnectedDelegates != null)
		{
			onClientDisconnectedDelegates(player.Nickname);
		}
	}
	#endregion

	#region Game
	void Start()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
		AndroidBluetoothMultiplayer.DevicePicked += OnBluetoothDevicePicked;
		AndroidBluetoothMultiplayer.ConnectedToServer += OnBluetoothConnectedToServer;
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		AndroidBluetoothMultiplayer.DevicePicked -= OnBluetoothDevicePicked;
		AndroidBluetoothMultiplayer.ConnectedToServer -= OnBluetoothConnectedToServer;
	}

	private void OnBluetoothDevicePicked(BluetoothDevice device)
	{
		AndroidBluetoothMultiplayer.Connect(device.Address, (ushort)networkPort);
	}

	/// <summary>
	/// The plug-in carries this device's connections to its own port on to the host.
	/// </summary>
	private void OnBluetoothConnectedToServer(BluetoothDevice device)
	{
		networkAddress = "localhost";
		StartClient();
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (isStartingGame && scene.name == SceneNavigator.Scenes.gameplay.ToString())
		{
			isStartingGame = false;
			StartCoroutine(StartGameWhenReady());
		}
	}

	/// <summary>
	/// The game starts once the gameplay scene has started, so that its table listens to the game.
	/// The bots sit down here, so that they start in the scene whose think timer they copy.
	/// </summary>
	private IEnumerator StartGameWhenReady()
	{
		FillWithBots();
		yield return null;
		AGameInterfaceImpl gameInterface = FindObjectOfType<AGameInterfaceImpl>();
		game = new Game(players, State.GameLength, gameInterface, State.LobbyType != GlobalState.LobbyTypes.OFFLINE);
		game.StartGame();
	}

	/// <summary>
	/// The local player has seen the game end.
	/// </summary>
	public void OnGameEnded()
	{
		TFUtils.TFLog("Game ended");
	}

	/// <summary>
	/// Once every person at the table is ready to leave, the game closes and they go to the end
	/// screen.
	/// </summary>
	public void OnPlayerReadyToLeaveGame(APlayer player)
	{
		playersReadyToLeave.Add(player);
		foreach (APlayer p in players)
		{
			if (p is HumanPlayer && !playersReadyToLeave.Contains(p))
			{
				return;
			}
		}
		CloseGame();
		SceneNavigator.LoadScene(SceneNavigator.Scenes.endgame);
	}

	/// <summary>
	/// Leaves the lobby or the game, back to the menu. The table has closed the curtain already
	/// (UIGameController.OnExitButtonClicked), and the menu opens it when it starts.
	/// </summary>
	public void LeaveGame()
	{
		CloseGame();
		SceneNavigator.LoadSceneNoAnimation(SceneNavigator.Scenes.menu);
	}

	private void LeaveWithError(PochaErrors.EErrorType errorType)
	{
		State.ErrorCode = errorType;
		LeaveGame();
	}

	private void CloseGame()
	{
		StopAllCoroutines();
		isStartingGame = false;
		game = null;
		if (discovery != null && discovery.running)
		{
			discovery.StopBroadcast();
		}
		if (isNetworkActive)
		{
			StopHost();
		}
		StopMatchMaker();
		if (State.IsLocalBluetoothGame())
		{
			AndroidBluetoothMultiplayer.Stop();
		}
		foreach (APlayer p in players)
		{
			if (p != null)
			{
				Destroy(p.gameObject);
			}
		}
		players = new List<APlayer>();
	}

	/// <summary>
	/// The connection to the game broke: a public game's fee, once the gameplay scene has taken it
	/// (UIGameController.Start), is returned in the menu.
	/// </summary>
	public override void OnClientDisconnect(NetworkConnection conn)
	{
		bool isFeeTaken = SceneManager.GetActiveScene().name == SceneNavigator.Scenes.gameplay.ToString();
		PochaErrors.EErrorType publicGameError = isFeeTaken ? PochaErrors.EErrorType.ServerClosedConnectionToClient : PochaErrors.EErrorType.MatchmakingStall;
		LeaveWithError(State.IsOnlinePublicGame() ? publicGameError : PochaErrors.EErrorType.HostClosedLobby);
	}
	#endregion
}
