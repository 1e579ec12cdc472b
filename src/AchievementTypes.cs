/// <summary>
/// The achievements. Values are contiguous from 0 (names are looked up by index); None and
/// DiogenesSyndrome (won by having all the others) are the two that don't count towards it.
/// </summary>
public enum AchievementTypes
{
    None,
    Rookie,
    CloseEncounter,
    Exclusive,
    IKnowThatFeelBro,
    GiveMeFive,
    Bigwig,
    IHaveThePower,
    Torpedo,
    Demigod,
    KingOfTheHill,
    DoYouPlayAnythingElse,
    DayOfCards,
    ConstantPlayer,
    HatTrick,
    GreatPlayer,
    MasterOfCards,
    TheChosenOne,
    LastWillBeFirst,
    BetHard,
    Chameleon,
    MyPrecious,
    PiggyBank,
    Professor,
    Rockefeller,
    ShowMeTheMoney,
    SoGenerous,
    Squirrel,
    TheCreation,
    TheOportunist,
    UncleScrooge,
    WhoAmI,
    DiogenesSyndrome
}
