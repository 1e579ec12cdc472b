/// <summary>
/// The step of the Facebook login flow a user is in; START (0) means none is pending.
/// </summary>
[System.Serializable]
public enum UserStatus
{
    START,
    PendingCheckExistingAccount,
    CreateFacebookAccount,
    LinkFacebookAccount
}
