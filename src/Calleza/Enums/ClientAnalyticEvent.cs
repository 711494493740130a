/*
 * Members take implicit values from 0 upward in declaration order. Because the member name is what
 * gets reported, renaming one changes the id seen in GameAnalytics, while inserting one in the
 * middle shifts only the numeric values of those after it.
 */
namespace Calleza.Enums
{
    /// <summary>
    /// Client events reported to GameAnalytics only; the name is the event id.
    /// </summary>
    public enum ClientAnalyticEvent
    {
        JOINED_LOBBY,
        CONNECTION_TYPE,
        NETWORK_TYPE,
        AVERAGE_PING,
        REQUEST_JOIN_GAME,
        GAME_STARTED,
        START_GAME_WITH_FISH,
        FISH_BOWL_COUNT_ON_GAME_START,
        GAME_CONTINUE_INFO,
        PAID_FOR_RESPAWN,
        END_GAME_INFO,
        KD_SCORE,
        FISH_KD_RATIO,
        SUCCESSFUL_GAME,
        GAME_RESULTS_PLAYERS_VIEWED_COUNT,
        GAME_RESULT_REWARDED_COIN,
        GAME_RESULT_REWARDED_FISH_BOWL,
        GAME_RESULT_OPEN_FISHBOWL_BY_CURRENCY,
        GAME_RESULT_OPEN_FISHBOWL_BY_VIDEO,
        SHARE_RESULTS_SCREEN,
        FISH_BOWL_REWARD,
        SPEEDUP_BREEDING,
        CLAIMED_FISH_BY_DAYS,
        CLAIMED_FISH_BY_GAMES_PLAYED,
        CLAIMED_FISH_SET_BY_BOWLS_OPENED,
        CLAIMED_FISH_SET_BY_DAYS,
        CLAIMED_FISH_SET_BY_GAMES_PLAYED,
        MISSION,
        VIEW_QUESTS,
        INVITE_FRIEND_TO_PLAY,
        INVITE_FRIEND_THROUGH_SHARE,
        PURCHASE_REFERRAL_LOCATION,
    }
}
