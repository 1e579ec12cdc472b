/*
 * Asks only for a password and logs in with the email already stored in GlobalState's logged user,
 * with the autologin argument fixed to true.
 */
using UnityEngine.UI;

public class UIPanelPassword : UIFormPanel
{
    [UnityEngine.Header("Fields")]
    public InputField passwordField;
    
    public override void OnBack()
    {
        Hide();
    }

    public override void OnSubmit()
    {
        if (FieldsAreValid())
        {
            UILoginController.playfabLogin.CustomLogin(GlobalState.Instance.LoggedUser.Email, passwordField.text, true);
        }
    }

    /// <summary>
    /// The password is marked through SetFieldColor and submission is blocked if either the text
    /// check or the password check fails.
    /// </summary>
    private bool FieldsAreValid()
    {
        bool result = true;
        
        if (!TextFieldIsValid(passwordField) || !PasswordTextFieldsAreValid(passwordField))
        {
            SetFieldColor(passwordField, true);
            result = false;
        }

        return result;
    }
}
