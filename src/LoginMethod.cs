/// <summary>
/// How the player logged in. Stored as an int whose default 0 is None (PersistenceManager).
/// </summary>
public enum LoginMethod
{
    None,
    Guest,
    Facebook,
    Custom
}
