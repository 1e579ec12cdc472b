// Stand-in for Unity's UnityEngine.Assertions: the game imports the namespace and asserts nothing.
namespace UnityEngine.Assertions
{
	public static class Assert { }
}
