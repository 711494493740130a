/*
 * Explicit codes: EAT is 0 and the default, BITE is 1, and RESERVED entries fill 2 through 11.
 */
namespace Calleza.Enums
{
    public enum EaterEatType : int
	{
	    EAT = 0,
        BITE = 1,
        
        RESERVED_1 = 2,
        RESERVED_2 = 3,
        RESERVED_3 = 4,
        RESERVED_4 = 5,
        RESERVED_5 = 6,
        RESERVED_6 = 7,
        RESERVED_7 = 8,
        RESERVED_8 = 9,
        RESERVED_9 = 10,
        RESERVED_10 = 11,
	}
}
