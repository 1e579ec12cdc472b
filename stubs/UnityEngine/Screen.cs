// Stand-in for Unity's Screen, SleepTimeout and QualitySettings: settings that are kept and change nothing.
namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>Seconds before the screen dims, or one of the SleepTimeout values.</summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
