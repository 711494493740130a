/*
 * Explicit codes; LOCKED is 0 and the default, followed by BREEDING and UNLOCKED.
 */
namespace Calleza.Enums
{
	public enum FishEvolutionState
	{
        LOCKED = 0,
        BREEDING = 1,
        UNLOCKED = 2,
	}
}
