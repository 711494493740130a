/*
 * Implicit codes; EMPTY is 0, so an unset slot reads as EMPTY.
 */
namespace Calleza.Enums
{
    public enum FishBowlSlotState
    {
        EMPTY,
        LOCKED,
        UNLOCKING
    }
}
