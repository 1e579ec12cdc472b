/// <summary>
/// A private online game, as an invitation names it: the name of the player who created it, and
/// the name of its match (the owner's PlayFab id, which the invited player looks for).
/// </summary>
public class OnlineGameInfo
{
    public string ownerName;
    public string matchName;

    public OnlineGameInfo(string ownerName, string matchName)
    {
        this.ownerName = ownerName;
        this.matchName = matchName;
    }
}
