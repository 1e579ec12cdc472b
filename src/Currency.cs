/// <summary>
/// The currencies: PC, the game's coins (the PlayFab virtual currency code), and RM, real money.
/// </summary>
public enum Currency
{
    PC,
    RM
}
