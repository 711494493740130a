/*
 * Identifies a server region by explicit integer code. UNDEFINED is 0, so a default-initialized
 * field reads as undefined, and the RESERVED entries hold codes 10 through 24 so those values
 * parse to named members.
 */
namespace Calleza.Enums
{
    public enum EMAwsRegion
    {
        UNDEFINED = 0,
        AP_SOUTHEAST_1 = 1,
        AP_SOUTHEAST_2 = 2,
        AP_SOUTH_1 = 3,
        AP_NORTHEAST_2 = 4,
        EU_WEST_1 = 5,
        EU_CENTRAL_1 = 6,
        US_WEST_2 = 7,
        US_EAST_1 = 8,
        SA_EAST_1 = 9,

        RESERVED_1 = 10,
        RESERVED_2 = 11,
        RESERVED_3 = 12,
        RESERVED_4 = 13,
        RESERVED_5 = 14,
        RESERVED_6 = 15,
        RESERVED_7 = 16,
        RESERVED_8 = 17,
        RESERVED_9 = 18,
        RESERVED_10 = 19,
        RESERVED_11 = 20,
        RESERVED_12 = 21,
        RESERVED_13 = 22,
        RESERVED_14 = 23,
        RESERVED_15 = 24,
    }
}
