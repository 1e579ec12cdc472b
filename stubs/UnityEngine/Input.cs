// Stand-in for Unity's Input: there is no keyboard, so no key is ever pressed.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return false; }
	}
}
