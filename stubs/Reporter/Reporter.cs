// Stand-in for the Reporter in-game log viewer: there is no screen to draw it on, so it draws nothing.
using UnityEngine;

public class Reporter : MonoBehaviour
{
	/// <summary>Called from ReporterGUI.OnGUI; the log itself goes to the console (Debug).</summary>
	public void OnGUIDraw()
	{
	}
}
