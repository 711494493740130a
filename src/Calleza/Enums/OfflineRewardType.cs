/*
 * Explicit codes; TROPHIES_LEADERBOARD is 0 and the default, and RESERVED_3 through RESERVED_10
 * hold 5 through 12.
 */
namespace Calleza.Enums
{
	public enum OfflineRewardType
	{
	    TROPHIES_LEADERBOARD = 0,
        GIFT = 1,
        TOURNAMENT = 2,
        WELCOME_BONUS = 3,
        WELCOME_BONUS_PAID = 4,
        
        RESERVED_3 = 5,
        RESERVED_4 = 6,
        RESERVED_5 = 7,
        RESERVED_6 = 8,
        RESERVED_7 = 9,
        RESERVED_8 = 10,
        RESERVED_9 = 11,
        RESERVED_10 = 12,
	}
}
