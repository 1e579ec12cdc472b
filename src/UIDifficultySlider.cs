/*
 * Resets the attached Slider to its minimum whenever enabled and stores its value in GlobalState
 * as the offline thinking time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDifficultySlider : MonoBehaviour
{
    private Slider slider;
    // Use this for initialization

    void OnEnable()
    {
        slider = GetComponent<Slider>();
        
        if (slider != null) {
            slider.value = slider.minValue;
        }
    }

    public void OnValueChanged(float value)
    {
        if (slider != null) {
            // Reads the slider itself, truncated to int.
            TFMonoBehaviourSingleton<GlobalState>.Instance.OfflineThinkingTime = (int)slider.value;
        }
    }
}
