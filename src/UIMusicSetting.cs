/*
 * Binds a Toggle on the same GameObject to the music setting: Awake copies the stored flag into
 * the toggle, and SwitchMusic saves the toggle state and starts or stops music to match.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

class UIMusicSetting : MonoBehaviour
{
	public void  Awake ()
	{
		Toggle boxToggle = GetComponent<Toggle>();
		boxToggle.isOn = TFMonoBehaviourSingleton<PlayerSettings>.Instance.isMusicEnabled();
	}
	
	public void SwitchMusic()
	{
		Toggle boxToggle = GetComponent<Toggle>();
		if(boxToggle != null && boxToggle.isOn)
		{
            TFMonoBehaviourSingleton<PlayerSettings>.Instance.setMusicEnabled(true);
			// Chooses the track by scene name: the gameplay scene gets GAMEPLAY music and every
			// other scene gets INTRO.
			if(SceneManager.GetActiveScene().name == "gameplay")
			{
                TFMonoBehaviourSingleton<AudioManager>.Instance.playMusic(AudioManager.Music.GAMEPLAY);
			}
			else
			{
                TFMonoBehaviourSingleton<AudioManager>.Instance.playMusic(AudioManager.Music.INTRO);
			}
		}
		else
		{
            TFMonoBehaviourSingleton<PlayerSettings>.Instance.setMusicEnabled(false);
            TFMonoBehaviourSingleton<AudioManager>.Instance.stopMusic();
		}
	}
}
