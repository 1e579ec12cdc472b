// Stand-in for the legacy networking's ConnectionTesterStatus, which the game names and never tests.
namespace UnityEngine
{
	public enum ConnectionTesterStatus { Error = -2, Undetermined = -1 }
}
