namespace EatMe.Character
{
    /// <summary>
    /// The fish a player can play, by the server's fish id (a FishSet's FishId cast to this
    /// enum). The names are also used in asset and text keys, so renaming one breaks its assets.
    /// </summary>
    public enum FishType
    {
        Piranha = 0,
        PufferFish = 1,
        Shark = 2,
        Crab = 3,
        Octopus = 4,
        Seahorse = 5,
        Turtle = 6,
        Angler = 7,
        BlueWhale = 8,

        /// <summary>
        /// The fish every player starts with and the tutorials are played with.
        /// </summary>
        FIRST_FISH = Piranha,
    }
}
