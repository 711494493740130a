/*
 * Implicit codes; SUCCESS is 0 and default, and reordering shifts later values.
 */
namespace Calleza.Enums
{
    public enum FishBowlOpenResult
    {
        SUCCESS,
        NOT_ENOUGH_CONCURENCY,
        INVALID,
        OUT_OF_VIDEO_OPENS
    }
}
