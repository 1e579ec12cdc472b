// Stand-in for the Android Bluetooth Multiplayer plug-in: Bluetooth is on, and no other device is near.
using System;

namespace LostPolygon.AndroidBluetoothMultiplayer
{
	/// <summary>A paired device.</summary>
	public class BluetoothDevice
	{
		public string Address { get; private set; }
	}

	public static class AndroidBluetoothMultiplayer
	{
		/// <summary>The player picked a device from the list; with no device near the list is empty.</summary>
		public static event Action<BluetoothDevice> DevicePicked;

		/// <summary>The connection to the host's device came up; with no device near it never does.</summary>
		public static event Action<BluetoothDevice> ConnectedToServer;

		public static bool GetIsBluetoothEnabled()
		{
			return true;
		}

		/// <summary>The system's request to turn Bluetooth on; the answer is no.</summary>
		public static bool RequestEnableBluetooth()
		{
			return false;
		}

		/// <summary>Takes other devices' connections to that port; none comes.</summary>
		public static bool StartServer(ushort port)
		{
			return true;
		}

		/// <summary>Shows the paired devices to pick the host from; the list is empty, so none is picked.</summary>
		public static bool ShowDeviceList()
		{
			return true;
		}

		/// <summary>Connects to the host's device on that port; no device is near.</summary>
		public static bool Connect(string hostDeviceAddress, ushort port)
		{
			return false;
		}

		/// <summary>Stops the server or the connection.</summary>
		public static bool Stop()
		{
			return true;
		}
	}
}
