namespace Calleza.Enums
{
    /// <summary>
    /// The achievements AchievementService reports to the game's server (CM_ACHIEVEMENT_DONE,
    /// AchievementReward), one a byte on the wire.
    /// </summary>
    public enum AchievementID
    {
        FIRST_KILL,
        KILLER,
        ASSASSIN,
        FIRST_BABY,
        EGG_SHOOTER,
        POLUTING_THE_OCEAN,
        TASTY,
        HATE_BOMB,
        BOMB_LOVER,
        DOUBLE,
        AS_A_TEAM,
        BE_A_MEDIUM_FISH,
        BE_A_HUGE_FISH,
        BE_A_MONSTER_FISH,
        GET_ON_LEADERBOARD,
        ALWAYS_NO2,
        ALWAYS_AT_THE_TOP,
        TARGET,
    }
}
