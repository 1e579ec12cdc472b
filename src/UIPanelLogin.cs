/*
 * Login form that checks the user and password fields and, when they pass, starts a custom login
 * through UILoginController.playfabLogin, passing the autologin toggle. If the stored user last
 * logged in with the custom method, Start pre-fills both fields from GlobalState.
 */
using UnityEngine.UI;

public class UIPanelLogin : UIFormPanel
{
    [UnityEngine.Header("Fields")]
    public InputField userField;
    public InputField passwordField;
    public Toggle autologinField;

    /// <summary>
    /// Pre-fills the fields only for the Custom login method, so accounts from other login methods
    /// do not fill the form.
    /// </summary>
    void Start()
    {
        if (GlobalState.Instance.LoggedUser.LoginMethod == LoginMethod.Custom)
        {
            userField.text = GlobalState.Instance.LoggedUser.Username;
            passwordField.text = GlobalState.Instance.LoggedUser.Password;
        }
    }

    public override void OnBack()
    {
        Hide();
    }

    public override void OnSubmit()
    {
        if (FieldsAreValid())
        {
            UILoginController.playfabLogin.CustomLogin(userField.text, passwordField.text, autologinField.isOn);
        }
    }
    
    /// <summary>
    /// Every check runs even after one fails, so each invalid field is marked in a single pass. A
    /// "@" in the user field selects email validation, and any other text selects username
    /// validation.
    /// </summary>
    private bool FieldsAreValid()
    {
        bool result = true;

        if (userField.text.Contains("@"))
        {
            if (!TextFieldIsValid(userField) || !EmailTextFieldIsValid(userField))
            {
                SetFieldColor(userField, true);
                result = false;
            }
        }
        else
        {
            if (!TextFieldIsValid(userField) || !UsernameTextFieldIsValid(userField))
            {
                SetFieldColor(userField, true);
                result = false;
            }
        }

        if (!TextFieldIsValid(passwordField) || !PasswordTextFieldsAreValid(passwordField))
        {
            SetFieldColor(passwordField, true);
            result = false;
        }
        
        return result;
    }
}
