/*
 * Recovery form that validates an email address and passes it to CustomRecovery. Going back shows
 * the login panel again before hiding this one.
 */
using UnityEngine.UI;

public class UIPanelRecovery : UIFormPanel
{
    [UnityEngine.Header("Fields")]
    public InputField emailField;
    [UnityEngine.Header("Login Panel")]
    public UIPanelLogin panelLogin;

    public override void OnBack()
    {
        panelLogin.Show();
        Hide();
    }

    public override void OnSubmit()
    {
        if (FieldsAreValid())
        {
            UILoginController.playfabLogin.CustomRecovery(emailField.text);
        }
    }

    /// <summary>
    /// Blank or malformed email text marks the field and returns false, so no recovery request is
    /// sent.
    /// </summary>
    private bool FieldsAreValid()
    {
        bool result = true;

        if (!TextFieldIsValid(emailField) || !EmailTextFieldIsValid(emailField))
        {
            SetFieldColor(emailField, true);
            result = false;
        }

        return result;
    }
}
