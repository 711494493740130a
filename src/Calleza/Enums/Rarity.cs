/*
 * Explicit codes COMMON 0 to LEGENDARY 4; RESERVER_1 through RESERVED_5 hold 5 through 9.
 */
namespace Calleza.Enums
{
	public enum Rarity : int
	{
	    COMMON = 0,
        UNCOMMON = 1,
        RARE = 2,
        EPIC = 3,
        LEGENDARY = 4,
        
        RESERVER_1 = 5,
        RESERVED_2 = 6,
        RESERVED_3 = 7,
        RESERVED_4 = 8,
        RESERVED_5 = 9,
	}
}
