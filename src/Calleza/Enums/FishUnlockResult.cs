/*
 * Explicit codes; SUCCESS is 0 and the default, and NOT_ENOUGH_CONCURENCY is 3.
 */
namespace Calleza.Enums
{
	public enum FishUnlockResult
	{
		SUCCESS = 0,
        INVALID = 1,
        NOT_ENOUGH_ITEMS = 2,
        NOT_ENOUGH_CONCURENCY = 3,
	}
}
