/*
 * Tournament tiers numbered from 1, so the default value 0 names no tier.
 */
namespace EatMe.GameData
{
    public enum TournamentTier
    {
        BRONZE = 1,
        SILVER = 2,
        GOLD = 3,
        DIAMOND = 4,
        LEGENDARY = 5,
    }
}
