/*
 * Exposes parameterless public methods that can serve as UI event targets. Each one plays a single
 * click sound through the AudioManager singleton, and the component keeps no state, so one
 * instance can serve many buttons.
 */
using UnityEngine;

public class AudioCaller : MonoBehaviour {

	#region [Audio Callers]
	public void PlayGlassButtonAudio()
	{
		TFMonoBehaviourSingleton<AudioManager>.Instance.playSound(AudioManager.Sound.CLICK_GLASS);
	}
	
	public void PlayToggleAudio()
	{
		TFMonoBehaviourSingleton<AudioManager>.Instance.playSound(AudioManager.Sound.CLICK_TOGGLE);
	}

	public void PlayEditButtonAudio()
	{
		TFMonoBehaviourSingleton<AudioManager>.Instance.playSound(AudioManager.Sound.CLICK_EDIT);
	}
	
	public void PlayOnOffButtonAudio()
	{
		TFMonoBehaviourSingleton<AudioManager>.Instance.playSound(AudioManager.Sound.CLICK_ONOFF);
	}

	public void PlayModeButtonAudio()
	{
		TFMonoBehaviourSingleton<AudioManager>.Instance.playSound(AudioManager.Sound.CLICK_MODE);
	}
	#endregion
}
