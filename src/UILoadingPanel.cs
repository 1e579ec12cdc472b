/*
 * Loading screen that hides its title in offline lobbies and shows a random localized tip,
 * replaced every ten seconds by a repeating invoke started in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UILoadingPanel : UIPanel
{
    #region PUBLIC_ATTRIBUTES
    public GameObject title;
    public Text tipsText;
    #endregion

    #region PRIVATE_ATTRIBUTES
    /// <summary>
    /// Localization keys, not texts; ShowNextTip looks each one up in the current language.
    /// </summary>
    private string[] tips = { "ptg.tips.tip01", "ptg.tips.tip02", "ptg.tips.tip03", "ptg.tips.tip04", "ptg.tips.tip05", "ptg.tips.tip06",
    "ptg.tips.tip07", "ptg.tips.tip08", "ptg.tips.tip09", "ptg.tips.tip10", "ptg.tips.tip11", "ptg.tips.tip12", "ptg.tips.tip13", "ptg.tips.tip14",
    "ptg.tips.tip15", "ptg.tips.tip16", "ptg.tips.tip17", "ptg.tips.tip18", "ptg.tips.tip19", "ptg.tips.tip20"};
    #endregion

    #region MONO_BEHAVIOUR_METHODS
    // Use this for initialization
    void Start ()
    {
        if (GlobalState.Instance.LobbyType == GlobalState.LobbyTypes.OFFLINE && title != null)
        {
            title.SetActive(false);
        }

        // The first tip appears at once, then a new one every 10 seconds.
        InvokeRepeating("ShowNextTip", 0.0f, 10.0f);
    } 
    #endregion

    private void ShowNextTip()
    {
        string tipString = string.Empty;
        LanguageManager lm = LanguageManager.Instance;
        // bring the correct language
        lm.ChangeLanguage(GlobalState.Instance.CurrentLanguage);
        if (lm != null)
        {            
            // Random.Range with int bounds excludes the maximum, so the index runs from 0 to 19
            // for these 20 keys, and the same tip can come up twice in a row.
            string tip = tips[Random.Range(0, tips.Length)];
            tipString = lm.GetTextValue(tip);
        }

        tipsText.text = tipString;
    }
}
