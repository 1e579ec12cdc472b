/*
 * Keeps a settings panel in step with global state. On start, the dropdown reflects the stored
 * language code. On each enable, logout or login is shown depending on guest status. On selection,
 * the new code is stored, localization switches and news is fetched again.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIPanelSettings : UIPanel
{
    [Header("Settings panel")]

    public Button logoutButton;
    
    public Button loginButton;

    public Dropdown languageDropdown;

    #region MONO

    private void Start()
    {
        string lang = GlobalState.Instance.CurrentLanguage;
        // Any code other than "es" selects index 0, which ChangeLanguage maps back to "en".
        if (lang.Equals("es"))
        {
            languageDropdown.value = 1;
        }
        else 
        {
            languageDropdown.value = 0;
        }
    }


    private void OnEnable()
    {
        if (GlobalState.Instance.LoggedUser.LoginMethod != LoginMethod.Guest)
        {
            logoutButton.gameObject.SetActive(true);
            loginButton.gameObject.SetActive(false);
        }
        else 
        {
            logoutButton.gameObject.SetActive(false);
            loginButton.gameObject.SetActive(true);
        }
    }


    #endregion

    #region PUBLIC API

    public void ChangeLanguage()
    {
        string lang = null;
        switch (languageDropdown.value)
        {
            case 0:
            // An index outside 0 and 1 falls back to "en".
            default:
                lang = "en";
                break;
            case 1:
                lang = "es";
                break;
        }

        // Global state is updated before the localization switch, so both hold the same code.
        GlobalState.Instance.CurrentLanguage = lang;
        LanguageManager.Instance.ChangeLanguage(lang);

        new PlayfabNews(false).RetrieveNews(10);
    }
    
    #endregion
}
