/// <summary>
/// Every sound the game plays. AudioService loads each one's clip from Resources by its name
/// (Audio/&lt;name&gt;).
/// </summary>
public enum Sound
{
    // Background loops
    Lobby,
    BGNormal,
    BGDanger,
    AmbientWave,

    // Interface
    ButtonTap,
    CountDown,
    Levelup,

    // Match
    EatFood,
    EatEgg,
    FishBeingEaten,
    FishBombTrapped,
    FishLayEgg,
    FishMerge,
    FishSplit,
    SpinesIn,
    SpinesOut,
    Evo1,
    EvolveDuck,
    EvolveTurtle,

    // A fish eating another fish, by eater
    PiranhaEatFish,
    SharkEatFish,
    PufferEatFish,
    CrabEatFish,
    BlueWhaleEatFish,
    NarwhalEatFish,
    WarlusEatFish,
    AnglerEatFish,

    // Fish bowl opening, by rarity of the reward
    UnlockFishBowl_1,
    UnlockFishBowl_3,
    Common,
    Uncommon,
    Rare,
    Epic,
    Legendary,
}
