/*
 * Enums for the tutorial: action kinds, the lobby tutorial steps, intro targets, tutorial quest
 * kinds and duration buckets. Values follow declaration order from 0, so storing or sending them
 * as numbers ties that data to this order.
 */
using EatMe.FishCollection;

namespace EatMe.Tutorial
{
    public enum LobbyTutorialActionType
    {
        TOOLTIP,
        CALLOUT,
        FORCE_CLICK,
        FORCE_INTRO
    }

    /// <summary>
    /// Members are listed by feature, several groups ending in a COMPLETED_ member such as
    /// COMPLETED_FISHBOWL_TUTORIAL; COMPLETED and ERROR are the last two values.
    /// </summary>
    public enum LobbyTutorialState
    {
        TAP_FISH_BOWL_SLOT,
        TAP_START_UNLOCK,
        TAP_FORCE_OPEN,
        TAP_OPEN,
        FIRST_PART_FOUND,
        FIND_TWO_MORE_PARTS,
        COMPLETED_FISHBOWL_TUTORIAL,
        LOBBY_WELCOME,
        START_BATTLE,
        COMPLETED_FIRST_BATTLE,
        TAP_QUEST_TO_LEARN,
        INTRO_QUEST,
        INTRO_QUEST_1,
        INTRO_QUEST_2,
        CLOSE_QUEST_POPUP,
        COMPLETED_QUEST_INTRO_TUTORIAL,
        ONE_MORE_GAME,
        HAPPY_HUNTING,
        TAP_QUEST_TO_COLLECT,
        TAP_QUEST_CLIAM_REWARD,
        EVOLUTION_COMPLETED,
        COMPLETED_QUEST_CLIAM_TUTORIAL,
        SKIP_SPEEDUP_HATCH,
        TAP_FISH_COLLECTION,
        TAP_FISH_SET,
        INTRO_FISH_COLLECTION_1,
        INTRO_FISH_COLLECTION_2,
        INTRO_FISH_COLLECTION_3,
        INTRO_FISH_COLLECTION_4,
        TAP_START_HATCH,
        TAP_SPEEDUP_HATCH,
        INTRO_HATCH,
        CLOSE_FISHSETINFOPOPUP,
        SELECT_FISH,
        COMPLETED_HATCH_TUTORIAL,
        INTRO_BUY_SKIN_QUEST,
        COMPLETED_INTRO_BUY_SKIN_QUEST,
        TAP_CUSTOMIZE,
        INTRO_FISH_SKIN,
        TAP_SKIN_ICON,
        COMPLETED_CUSTOMIZE_SKIN,
        DAILY_SHOP_TOOLTIP,
        PAGE_LEADERBOAED_TOOLTIP,
        PAGE_FRIEND_TOOLTIP,
        PAGE_TOURAMENT_TOOLTIP,
        PAGE_SHOP_TOOLTIP,
        QUEST_TOOLTIP,
        DAILYTASK_TOOLTIP,
        DAILYREWARD_TOOLTIP,
        GET_FREE_SHELL_TOOLTIP,
        FB_CONNECT_TOOLTIP,
        COMPLETED,
        ERROR
    };

    public enum IntroType
    {
        SPLIT_BUTTON,
        SKILL_BUTTON,
        TIMER,
        LEADERBOARD
    }

    public enum TutorialQuestType
    {
        PROVING_GROUNDS_I,
        PROVING_GROUNDS_II,
        COMPLETE_EVO,
        BUY_SKIN,
        /// <summary>
        /// NONE is the last value, 4, so an unset TutorialQuestType is PROVING_GROUNDS_I rather
        /// than NONE.
        /// </summary>
        NONE
    }

    /// <summary>
    /// Seven duration ranges ordered from shortest to longest; OVER_120S is the only open-ended
    /// one.
    /// </summary>
    public enum TimeBucket
    {
        WITHIN_5S,
        WITHIN_10S,
        WITHIN_20S,
        WITHIN_40S,
        WITHIN_60S,
        WITHIN_120S,
        OVER_120S
    };
}
