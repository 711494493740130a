/*
 * Explicit codes 0 to 2; COMMON_PERL is the default.
 */
namespace Calleza.Enums
{
	public enum ItemType : int
	{
	    COMMON_PERL = 0,
        UNCOMMON_PERL = 1,
        RARE_PERL = 2,
	}
}
