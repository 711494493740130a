/*
 * Explicit codes 0 to 3 for the stats, with MAX at 4, equal to that count.
 */
namespace Calleza.Enums
{
    public enum PlayerStatsExpType
    {
        EVO = 0,
        FOOD = 1,
        KILLS = 2,
        KILL_STREAKS = 3,
        MAX = 4,
    }
}
