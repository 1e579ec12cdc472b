// Stand-in for Unity's Application: the data folder, the platform, quitting.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, Android, IPhonePlayer, LinuxPlayer }

	public enum SystemLanguage { English, Spanish, Unknown }

	public static class Application
	{
		/// <summary>POCHA_DATA_PATH points it elsewhere (tests use their own folder).</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("POCHA_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pocha");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				return lang.StartsWith("es") ? SystemLanguage.Spanish : SystemLanguage.English;
			}
		}

		public static int targetFrameRate { get; set; }

		public static string version { get { return "1.0"; } }

		public static bool isQuitting { get; internal set; }

		/// <summary>Ends the app, as Unity does: no frame runs after it, and the host ends the program.</summary>
		public static void Quit()
		{
			isQuitting = true;
			Debug.Log("Application.Quit");
		}
	}
}
