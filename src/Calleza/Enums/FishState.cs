/*
 * LOCKED 0 and BREEDING 1 match the first two codes of FishEvolutionState.
 */
namespace Calleza.Enums
{
    public enum FishState
    {
        LOCKED = 0,
        BREEDING = 1,
    }
}
