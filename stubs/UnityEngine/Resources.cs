// Stand-in for Unity's Resources: an asset for each file under the game's Resources folder
// (copied beside the program), loaded by its path without extension; a prefab path gives the
// GameObject that the host registered for it; null where there is nothing, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static readonly string[] Images = { ".png", ".jpg", ".jpeg", ".psd", ".tga" };

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			GameObject prefab = Prefab(path);
			if (prefab != null)
				return type.IsInstanceOfType(prefab) ? prefab : (Object)prefab.GetComponent(type);
			string file = FindFile(path);
			return file == null ? null : Asset(file, type);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return LoadAll(path, typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir))
			{
				Object one = Load(path, type);
				return one != null ? new[] { one } : new Object[0];
			}
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Asset(f, type)).Where(a => a != null).ToArray();
		}

		static GameObject Prefab(string path)
		{
			GameObject prefab;
			if (Host.prefabs.TryGetValue(path, out prefab) && prefab != null)
				return prefab;
			Func<GameObject> build;
			if (!Host.prefabBuilders.TryGetValue(path, out build))
				return null;
			prefab = Loop.BuildAsset(build);
			Host.prefabs[path] = prefab;
			return prefab;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(Root, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			string name = Path.GetFileName(full);
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"));
		}

		/// <summary>The asset of that file as the type asked for (an image is a Texture2D).</summary>
		static Object Asset(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			Object asset;
			if (Images.Contains(ext))
				asset = Cached(file, () => new Texture2D(name, File.ReadAllBytes(file)));
			else
				asset = Cached(file, () => new TextAsset(name, File.ReadAllBytes(file)));
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		static Object Cached(string key, Func<Object> make)
		{
			Object asset;
			if (!loaded.TryGetValue(key, out asset))
				loaded[key] = asset = make();
			return asset;
		}
	}
}
