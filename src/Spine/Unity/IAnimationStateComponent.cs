/*
 * Exposes a read-only AnimationState to code holding only this interface.
 */
namespace Spine.Unity
{
    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }
}
