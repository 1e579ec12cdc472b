/*
 * Displays one statistic string passed to Init in a Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStatistic : MonoBehaviour
{
	public Text text;

	public void Init(string statistic)
	{
		this.text.text = statistic;
	}
}
