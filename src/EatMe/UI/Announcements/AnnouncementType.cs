namespace EatMe.UI.Announcements
{
    /// <summary>
    /// Kinds of announcement about owning fish, skins and evolutions.
    /// </summary>
    public enum AnnouncementType
    {
        FISH_NOT_OWNED,
        SKIN_ALREADY_OWNED,
        EVOLUTION_NOT_OWNED
    }
}
