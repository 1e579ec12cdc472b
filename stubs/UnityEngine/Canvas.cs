// Stand-in for Unity's Canvas: nothing is drawn, so there is nothing to bring up to date.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}
}
