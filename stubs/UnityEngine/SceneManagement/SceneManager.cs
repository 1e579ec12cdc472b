// Stand-in for Unity's scene loading: a load destroys what DontDestroyOnLoad doesn't keep, then builds
// the named scene from the builder the host registered (Host.RegisterScene). LoadScene happens at the
// end of the frame; LoadSceneAsync over the next frames, waiting for allowSceneActivation.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene active = new Scene { name = "", buildIndex = -1 };
		static int count;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return active; }

		public static Scene GetSceneByName(string name)
		{
			return name == active.name ? active : new Scene { name = null, buildIndex = -1 };
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (Loop.inFrame)
				Loop.pendingLoad = () => Load(sceneName);
			else
				Load(sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!Host.scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.Begin(() => Load(sceneName));
			return op;
		}

		static void Load(string sceneName)
		{
			Action build;
			if (!Host.scenes.TryGetValue(sceneName, out build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Loop.ClearScene();
			active = new Scene { name = sceneName, buildIndex = count++, isLoaded = true };
			Loop.Build(build);
			if (sceneLoaded != null)
				sceneLoaded(active, LoadSceneMode.Single);
		}
	}
}
