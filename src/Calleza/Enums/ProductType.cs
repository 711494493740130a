/*
 * Explicit product codes from CHIPS at 0, the default, through PACK at 7, with reserved entries
 * filling the rest up to 26.
 */
namespace Calleza.Enums
{
	public enum ProductType : int
	{
	    CHIPS = 0,
        PREMIUM_CURRENCY = 1,
        UNLOCK_GAME = 2,
        NO_ADS = 3,
        CHEST = 4,
        SKIN = 5,
        ITEM = 6,
        PACK = 7,
        
        /// <summary>
        /// The reserved names start at 2, but RESERVED_2 is 8, so RESERVED_20 is 26.
        /// </summary>
        RESERVED_2 = 8,
        RESERVED_3 = 9,
        RESERVED_4 = 10,
        RESERVED_5 = 11,
        RESERVED_6 = 12,
        RESERVED_7 = 13,
        RESERVED_8 = 14,
        RESERVED_9 = 15,
        RESERVED_10 = 16,
        RESERVED_11 = 17,
        RESERVED_12 = 18,
        RESERVED_13 = 19,
        RESERVED_14 = 20,
        RESERVED_15 = 21,
        RESERVED_16 = 22,
        RESERVED_17 = 23,
        RESERVED_18 = 24,
        RESERVED_19 = 25,
        RESERVED_20 = 26,
	}
}
