/// <summary>
/// A private online game, as an invitation names it: by the player who created it.
/// </summary>
public class OnlineGameInfo
{
    public string ownerName;

    public OnlineGameInfo(string ownerName)
    {
        this.ownerName = ownerName;
    }
}
