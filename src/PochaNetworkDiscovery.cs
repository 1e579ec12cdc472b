/*
 * Finds and announces local games over the network. A host broadcasts "version:maxPlayers:length".
 * A listening client that hears a valid broadcast with the same version copies the player count
 * and length into GlobalState, connects the lobby manager to the sender and stops listening.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class PochaNetworkDiscovery : NetworkDiscovery
{
	public override void OnReceivedBroadcast(string fromAddress, string data)
	{
		PochaLobbyManager pochaLobbyManager = NetworkManager.singleton as PochaLobbyManager;
		if (pochaLobbyManager != null)
		{
			string[] fields = data.Split(new char[]
			{
				':'
			});

			// A payload that does not split into three parts is not a game's broadcast.
			if (fields.Length == 3)
			{
				int version;
				int maxPlayers;
				int gameLength;
				// A non-numeric field, a player count of zero or less, or a length that is not an
				// EGameLength value makes the broadcast be ignored silently.
				if (!int.TryParse(fields[0], out version) || !int.TryParse(fields[1], out maxPlayers) || !int.TryParse(fields[2], out gameLength))
				{
					return;
				}
				if (maxPlayers <= 0 || !Enum.IsDefined(typeof(Game.EGameLength), gameLength))
				{
					return;
				}
				// Only this game's version is accepted; a mismatch stops discovery and leaves the
				// lobby with an error code.
				if (version != GlobalState.GameVersion)
				{
					this.LeaveWithError(PochaErrors.EErrorType.GameVersionMismatch);
					return;
				}
				TFMonoBehaviourSingleton<GlobalState>.Instance.GameLength = (Game.EGameLength)gameLength;
				TFMonoBehaviourSingleton<GlobalState>.Instance.NumberOfPlayers = maxPlayers;
				// NotifyNumPlayersDetermined is called on the host in StartBroadCast and on the
				// client here, so both sides learn the player count.
				pochaLobbyManager.NotifyNumPlayersDetermined(maxPlayers);
			}
			else
			{
				return;
			}
			// The client connects to the first valid host it hears, since discovery stops right
			// after.
			pochaLobbyManager.networkAddress = fromAddress;
			pochaLobbyManager.StartClient();
			base.StopBroadcast();
		}
	}

	public void StartBroadCast(int gameVersion, int maxPlayers, Game.EGameLength gameLength)
	{
		PochaLobbyManager pochaLobbyManager = NetworkManager.singleton as PochaLobbyManager;
		if (pochaLobbyManager != null)
		{
			pochaLobbyManager.NotifyNumPlayersDetermined(maxPlayers);
		}
		// Initialize must run before StartAsServer or StartAsClient.
		base.Initialize();
		base.broadcastData = gameVersion + ":" + maxPlayers + ":" + (int)gameLength;
		base.StartAsServer();
	}

	public void StartListening()
	{
		base.Initialize();
		base.StartAsClient();
	}

	private void LeaveWithError(PochaErrors.EErrorType errorType)
	{
		TFMonoBehaviourSingleton<GlobalState>.Instance.ErrorCode = errorType;
		base.StopBroadcast();
		PochaLobbyManager pochaLobbyManager = NetworkManager.singleton as PochaLobbyManager;
		if (pochaLobbyManager != null)
		{
			pochaLobbyManager.LeaveGame();
		}
	}
}
