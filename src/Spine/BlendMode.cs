/*
 * Implicit codes; normal is 0 and the default, then additive, multiply and screen.
 */
namespace Spine
{
    public enum BlendMode
    {
        normal,
        additive,
        multiply,
        screen
    }
}
