/*
 * Shows a level number in a Text, starting at 0 in Start until SetLevel is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevel : MonoBehaviour
{
	public Text levelText;

	#region MonoBehaviour functions

	void Start()
	{
		this.SetLevel(0);
	}

	#endregion

	public void SetLevel(int level)
	{
		levelText.text = level.ToString();
	}
}
