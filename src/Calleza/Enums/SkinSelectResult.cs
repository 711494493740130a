/*
 * Explicit codes: SUCCESS is 0 and the default, and INVALID is 1.
 */
namespace Calleza.Enums
{
	public enum SkinSelectResult
	{
	    SUCCESS = 0,
        INVALID = 1,
	}
}
