namespace EatMe.Character
{
    /// <summary>
    /// What a fish has just eaten, which picks its eating animation and sound.
    /// </summary>
    public enum FoodType
    {
        None,
        Algea,
        Fish,
        /// <summary>
        /// One of the player's own split pieces merging back.
        /// </summary>
        Myself,
        Poop,
        Coin,
    }
}
