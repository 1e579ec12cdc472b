// Stand-in for the Android Bluetooth Multiplayer plug-in: Bluetooth is off, and asking to turn it on does not.
namespace IxdaRen.AndroidBluetoothMultiplayer
{
	public static class AndroidBluetoothMultiplayer
	{
		public static bool GetIsBluetoothEnabled()
		{
			return false;
		}

		/// <summary>The system's request to turn Bluetooth on; here the answer is always no.</summary>
		public static bool RequestEnableBluetooth()
		{
			return false;
		}
	}
}
