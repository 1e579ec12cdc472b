/*
 * Shows a score in a Text, set to 0 at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScore : MonoBehaviour
{
	public Text scoreText;

	void Start()
	{
		this.SetScore(0);
	}

	public void SetScore(int score)
	{
		scoreText.text = score.ToString();
	}
}
