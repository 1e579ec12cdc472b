/*
 * Help panel with three help texts: each Show method opens the panel and turns on one text, and
 * Hide closes it and turns off all three.
 */
using UnityEngine;

public class UIPanelConfigHelp : UIPanel
{
    public GameObject shortText;
    public GameObject mediumText;
    public GameObject longText;

    // --------------------------
    
    public void ShowShortHelp()
    {
        Show();
        shortText.SetActive(true);
    }

    public void MediumShortHelp()
    {
        Show();
        mediumText.SetActive(true);
    }

    public void LongShortHelp()
    {
        Show();
        longText.SetActive(true);
    }

    public void Hide()
    {
        base.Hide();
        // Turning all three off means the next open shows only the text its method activates.
        shortText.SetActive(false);
        longText.SetActive(false);
        mediumText.SetActive(false);
    }
}
