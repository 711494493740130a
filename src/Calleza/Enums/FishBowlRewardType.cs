/*
 * Values are implicit, so each follows declaration order: GOLD is 0, TUTORIAL_FISH_3 is 16 rather
 * than next to the other tutorial entries, and LEGENDARY_FISH_RESOURCE is 18. Inserting an entry
 * before the end shifts every later value.
 */
namespace Calleza.Enums
{
    public enum FishBowlRewardType
    {
        GOLD,
        PREMIUM_CURRENCY,
        TUTORIAL_FISH_1,
        TUTORIAL_FISH_2,
        NORMAL_FISH,
        RARE_FISH,
        EPIC_FISH,
        COMMON_FISH_PART,
        COMMON_FISH_RESOURCE,
        UNCOMMON_FISH_PART,
        UNCOMMON_FISH_RESOURCE,
        RARE_FISH_PART,
        RARE_FISH_RESOURCE,
        EPIC_FISH_PART,
        EPIC_FISH_RESOURCE,
        TOURNAMENT_TICKET,
        TUTORIAL_FISH_3,
        LEGENDARY_FISH_PART,
        LEGENDARY_FISH_RESOURCE,

        /// <summary>
        /// The reserved names start at 4, but RESERVED_4 is 19, so RESERVED_25 is 40.
        /// </summary>
        RESERVED_4,
        RESERVED_5,
        RESERVED_6,
        RESERVED_7,
        RESERVED_8,
        RESERVED_9,
        RESERVED_10,
        RESERVED_11,
        RESERVED_12,
        RESERVED_13,
        RESERVED_14,
        RESERVED_15,
        RESERVED_16,
        RESERVED_17,
        RESERVED_18,
        RESERVED_19,
        RESERVED_20,
        RESERVED_21,
        RESERVED_22,
        RESERVED_23,
        RESERVED_24,
        RESERVED_25,
    }
}
