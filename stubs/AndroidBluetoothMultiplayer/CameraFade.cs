// Stand-in for the Bluetooth plug-in examples' CameraFade: no screen to fade; the callback comes when the fade would end.
using System;
using UnityEngine;

namespace LostPolygon.AndroidBluetoothMultiplayer.Examples
{
	public static class CameraFade
	{
		public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay)
		{
			StartAlphaFade(color, isFadeIn, fadeDuration, fadeDelay, null);
		}

		/// <summary>Calls onFadeFinish once fadeDelay + fadeDuration seconds of frames have run.</summary>
		public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish)
		{
			if (onFadeFinish != null)
				Wait(fadeDelay + fadeDuration, onFadeFinish);
		}

		static void Wait(float seconds, Action then)
		{
			Host.NextFrame(() =>
			{
				if (seconds <= 0f)
					then();
				else
					Wait(seconds - Host.FrameTime, then);
			});
		}
	}
}
