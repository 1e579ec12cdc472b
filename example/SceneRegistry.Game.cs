// The game's scenes: loadinggame, gameplay, endgame.
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneRegistry
{
	static void RegisterGameScenes()
	{
	}
}
