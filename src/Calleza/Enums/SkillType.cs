/*
 * Explicit codes for skills. POO is 0 and the default, the named skills run to LURE at 19, and
 * RESERVED_1 through RESERVED_10 hold 20 through 29. Because each value is pinned, members can be
 * reordered in source without changing their integers.
 */
namespace Calleza.Enums
{
    public enum SkillType : int
	{
	    POO = 0,
        CONFUSION = 1,
        POO_EXPLOSION = 2,
        ELECTRIC_BOMB = 3,
        SHELL = 4,
        INVISIBLE = 5,
        HERE_IM = 6,
        SPEED_UP = 7,
        FOOD_TIME = 8,
        LIVING_SHADOW = 9,
        SUICIDE_ATTACK = 10,
        TELEPORTATION = 11,
        DANCE_PARTY = 12,
        SOLAR_FLARE = 13,
        BLOW_UP = 14,
        SHRINK_DOWN = 15,
        AREA_DMG = 16,
        SMOKE = 17,
        DASH_ATTACK = 18,
        LURE = 19,
        
        RESERVED_1 = 20,
        RESERVED_2 = 21,
        RESERVED_3 = 22,
        RESERVED_4 = 23,
        RESERVED_5 = 24,
        RESERVED_6 = 25,
        RESERVED_7 = 26,
        RESERVED_8 = 27,
        RESERVED_9 = 28,
        RESERVED_10 = 29,
	}
}
