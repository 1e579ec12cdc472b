/// <summary>
/// The catalog's item classes; each name is the ItemClass string of the PlayFab catalog.
/// </summary>
public enum ItemClass
{
    None,
    CoinPack,
    AvatarPack,
    DeckPack,
    BackgroundPack,
    Ads
}
