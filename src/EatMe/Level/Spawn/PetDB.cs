namespace EatMe.Level.Spawn
{
    /// <summary>
    /// How a creature is drawn in the interface.
    /// </summary>
    public static class PetDB
    {
        /// <summary>
        /// Skin ids of the interface views of a fish.
        /// </summary>
        public static class ViewType
        {
            /// <summary>
            /// The plain icon: the fish's default skin.
            /// </summary>
            public const int Parrot = 0;
        }
    }
}
