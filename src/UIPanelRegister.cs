/*
 * Registration form that validates every field, marking each one that fails. When all pass, it
 * builds the account values from the inputs and sends them in one CustomRegister call. Going back
 * returns to the login panel.
 */
using System;
using UnityEngine.UI;

public class UIPanelRegister : UIFormPanel
{
    [UnityEngine.Header("Fields")]
    public InputField emailField;
    public InputField usernameField;
    public InputField passwordField;
    public InputField repeatedPasswordField;
    public Dropdown genderField;
    public Dropdown birthYearField;
    public Toggle termsAndConditionsField;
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
            string recoveryMail = emailField.text;
            string username = usernameField.text;
            string password = passwordField.text;
            // Dropdown index 0 maps to "male". Any other index maps to "female".
            string gender = genderField.value == 0 ? "male" : "female";
            // Sends the selected option's display text, not its index. For example, selecting an
            // option labelled 1990 sends "1990".
            string bornDate = birthYearField.options[birthYearField.value].text;
            // DateTime.ToString() with no format uses the current culture, so the text sent varies
            // with the device locale.
            string lastLogin = DateTime.Today.ToString();

            // The username is passed twice, and the profile version comes from
            // PlayfabRetrocompatibility.targetProfileVersion.
            UILoginController.playfabLogin.CustomRegister(recoveryMail, 
                username,
                password,
                gender,
                bornDate,
                PlayfabRetrocompatibility.targetProfileVersion.ToString(),
                string.Empty,
                username,
                lastLogin,
                false,
                false);
        }
    }
    
    /// <summary>
    /// All checks run, so several fields can be marked at once. Each password field is first
    /// checked on its own, then the pair is checked together, and both are marked if that joint
    /// check fails.
    /// </summary>
    public bool FieldsAreValid()
    {
        bool result = true;
        
        if (!TextFieldIsValid(emailField) || !EmailTextFieldIsValid(emailField))
        {
            SetFieldColor(emailField, true);
            result = false;
        }

        if (!TextFieldIsValid(usernameField) || !UsernameTextFieldIsValid(usernameField))
        {
            SetFieldColor(usernameField, true);
            result = false;
        }

        if (!TextFieldIsValid(passwordField))
        {
            SetFieldColor(passwordField, true);
            result = false;
        }

        if (!TextFieldIsValid(repeatedPasswordField))
        {
            SetFieldColor(repeatedPasswordField, true);
            result = false;
        }

        if (!PasswordTextFieldsAreValid(passwordField, repeatedPasswordField))
        {
            SetFieldColor(passwordField, true);
            SetFieldColor(repeatedPasswordField, true);
            result = false;
        }

        // Registration is blocked until the terms toggle is on, and the toggle itself is marked
        // when it is off.
        if (!termsAndConditionsField.isOn)
        {
            SetFieldColor(termsAndConditionsField, true);
            result = false;
        }
        
        return result;
    }
}
