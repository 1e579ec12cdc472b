// Stand-in for UNet's high-level API (UnityEngine.Networking): one process is the host, its server and
// its local client at once. [ClientRpc] and [Command] methods are plain method calls; nothing else is
// on the network.
using System;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ClientRpcAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SyncVarAttribute : Attribute { }

	/// <summary>The network identity of an object: whether it is this client's own player, and its authority.</summary>
	public sealed class NetworkIdentity : MonoBehaviour
	{
		public bool isLocalPlayer { get; internal set; }
		public bool hasAuthority { get; internal set; }
	}

	public class NetworkBehaviour : MonoBehaviour
	{
		NetworkIdentity Identity { get { return GetComponent<NetworkIdentity>(); } }

		public bool isServer { get { return NetworkServer.active; } }
		public bool isLocalPlayer { get { NetworkIdentity id = Identity; return id != null && id.isLocalPlayer; } }
		public bool hasAuthority { get { NetworkIdentity id = Identity; return id != null && id.hasAuthority; } }
	}

	/// <summary>What a player's extra message is read from: nothing crosses a network here, so a message is handed on as it is.</summary>
	public class NetworkReader
	{
		internal MessageBase message;

		public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
		{
			return (TMsg)message;
		}
	}

	/// <summary>A message a client sends to the server.</summary>
	public abstract class MessageBase { }

	/// <summary>The server side of the host: active while a host runs; Spawn gives an object its identity.</summary>
	public static class NetworkServer
	{
		public static bool active { get; internal set; }

		/// <summary>Spawns an object of the server's own, over which the host holds the authority.</summary>
		public static void Spawn(GameObject obj)
		{
			NetworkIdentity id = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
			id.hasAuthority = true;
		}

		/// <summary>Spawns the object as the player of the host's own client.</summary>
		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			NetworkIdentity id = player.GetComponent<NetworkIdentity>() ?? player.AddComponent<NetworkIdentity>();
			id.isLocalPlayer = conn != null && conn.isLocal;
			id.hasAuthority = id.isLocalPlayer;
			return true;
		}
	}

	public class NetworkClient
	{
		public static bool active { get; internal set; }
	}

	/// <summary>The client's side of its players: the server is in this process, so it hears of a player at once.</summary>
	public static class ClientScene
	{
		public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId, MessageBase extraMessage)
		{
			NetworkManager.singleton.OnServerAddPlayer(readyConn, playerControllerId, new NetworkReader { message = extraMessage });
			return true;
		}
	}

	/// <summary>A connection: the host's own client is the only one that ever comes up.</summary>
	public class NetworkConnection
	{
		internal bool isLocal;
	}
}
