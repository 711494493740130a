/*
 * Two implicit codes: Start is 0 and the default, and Continue is 1.
 */
namespace BranoVex.Network
{
    public enum ReadState
    {
        Start,
        Continue
    }
}
