/*
 * Explicit codes with DMG at 0 as the default; NONE is 15, not 0, after the reserved entries at 7
 * to 14.
 */
namespace Calleza.Enums
{ 
    public enum SkillStatType : int
	{
	    DMG = 0,
        EFFECT_RANGE = 1,
        EFFECT_TIME = 2,
        SPEED = 3,
        SIZE = 4,
        CHARGING_TIME = 5,
        DISTANCE = 6,

        RESERVED2 = 7,
        RESERVED3 = 8,
        RESERVED4 = 9,
        RESERVED5 = 10,
        RESERVED6 = 11,
        RESERVED7 = 12,
        RESERVED8 = 13,
        RESERVED9 = 14,
        NONE = 15,
	}
}
