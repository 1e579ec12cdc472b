/// <summary>
/// The gameplay scene's game interface: a person's prediction, bid and card are asked for on the
/// table (UIGameController), whose answers come back through ReceivePlay, ReceiveBid and
/// ReceiveCard.
/// </summary>
public class GameInterfaceImpl : AGameInterfaceImpl
{
    public UIGameController uiGameController;

    public override void GetPlay(APlayer player, bool isRestrictedBet = false, int restrictedBetQuantity = 0)
    {
        uiGameController.GetPlay(player, isRestrictedBet, restrictedBetQuantity);
    }

    public override void GetBid(APlayer player, int maxBid)
    {
        uiGameController.GetBid(player, maxBid);
    }

    public override void GetCard(APlayer player)
    {
        uiGameController.GetCard(player.SuitableCards);
    }
}
