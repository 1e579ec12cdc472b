/*
 * Runs the waiting room shown before a match. It fills avatar slots as players join and, for
 * public online games, drives a progress bar until the next scene may activate. Start reads the
 * lobby type and player count from GlobalState, then sets up the bar or the private-lobby panels
 * and picks a 5-, 6- or 8-seat layout. It subscribes to lobby events only for local or private
 * online games, then asks the lobby manager to find a match. The AsyncOperation it returns is held
 * back until Update sees the bar full. OnDestroy drops the same subscriptions under the same
 * condition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UILoadingGameController : MonoBehaviour
{
    // LAYOUT
	[Header("Avatar Layouts")]
    public UILoadingAvatar[] playersEight;
    public UILoadingAvatar[] playersSix;
	public UILoadingAvatar[] playersFive;
	public GameObject playersEightObj;
	public GameObject playersSixObj;
	public GameObject playersFiveObj;

	/// <summary>
	/// Avatar array of the active layout. It stays null until ShowPlayersLayout succeeds, and
	/// JoinPlayer, HasPlayerAlready and RemovePlayer all iterate it.
	/// </summary>
	UILoadingAvatar[] currentPlayers;
	public delegate void OnStartGame();

	// PROGRESS
	[Header("Progress bar")]
	public Slider progressBar;
	public float barFillMaxSpeed;
	public float maxBarLoadValue = 20f;
	public float maxJoinTime = 60f;

	float sceneProgress;
	float time;
	float initTime;
	float progresValue;
	/// <summary>
	/// Counts human joins only. When it reaches GlobalState's NumberOfPlayers, isFull is set.
	/// </summary>
	int numberOfJoinedPlayers;

	bool isFull;
	bool isTimeEnded;
	bool isLoaded;
	/// <summary>
	/// Scene load returned by FindMatch. Update reads its progress and sets allowSceneActivation on
	/// it.
	/// </summary>
	AsyncOperation async;

	// PRIVATE LOBBY
	[Header("Private Lobby")]
	public GameObject inviteButtonContainer;
	public UIPanel createLocalPanel;
	public UIPanel joinLocalPanel;
	public UIPanel inviteFriendsPanel;

	// ONLINE
	[Header("Online Panel")]
	public UILoadingPanel loadingPanel;

    void Start ()
	{
		SmartLocalization.LanguageManager manager = SmartLocalization.LanguageManager.Instance;
		manager.ChangeLanguage (TFMonoBehaviourSingleton<GlobalState>.Instance.CurrentLanguage);

		GlobalState.LobbyTypes lobbyType = TFMonoBehaviourSingleton<GlobalState>.Instance.LobbyType;

		InitWidgets (lobbyType);
		if (IsOnlinePublicGame () || lobbyType == GlobalState.LobbyTypes.OFFLINE) {
			loadingPanel.Show ();
		}

		ShowPlayersLayout (TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers);

        PochaLobbyManager lobbyManager = NetworkManager.singleton as PochaLobbyManager;
        if (lobbyManager != null)
        {
			// These subscriptions must mirror the removals in OnDestroy, which test the same two
			// lobby kinds.
			if (IsLocalGame () || IsOnlinePrivateGame ()) {
				lobbyManager.AddOnReceivedPlayerInfoDelegate (OnPlayerInfoUpdate);
				lobbyManager.AddOnClientDisconnectedDelegate (OnPlayerLeft);
				lobbyManager.AddOnNumPlayersDeterminedDelegate (OnNumPlayersDetermined);
			}
           	async = lobbyManager.FindMatch();
        }
    }

	public void OnDestroy ()
	{
		if (IsLocalGame () || IsOnlinePrivateGame ()) {
			PochaLobbyManager manager = NetworkManager.singleton as PochaLobbyManager;
			if (manager != null) {
				manager.RemoveOnReceivedPlayerInfoDelegate (OnPlayerInfoUpdate);
				manager.RemoveOnClientDisconnectedDelegate (OnPlayerLeft);
				manager.RemoveOnNumPlayersDeterminedDelegate (OnNumPlayersDetermined);
			}
		}
	}

	#region Scene navigation
    public void ShowPlayersLayout(int numPlayers)
    {
		// If any layout object is unassigned, nothing changes and currentPlayers keeps its
		// previous value.
		if (playersFiveObj != null && playersSixObj != null && playersEightObj != null) {
			playersFiveObj.SetActive (false);
			playersSixObj.SetActive (false);
			playersEightObj.SetActive (false);

			switch (numPlayers) {
			case 5:
				playersFiveObj.SetActive (true);
				currentPlayers = playersFive;
				break;
			case 6:
				playersSixObj.SetActive (true);
				currentPlayers = playersSix;
				break;
			// Any count other than 5 or 6, such as 4 or 8, falls back to the eight-seat layout.
			default:
				playersEightObj.SetActive (true);
				currentPlayers = playersEight;
				break;
			}
		}
    }
	#endregion

	#region Init widgets
	public bool IsLocalGame ()
	{
		return TFMonoBehaviourSingleton<GlobalState>.Instance.IsLocalGame ();
	}

	public bool IsOnlinePublicGame ()
	{
		return TFMonoBehaviourSingleton<GlobalState>.Instance.IsOnlinePublicGame ();
	}

	public bool IsOnlinePrivateGame ()
	{
		return TFMonoBehaviourSingleton<GlobalState>.Instance.IsOnlinePrivateGame ();
	}


	public void InitWidgets (GlobalState.LobbyTypes lobbyType)
	{
		SetupProgressBar ();
		ShowPrivateMatchButton (lobbyType);
    }


	/// <summary>
	/// Only public online games use the bar. Its maximum is maxJoinTime, so a 60-second join window
	/// gives a 0..60 bar. For other lobby types the bar is hidden, and Update does nothing.
	/// </summary>
	void SetupProgressBar ()
	{

		if (IsOnlinePublicGame ()) {
			progressBar.maxValue = maxJoinTime;
			progressBar.value = 0f;
			progresValue = 0f;
			numberOfJoinedPlayers = 0;
			initTime = Time.time;
			StartCoroutine ("LoadGame");
			isLoaded = false;
			isTimeEnded = false;
			isFull = false;
		} else {
			progressBar.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Creators of a private lobby get the create panel; the invite button is shown only for
	/// private online games. Joiners get the join panel. Other lobby types show neither.
	/// </summary>
	void ShowPrivateMatchButton (GlobalState.LobbyTypes lobbyType)
	{
		if (lobbyType == GlobalState.LobbyTypes.CREATE_PRIVATE_LOCAL ||
		   	lobbyType == GlobalState.LobbyTypes.CREATE_PRIVATE_ONLINE ||
		    lobbyType == GlobalState.LobbyTypes.CREATE_PRIVATE_BLUETOOTH) {
			if (createLocalPanel != null) {
				createLocalPanel.Show ();
				if (inviteButtonContainer != null) {
					inviteButtonContainer.gameObject.SetActive (IsOnlinePrivateGame ());
				}
			}
		} else if (lobbyType == GlobalState.LobbyTypes.JOIN_PRIVATE_LOCAL ||
		          	lobbyType == GlobalState.LobbyTypes.JOIN_PRIVATE_ONLINE ||
		           	lobbyType == GlobalState.LobbyTypes.JOIN_PRIVATE_BLUETOOTH) {
			if (joinLocalPanel != null) {
				joinLocalPanel.Show ();
			}
		}
	}
	#endregion

	#region Player Management
	/// <summary>
	/// A unique user name already seated is ignored. Otherwise the first unjoined slot is filled.
	/// If every slot is taken, the first non-human avatar is overwritten instead, so a human can
	/// replace a bot. If no slot qualifies, the player is dropped.
	/// </summary>
	public void JoinPlayer (string name, string uniqueUserName, bool isHuman)
	{
		if (HasPlayerAlready (uniqueUserName)) {
			return;
		}

		int emptyHumanPosition = -1;
		int i = 0;
		foreach (UILoadingAvatar avatar in currentPlayers) {
			if (!avatar.IsJoined) {
				emptyHumanPosition = i;
				break;
			}
			i++;
		}

		if (emptyHumanPosition >= 0) {
			currentPlayers [emptyHumanPosition].Nickname = name;
			currentPlayers [emptyHumanPosition].IsJoined = true;
			currentPlayers [emptyHumanPosition].IsHuman = isHuman;
			currentPlayers [emptyHumanPosition].UniqueUserName = uniqueUserName;

			if (isHuman) {
				numberOfJoinedPlayers++;
			}
		} else {
			foreach (UILoadingAvatar avatar in currentPlayers) {
				if (!avatar.IsHuman) {
					avatar.Nickname = name;
					avatar.IsJoined = true;
					avatar.IsHuman = isHuman;
					avatar.UniqueUserName = uniqueUserName;

					if (isHuman) {
						numberOfJoinedPlayers++;
					}
					break;
				}
			}
		}

		// For example, with six players set in GlobalState, the sixth human join sets isFull,
		// which lets Update finish the bar once the scene has loaded.
		if (numberOfJoinedPlayers == TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers) {
			isFull = true;
		}
	}

	/// <summary>
	/// Matches on UniqueUserName among joined avatars only; freed slots with an old name do not
	/// count.
	/// </summary>
	public bool HasPlayerAlready (string name)
	{
		bool result = false;
		foreach (UILoadingAvatar avatar in currentPlayers) {
			if (avatar != null && avatar.IsJoined && avatar.UniqueUserName == name) {
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Matches by Nickname rather than unique name. It frees only the first match, and only its
	/// IsJoined flag is cleared.
	/// </summary>
	public void RemovePlayer (string name)
	{
		foreach (UILoadingAvatar avatar in currentPlayers) {
			if (avatar != null && avatar.Nickname == name) {
				avatar.IsJoined = false;
				break;
			}
		}
	}
	#endregion

	#region Updates
	IEnumerator LoadGame ()
	{
		yield return async;
	}

	/// <summary>
	/// The bar's target is elapsed time plus scene progress scaled by maxBarLoadValue. For example,
	/// with a value of 20 and progress 0.9, the scene adds 18, so 10 seconds in the target is 28.
	/// The bar moves toward the target by barFillMaxSpeed units per second.
	/// </summary>
	void Update ()
	{
		if (IsOnlinePublicGame ()) {
			if (!isLoaded && async != null) {
				sceneProgress = async.progress * maxBarLoadValue;

				// Load progress is treated as done once it reads 0.9.
				if (async.progress == 0.9f) {
					isLoaded = true;
				}
			}

			time = Time.time - initTime;
			progresValue = time + sceneProgress;

			if (time >= maxJoinTime) {
				isTimeEnded = true;
			}

			// The target jumps to the bar maximum only after loading and once the lobby is full or
			// time runs out. Until then, the bar follows time plus load progress.
			if (isLoaded) {
				if (isFull || isTimeEnded) {
					progresValue = progressBar.maxValue;
				}
			}

			if (progressBar.value < progresValue) {
				progressBar.value += Time.deltaTime * barFillMaxSpeed;
			}

			// A full bar is what lets the loaded scene activate.
			if (progressBar.value >= progressBar.maxValue && async != null) {
				async.allowSceneActivation = true;
			}
		}
	}
	#endregion

	#region Local
	public void OnButtonStartPressed ()
	{
		PochaLobbyManager manager = NetworkManager.singleton as PochaLobbyManager;
		if (manager != null) {
			manager.StartLocalGame ();
		}
	}

    public void OnButtonCancelPressed()
    {
		PochaLobbyManager manager = NetworkManager.singleton as PochaLobbyManager;
		if (manager != null) {
			manager.LeaveGame ();
		}
    }
	#endregion

	#region Online
	public void OnButonInvitePressed ()
	{
		if (inviteFriendsPanel != null) {
			inviteFriendsPanel.Show ();
		}
	}

	/// <summary>
	/// Only the player and unique names are used; every update counts as a human join.
	/// </summary>
	public void OnPlayerInfoUpdate (string playerName, string avatarName, string uniqueUserName, int experienceLevel)
	{
		JoinPlayer (playerName, uniqueUserName, true);
	}

	public void OnPlayerLeft (string playerName)
	{
		RemovePlayer (playerName);
	}
	#endregion

	#region Network Events
	public void OnNumPlayersDetermined (int numPlayers)
	{
		ShowPlayersLayout (numPlayers);
	}
	#endregion
}
