// Stand-in for the Android Bluetooth Multiplayer plug-in: Bluetooth is off, and asking to turn it on does not.
using System;

namespace IxdaRen.AndroidBluetoothMultiplayer
{
	/// <summary>A paired device.</summary>
	public class BluetoothDevice
	{
		public string Address { get; private set; }
	}

	public static class AndroidBluetoothMultiplayer
	{
		/// <summary>The player picked a device from the list; with Bluetooth off no list shows.</summary>
		public static event Action<BluetoothDevice> DevicePicked;

		/// <summary>The connection to the host's device came up; with Bluetooth off it never does.</summary>
		public static event Action<BluetoothDevice> ConnectedToServer;

		public static bool GetIsBluetoothEnabled()
		{
			return false;
		}

		/// <summary>The system's request to turn Bluetooth on; here the answer is always no.</summary>
		public static bool RequestEnableBluetooth()
		{
			return false;
		}

		/// <summary>Takes other devices' connections to that port; off, it can't.</summary>
		public static bool StartServer(ushort port)
		{
			return false;
		}

		/// <summary>Shows the paired devices to pick the host from; off, none shows.</summary>
		public static bool ShowDeviceList()
		{
			return false;
		}

		/// <summary>Connects to the host's device on that port; off, it can't.</summary>
		public static bool Connect(string hostDeviceAddress, ushort port)
		{
			return false;
		}

		/// <summary>Stops the server or the connection.</summary>
		public static bool Stop()
		{
			return false;
		}
	}
}
