using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the chosen offline difficulty to the global state as a thinking time.
/// </summary>
public class UIDifficultySlider : MonoBehaviour
{
    private Slider sl;
    // Use this for initialization

    void OnEnable()
    {
        sl = GetComponent<Slider>();
        
        if (sl != null) {
            // Resets to the easiest value each time the panel is shown.
            sl.value = sl.minValue;
        }
    }

    public void OnValueChanged(float value)
    {
        if (sl != null) {
            // The slider value is cut to an int, so whole-number sliders are expected.
            TFMonoBehaviourSingleton<GlobalState>.Instance.OfflineThinkingTime = (int)sl.value;
        }
    }
}
