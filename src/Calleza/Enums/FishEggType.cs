using System;

namespace Calleza.Enums
{
    /// <summary>
    /// Enum used to determine the type of the fish egg
    /// </summary>
	public enum FishEggType
	{
	    /// <summary>
	    /// Explicit values keep each egg type's number fixed; the reserved entries from 8 to 17
	    /// keep room for new types.
	    /// </summary>
	    POO = 0,
        POO_II = 1,
        EXPLOSION = 2,
        HOOK = 3,
        SHADOW = 4,
        BOMB = 5,
        SMOKE = 6,
        EXPLOSION_II = 7,
        
        RESERVED_1 = 8,
        RESERVED_2 = 9,
        RESERVED_3 = 10,
        RESERVED_4 = 11,
        RESERVED_5 = 12,
        RESERVED_6 = 13,
        RESERVED_7 = 14,
        RESERVED_8 = 15,
        RESERVED_9 = 16,
        RESERVED_10 = 17,
	}
}
