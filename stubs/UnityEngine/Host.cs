// The host's hooks: what the program that loads these scripts (Unity) does and the game code never calls.
// The example and the tests use them: register a scene's builder, register a prefab, step one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>The length of one frame: 30 frames a second.</summary>
		public const float FrameTime = 1f / 30f;

		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static List<Action> nextFrame = new List<Action>();

		/// <summary>Registers what the scene of that name holds: the builder makes its root objects.</summary>
		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>Registers the prefab that Resources.Load(path) gives; it is built once, when first asked for.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabBuilders[path] = build;
			prefabs.Remove(path);
		}

		/// <summary>Runs one frame; none once the game has quit.</summary>
		public static void Step()
		{
			if (Application.isQuitting)
				return;
			List<Action> due = nextFrame;
			nextFrame = new List<Action>();
			foreach (Action action in due)
				action();
			Loop.Frame(FrameTime);
		}

		/// <summary>Runs frames for that many seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / FrameTime - 0.001f);
			for (int i = 0; i < frames; i++)
				Step();
		}

		/// <summary>Quits the player and starts it again with nothing loaded (the registrations stay).</summary>
		public static void Reset()
		{
			nextFrame.Clear();
			prefabs.Clear();
			Loop.Reset();
			Application.isQuitting = false;
		}

		/// <summary>Calls the action at the start of the next frame (the services' answers come this way).</summary>
		internal static void NextFrame(Action action)
		{
			nextFrame.Add(action);
		}
	}
}
