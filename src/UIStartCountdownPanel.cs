/*
 * Counts down from countdownTime once per second, then shows a localized good-luck text and
 * destroys its own GameObject one tick later. The good-luck text comes from OnChangeLanguage,
 * which Start subscribes before setting the current language, and OnDestroy unsubscribes. Ticks
 * come from InvokeRepeating on NextStage.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class UIStartCountdownPanel : MonoBehaviour
{
	public Text numTxt;
	public Text title;
	public int countdownTime;
	/// <summary>
	/// Set once the good-luck text is shown, so the tick after that destroys the panel.
	/// </summary>
	private bool isFinish;
	string goodluck;

	// Use this for initialization
	void Start()
	{
		LanguageManager thisLanguageManager = LanguageManager.Instance;
		thisLanguageManager.OnChangeLanguage += OnChangeLanguage;
		thisLanguageManager.ChangeLanguage(GlobalState.Instance.CurrentLanguage);

		isFinish = false;
		numTxt.text = countdownTime.ToString ();
		// With countdownTime 3, the panel shows 3, then 2, 1 and 0 at seconds 1 to 3, the
		// good-luck text at second 4, and it is destroyed at second 5. A value of 0 or less skips
		// straight to the good-luck text on the first tick.
		InvokeRepeating ("NextStage", 1f, 1f);
	}

	void OnDestroy()
	{
		if (LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	void NextStage()
	{
		if (countdownTime > 0)
		{
			countdownTime--;
			numTxt.text = countdownTime.ToString ();
		}
		else if(!isFinish)
		{
			title.gameObject.SetActive (false);
			numTxt.text = goodluck;
			isFinish = true;
		}
		else	
		{
			// Destroying the GameObject also ends the repeating invoke and runs OnDestroy, which
			// unsubscribes from the language manager.
			Destroy (gameObject);
		}
		
	}

	void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		goodluck = thisLanguageManager.GetTextValue("ptg.UIStartCountdownPanel.goodluck");
	}
}
