namespace EatMe.FishBowl
{
    /// <summary>
    /// What a fish bowl slot shows: no bowl, a bowl not yet unlocking, a bowl counting down to
    /// unlock, or a bowl ready to open.
    /// </summary>
    public enum FishBowlState
    {
        EMPTY,
        LOCKED,
        OPENING,
        UNLOCKED,
    }
}
