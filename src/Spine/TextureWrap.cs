/*
 * Implicit codes; MirroredRepeat is 0, so it is the default wrap.
 */
namespace Spine
{
    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }
}
