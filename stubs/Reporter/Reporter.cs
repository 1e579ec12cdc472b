// Stand-in for the Reporter in-game log viewer: there is no screen to draw it on, so it draws nothing and only counts the frames it was asked to draw.
using UnityEngine;

public class Reporter : MonoBehaviour
{
	/// <summary>How many times OnGUIDraw was called.</summary>
	public int DrawCalls { get; private set; }

	/// <summary>Called from ReporterGUI.OnGUI; the log itself goes to the console (Debug).</summary>
	public void OnGUIDraw()
	{
		DrawCalls++;
	}
}
