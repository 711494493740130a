namespace Calleza.Enums
{
    /// <summary>
    /// Client events that AnalyticsService also reports to the game server in
    /// CM_CLIENT_EVENT_WITH_VALUE.
    /// </summary>
    public enum AnalyticEvent
    {
        ATTEMPT_CONNECT_FB_FROM_LOBBY,
        CLICK_REVIEW_APP,
        CONTACT_SUPPORT,
        MUSIC_VOLUME_STATE_UPDATED,
        OPEN_INGAME_LEADERBOARD,
        OPEN_PLAY_WITH_FRIENDS_FROM_LOBBY,
        RESTORE_PURCHASES,
        INVITE_FRIEND_THROUGH_FB
    }
}
