/*
 * Explicit codes; SUCCESS is 0 and the default, and ALREADY_BOUGH is 4.
 */
namespace Calleza.Enums
{
	public enum PurchaseResult : int
	{
	    SUCCESS = 0,
        INVALID = 1,
        ERROR = 2,
        NOT_ENOUGH_CURRENCY = 3,
        ALREADY_BOUGH = 4,
	}
}
