// The start: the host's part of Unity and no more. It registers what each scene holds, loads the
// splash scene, runs 30 frames a second, and is the player's screen and finger: it reads the
// player's session from standard input (see Session) and exits at its end, or when the game quits,
// whatever threads the game still runs (a bot's search), as Unity ends the app.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] args)
	{
		SceneRegistry.Register();
		SceneManager.LoadScene(SceneNavigator.Scenes.splashscreen.ToString());
		Host.Step();
		Session session = new Session(Console.Out);
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine()) != null)
			session.Run(line);
		Environment.Exit(0);
	}
}
