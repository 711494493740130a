namespace EatMe.UI.Announcements
{
    /// <summary>
    /// Kinds of announcement: about owning fish, skins and evolutions in the lobby, and the match
    /// banners (kill streaks, leaderboard places, rank climbs, the dark flash).
    /// </summary>
    public enum AnnouncementType
    {
        FISH_NOT_OWNED,
        SKIN_ALREADY_OWNED,
        EVOLUTION_NOT_OWNED,
        BLACK_TRANSPARENT,
        KILL_COUNT,
        LEADERBOARD,
        RANK_UP
    }
}
