/*
 * Stores sound and music on/off flags in PlayerPrefs as 1 or 0, and sets both to on the first time
 * the singleton wakes.
 */
using UnityEngine;

public class PlayerSettings : TFMonoBehaviourSingleton<PlayerSettings>
{
	private const string SOUND_ENABLED = "sound";

	private const string MUSIC_ENABLED = "music";

	protected override void Awake()
	{
		base.Awake();
		if (!PlayerPrefs.HasKey(SOUND_ENABLED))
		{
			PlayerPrefs.SetInt(SOUND_ENABLED, 1);
		}

		if (!PlayerPrefs.HasKey(MUSIC_ENABLED))
		{
			PlayerPrefs.SetInt(MUSIC_ENABLED, 1);
		}
	}

	public void setSoundEnabled(bool enabled)
	{
		// Save writes to disk immediately rather than waiting for the application to quit.
		PlayerPrefs.SetInt(PlayerSettings.SOUND_ENABLED, enabled ? 1 : 0);

		PlayerPrefs.Save();
	}

	public bool isSoundEnabled()
	{
		return (PlayerPrefs.GetInt(SOUND_ENABLED) > 0);
	}

	public void setMusicEnabled(bool enabled)
	{
		PlayerPrefs.SetInt(PlayerSettings.MUSIC_ENABLED, enabled ? 1 : 0);

		PlayerPrefs.Save();
	}

	internal bool isMusicEnabled()
	{
		return (PlayerPrefs.GetInt(MUSIC_ENABLED) > 0);
	}
}
