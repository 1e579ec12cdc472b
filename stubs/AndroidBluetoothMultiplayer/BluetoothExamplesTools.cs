// Stand-in for the Bluetooth plug-in examples' helper tools: loading a scene by name.
using UnityEngine.SceneManagement;

namespace LostPolygon.AndroidBluetoothMultiplayer.Examples
{
	public static class BluetoothExamplesTools
	{
		public static void LoadLevel(string levelName)
		{
			SceneManager.LoadScene(levelName);
		}
	}
}
