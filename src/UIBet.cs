/*
 * Lets the player choose a bet on a slider bounded by InitBet, shows the value in a label and
 * returns it cast to int.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBet : MonoBehaviour {

	public Slider slider;
	public Text betValue;

	public void InitBet(int minBet, int maxBet)
	{
		slider.minValue = minBet;
		slider.maxValue = maxBet;

		OnChangeSliderValue();
	}

	public void OnChangeSliderValue()
	{
		betValue.text = slider.value.ToString ();
	}

	public int GetCurrentBet()
	{
		return (int) slider.value;
	}
}
