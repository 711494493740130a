/*
 * Implicit codes: SUCCESS 0, INVALID 1, OUT_OF_VIDEO_OPENS 2; SUCCESS is the default.
 */
namespace Calleza.Enums
{
    public enum FishBowlSpeedUpResult
    {
        SUCCESS,
        INVALID,
        OUT_OF_VIDEO_OPENS
    }
}
