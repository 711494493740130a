/*
 * Explicit codes; NONE is 0, so the default is neither HOST nor PEER.
 */
namespace Calleza.Enums
{
    public enum PWF_STATE
    {
        NONE = 0,
        HOST = 1,
        PEER = 2,
    }
}
