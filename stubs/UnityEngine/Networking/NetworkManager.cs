// Stand-in for UNet's NetworkManager and NetworkDiscovery. A host runs its server and its own client
// in this process; a client start to another device never comes up and reports a disconnect;
// discovery broadcasts to no one and hears no game.
using System;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager singleton;

		public string networkAddress = "localhost";
		public int networkPort = 7777;
		public GameObject playerPrefab;
		public NetworkMatch matchMaker;

		public bool isNetworkActive { get; private set; }

		protected virtual void Awake()
		{
			if (singleton != null && singleton != this)
			{
				Destroy(gameObject);
				return;
			}
			singleton = this;
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>Starts the server and the local client of this process; the local client connects at once.</summary>
		public virtual NetworkClient StartHost()
		{
			NetworkServer.active = true;
			NetworkClient.active = true;
			isNetworkActive = true;
			OnClientConnect(new NetworkConnection { isLocal = true });
			return null;
		}

		/// <summary>The client reached the server: the lobby adds its player.</summary>
		public virtual void OnClientConnect(NetworkConnection conn) { }

		/// <summary>Starts the host of a match the matchmaker created.</summary>
		public virtual NetworkClient StartHost(MatchInfo info)
		{
			return StartHost();
		}

		public void StartMatchMaker()
		{
			if (matchMaker == null)
				matchMaker = gameObject.AddComponent<NetworkMatch>();
		}

		public void StopMatchMaker()
		{
			if (matchMaker != null)
				Destroy(matchMaker);
			matchMaker = null;
		}

		/// <summary>A client to the match the matchmaker joined: as any client here, it never comes up.</summary>
		public virtual NetworkClient StartClient(MatchInfo info)
		{
			return StartClient();
		}

		/// <summary>A client to networkAddress: no other device is here, so it reports the disconnect on the next frame.</summary>
		public virtual NetworkClient StartClient()
		{
			NetworkClient.active = true;
			isNetworkActive = true;
			NetworkConnection conn = new NetworkConnection();
			Host.NextFrame(() =>
			{
				if (!isNetworkActive)
					return;
				NetworkClient.active = false;
				isNetworkActive = false;
				OnClientDisconnect(conn);
			});
			return null;
		}

		public virtual void StopHost()
		{
			StopClient();
			NetworkServer.active = false;
			isNetworkActive = false;
		}

		public virtual void StopClient()
		{
			NetworkClient.active = false;
			isNetworkActive = NetworkServer.active;
		}

		/// <summary>A client asks for its player, with a message of its own: the lobby seats it.</summary>
		public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId, NetworkReader extraMessageReader) { }

		public virtual void OnClientDisconnect(NetworkConnection conn) { }
	}

	public class NetworkDiscovery : MonoBehaviour
	{
		public string broadcastData = "HELLO";

		public bool running { get; private set; }
		public bool isServer { get; private set; }
		public bool isClient { get; private set; }

		public bool Initialize()
		{
			return true;
		}

		/// <summary>Broadcasts broadcastData; no other device is here to hear it.</summary>
		public bool StartAsServer()
		{
			running = true;
			isServer = true;
			return true;
		}

		/// <summary>Listens for broadcasts; none comes.</summary>
		public bool StartAsClient()
		{
			running = true;
			isClient = true;
			return true;
		}

		public void StopBroadcast()
		{
			running = false;
			isServer = false;
			isClient = false;
		}

		public virtual void OnReceivedBroadcast(string fromAddress, string data) { }
	}
}
