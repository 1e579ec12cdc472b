/*
 * Shows a count of won bids against a target bet, colouring the won-count marker by comparison:
 * blue below the bet, green when equal, red above.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResults : MonoBehaviour
{
	public Color baseColor;

	public Color blueColor;
	public Color greenColor;
	public Color redColor;

	public Image currentBetImage;
	public Text  currentBetText;

	public Image  desiredBetImage;
	public Text  desiredBetText;


	private int currentBetNumber;

	private int desiredBetNumber;

	void Start () 
	{
		ResetResults ();
	}

	public void ResetResults()
	{
		currentBetNumber = 0;
		desiredBetNumber = 0;
		// Both markers are recoloured here, and with both counts at 0 GetColor returns green.
		UpdateMarker (currentBetImage, currentBetText, "-");

		UpdateMarker (desiredBetImage, desiredBetText, "-");
	}

	public void InitResults(int bet)
	{
		currentBetNumber = 0;
		desiredBetNumber = bet;
		UpdateMarker (currentBetImage, currentBetText, "0");

		// Only the current marker is recoloured. For a bet of 3 it starts blue, turns green at 3
		// wins and red at 4.
		UpdateMarker (desiredBetImage, desiredBetText, desiredBetNumber.ToString (), false);
	}

	public void UpdateMarker(Image bidImage, Text bidText, string bet, bool updateColor = true)
	{
		if (updateColor)
		{
			bidImage.color = GetColor ();	
		}
		bidText.text = bet;
	}

	public void UpdateWonBids()
	{
		currentBetNumber++;
		UpdateMarker (currentBetImage, currentBetText, currentBetNumber.ToString ());
	}

	private Color GetColor()
	{
		if (currentBetNumber < desiredBetNumber)
		{
			return blueColor;
		}

		if (currentBetNumber == desiredBetNumber)
		{
			return greenColor;
		}

		if (currentBetNumber > desiredBetNumber)
		{
			return redColor;
		}

		return baseColor;
	}
}
