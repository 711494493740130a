/*
 * Classifies fish bowls by explicit code. EPIC is 0, so an unset field reads as EPIC, and RESERVED
 * entries fill 13 through 22.
 */
namespace Calleza.Enums
{
    public enum FishBowlRarity
    {
        EPIC = 0,
        RARE = 1,
        UNCOMMON = 2,
        COMMON = 3,
        GIANT_TANK = 4,
        MAGICAL_TANK = 5,
        SUPER_MAGICAL_TANK = 6,
        TUTORIAL = 7,
        DAILY = 8,
        DAILY_TASK = 9,
        GIFT = 10,
        DIAMOND = 11,
        LEGENDARY = 12,

        RESERVED_1 = 13,
        RESERVED_2 = 14,
        RESERVED_3 = 15,
        RESERVED_4 = 16,
        RESERVED_5 = 17,
        RESERVED_6 = 18,
        RESERVED_7 = 19,
        RESERVED_8 = 20,
        RESERVED_9 = 21,
        RESERVED_10 = 22,
    }
}
