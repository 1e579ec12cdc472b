/// <summary>
/// The four suits of the Spanish deck, then none: no trump, or a card seen from the back. none
/// must stay last, since the bots count the real suits as the number of values minus one.
/// </summary>
public enum ECardSuit {
    clubs,
    swords,
    gold,
    cups,
    none,
}
