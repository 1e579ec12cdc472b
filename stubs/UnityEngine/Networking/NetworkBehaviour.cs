// Stand-in for UNet's high-level API (UnityEngine.Networking): one process is the host, its server and
// its local client at once. [ClientRpc] and [Command] methods are plain method calls; nothing else is
// on the network.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Networking
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ClientRpcAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SyncVarAttribute : Attribute
	{
		public string hook;
	}

	public struct NetworkInstanceId
	{
		public readonly uint Value;

		public NetworkInstanceId(uint value) { Value = value; }

		public override string ToString() { return Value.ToString(); }
	}

	/// <summary>The network identity of an object: its id, and whether it is this client's own player.</summary>
	public sealed class NetworkIdentity : MonoBehaviour
	{
		static uint nextId = 1;

		public bool isLocalPlayer { get; internal set; }
		public bool hasAuthority { get; internal set; }
		public bool isServer { get { return NetworkServer.active && netId.Value != 0; } }
		public bool isClient { get { return NetworkClient.active; } }
		public NetworkInstanceId netId { get; internal set; }

		internal void Spawned()
		{
			if (netId.Value == 0)
				netId = new NetworkInstanceId(nextId++);
		}
	}

	public class NetworkBehaviour : MonoBehaviour
	{
		NetworkIdentity Identity { get { return GetComponent<NetworkIdentity>(); } }

		public bool isServer { get { return NetworkServer.active; } }
		public bool isClient { get { return NetworkClient.active; } }
		public bool isLocalPlayer { get { NetworkIdentity id = Identity; return id != null && id.isLocalPlayer; } }
		public bool hasAuthority { get { NetworkIdentity id = Identity; return id != null && id.hasAuthority; } }
		public NetworkInstanceId netId { get { NetworkIdentity id = Identity; return id != null ? id.netId : new NetworkInstanceId(0); } }

		public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }

		public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

		public virtual void OnStartServer() { }

		public virtual void OnStartClient() { }

		public virtual void OnStartLocalPlayer() { }

		public virtual void OnStartAuthority() { }
	}

	public class NetworkWriter
	{
		readonly BinaryWriter writer = new BinaryWriter(new MemoryStream());

		public void Write(int value) { writer.Write(value); }
		public void Write(bool value) { writer.Write(value); }
		public void Write(float value) { writer.Write(value); }
		public void Write(string value) { writer.Write(value ?? ""); }
		public void WritePackedUInt32(uint value) { writer.Write(value); }

		public byte[] ToArray() { return ((MemoryStream)writer.BaseStream).ToArray(); }
	}

	public class NetworkReader
	{
		readonly BinaryReader reader;

		public NetworkReader(byte[] buffer) { reader = new BinaryReader(new MemoryStream(buffer)); }

		public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

		public int ReadInt32() { return reader.ReadInt32(); }
		public bool ReadBoolean() { return reader.ReadBoolean(); }
		public float ReadSingle() { return reader.ReadSingle(); }
		public string ReadString() { return reader.ReadString(); }
		public uint ReadPackedUInt32() { return reader.ReadUInt32(); }
	}

	/// <summary>The server side of the host: active while a host runs; Spawn gives an object its identity.</summary>
	public static class NetworkServer
	{
		public static bool active { get; internal set; }

		internal static readonly List<GameObject> spawned = new List<GameObject>();

		/// <summary>Spawns an object of the server's own, over which the host holds the authority.</summary>
		public static void Spawn(GameObject obj)
		{
			NetworkIdentity id = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
			id.hasAuthority = true;
			SpawnObject(obj, id);
		}

		static void SpawnObject(GameObject obj, NetworkIdentity id)
		{
			id.Spawned();
			spawned.Add(obj);
			foreach (NetworkBehaviour b in obj.GetComponents<NetworkBehaviour>())
			{
				b.OnStartServer();
				b.OnStartClient();
			}
		}

		/// <summary>Spawns the object as the player of the host's own client.</summary>
		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			NetworkIdentity id = player.GetComponent<NetworkIdentity>() ?? player.AddComponent<NetworkIdentity>();
			id.isLocalPlayer = conn != null && conn.isLocal;
			id.hasAuthority = id.isLocalPlayer;
			SpawnObject(player, id);
			if (id.isLocalPlayer)
				foreach (NetworkBehaviour b in player.GetComponents<NetworkBehaviour>())
				{
					b.OnStartAuthority();
					b.OnStartLocalPlayer();
				}
			return true;
		}

		public static void Destroy(GameObject obj)
		{
			spawned.Remove(obj);
			Object.Destroy(obj);
		}

		public static void Shutdown()
		{
			active = false;
			spawned.Clear();
		}
	}

	public class NetworkClient
	{
		public static bool active { get; internal set; }
	}

	/// <summary>A connection: the host's own client is the only one that ever comes up.</summary>
	public class NetworkConnection
	{
		public int connectionId { get; internal set; }
		public string address { get; internal set; } = "localhost";
		public bool isReady { get; internal set; } = true;
		internal bool isLocal;
	}
}
