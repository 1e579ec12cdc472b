// The menu's scenes: menu, coinstore, freecoins, credits, tutorial, animtutorial, leaderboards.
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneRegistry
{
	static void RegisterMenuScenes()
	{
	}
}
