using System;

namespace Calleza.Enums
{
    /// <summary>
    /// Enum used to determine the type of the page in LobbyScreen UI
    /// </summary>
    public enum PageType
    {
        /// <summary>
        /// NONE is first and so is the default, meaning no page is selected.
        /// </summary>
        NONE,
        SHOP,
        FISHES,
        BATTLE,
        FRIENDS,
        LEADERBOARD,
        TOURNAMENT
    }
}
