/*
 * A UIPlayer that also owns a visible, interactive card placed at the inherited CardSpawnPoint,
 * with methods to replace, show and hide that card.
 */
using UnityEngine;

public class UIExternalPlayer : UIPlayer
{
    public UICard card;

    public override void InitPlayer(APlayer player, UISpawnPoint spawnPoint)
    {
        // Base setup runs first, then the card is placed.
        base.InitPlayer(player, spawnPoint);
        InitCard();
    }

    public void InitCard()
    {
        card.SetSprite(true);
        card.SetInteractivity(true);
        card.SetVisibility(true);
        card.transform.position = CardSpawnPoint;
    }

    public void SetCurrentCard(Card card)
    {
        this.card.UpdateCard(card, false);
    }

    public void ShowCard()
    {
        card.SetVisibility(true);
        card.transform.position = CardSpawnPoint;
    }

    public void HideCard()
    {
        card.SetVisibility(false);
    }
}
