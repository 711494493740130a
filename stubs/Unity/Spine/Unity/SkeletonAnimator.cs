// Stand-in for Spine.Unity's SkeletonAnimator (headless engine stand-in): a SkeletonRenderer
// posed by a Mecanim Animator on the same object; it has no AnimationState of its own.
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(Animator))]
    public class SkeletonAnimator : SkeletonRenderer
    {
    }
}
