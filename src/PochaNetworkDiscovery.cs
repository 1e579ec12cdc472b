using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Discovery for the lobby: the host broadcasts "version:maxPlayers:gameLength" and a client joins
/// the first host it hears from.
/// </summary>
public class PochaNetworkDiscovery : global::UnityEngine.Networking.NetworkDiscovery
{
	public override void OnReceivedBroadcast(string fromAddress, string data)
	{
		global::PochaLobbyManager pochaLobbyManager = global::UnityEngine.Networking.NetworkManager.singleton as global::PochaLobbyManager;
		if (pochaLobbyManager != null)
		{
			string[] array = data.Split(new char[]
			{
				':'
			});

			// A payload that does not split into three parts is not a game's broadcast.
			if (array.Length == 3)
			{
				int num;
				int num2;
				int num3;
				if (!int.TryParse(array[0], out num) || !int.TryParse(array[1], out num2) || !int.TryParse(array[2], out num3))
				{
					return;
				}
				// A malformed or out-of-range payload is dropped silently, so the client keeps
				// listening for another host.
				if (num2 <= 0 || !Enum.IsDefined(typeof(global::Game.EGameLength), num3))
				{
					return;
				}
				// Only version 3 is accepted; a mismatch stops discovery and leaves the lobby with
				// an error code.
				if (num != 3)
				{
					this.LeaveWithError(global::PochaErrors.EErrorType.GameVersionMismatch);
					return;
				}
				global::TFMonoBehaviourSingleton<global::GlobalState>.Instance.GameLength = (global::Game.EGameLength)num3;
				global::TFMonoBehaviourSingleton<global::GlobalState>.Instance.NumberOfPlayers = num2;
				pochaLobbyManager.NotifyNumPlayersDetermined(num2);
			}
			else
			{
				return;
			}
			pochaLobbyManager.networkAddress = fromAddress;
			pochaLobbyManager.StartClient();
			// Stops listening once a client start is issued, so later broadcasts do not start a
			// second client.
			base.StopBroadcast();
		}
	}

	public void StartBroadCast(int gameVersion, int maxPlayers, global::Game.EGameLength gameLength)
	{
		global::PochaLobbyManager pochaLobbyManager = global::UnityEngine.Networking.NetworkManager.singleton as global::PochaLobbyManager;
		if (pochaLobbyManager != null)
		{
			// The host learns the player count here, since it never receives its own broadcast.
			pochaLobbyManager.NotifyNumPlayersDetermined(maxPlayers);
		}
		base.Initialize();
		// Example: version 3, 4 players, length value 2 gives "3:4:2"; the order must match the
		// parsing in OnReceivedBroadcast.
		base.broadcastData = gameVersion + ":" + maxPlayers + ":" + (int)gameLength;
		base.StartAsServer();
	}

	public void StartListening()
	{
		base.Initialize();
		base.StartAsClient();
	}

	private void LeaveWithError(global::PochaErrors.EErrorType errorType)
	{
		// The error code is stored before leaving so the next screen can read it.
		global::TFMonoBehaviourSingleton<global::GlobalState>.Instance.ErrorCode = errorType;
		base.StopBroadcast();
		global::PochaLobbyManager pochaLobbyManager = global::UnityEngine.Networking.NetworkManager.singleton as global::PochaLobbyManager;
		if (pochaLobbyManager != null)
		{
			pochaLobbyManager.LeaveGame();
		}
	}
}
