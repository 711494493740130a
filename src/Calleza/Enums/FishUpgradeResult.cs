/*
 * Explicit codes; SUCCESS is 0, NOT_ENOUGH_CARDS is 2 and NOT_ENOUGH_COINS is 3.
 */
namespace Calleza.Enums
{
	public enum FishUpgradeResult
	{
		SUCCESS = 0,
        INVALID = 1,
        NOT_ENOUGH_CARDS = 2,
        NOT_ENOUGH_COINS = 3,

	}
}
