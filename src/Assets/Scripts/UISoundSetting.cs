/*
 * Keeps a Toggle on the same GameObject in step with the sound flag in PlayerSettings: Awake
 * copies the stored flag into the toggle, and SwitchSound writes the toggle's state back, treating
 * a missing toggle as off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
	class UISoundSetting : MonoBehaviour
	{
		public void Awake()
		{
			Toggle boxToggle = GetComponent<Toggle>();
			boxToggle.isOn = TFMonoBehaviourSingleton<PlayerSettings>.Instance.isSoundEnabled();
		}

		public void SwitchSound()
		{
			Toggle boxToggle = GetComponent<Toggle>();
			if(boxToggle != null && boxToggle.isOn)
			{
				TFMonoBehaviourSingleton<PlayerSettings>.Instance.setSoundEnabled(true);
			}
			else
			{
				TFMonoBehaviourSingleton<PlayerSettings>.Instance.setSoundEnabled(false);
			}
		}
	}
}
