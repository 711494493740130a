/*
 * Puts a SkeletonAnimation behind the shared SpineObject interface, taking the skeleton, animation
 * state and renderer from that one component.
 */
using UnityEngine;

namespace Spine.Unity
{
	public class SpineAnimationObject : SpineObject
	{
		[SerializeField]
		public SkeletonAnimation skeletonAnimation = null;

		override public Skeleton skeleton
		{
			get
			{
				return skeletonAnimation.Skeleton;
			}
		}

		override public AnimationState animationState
		{
			get
			{
				return skeletonAnimation.state;
			}
		}

		override public SkeletonRenderer skeletonRenderer
		{
			get
			{
				// A SkeletonAnimation is a SkeletonRenderer, so the inherited data-asset and
				// initial-skin methods work on it.
				return skeletonAnimation;
			}
		}
	}
}
