/*
 * Puts a SkeletonAnimator behind the SpineObject interface, with animation driven by a Unity
 * Animator instead of a Spine animation state.
 */
using UnityEngine;

namespace Spine.Unity
{
	public class SpineAnimator : SpineObject
	{
		[SerializeField]
		public SkeletonAnimator skeletonAnimator = null;

		[SerializeField]
		public Animator animator = null;

		override public Skeleton skeleton
		{
			get
			{
				return skeletonAnimator.Skeleton;
			}
		}

		override public AnimationState animationState
		{
			get
			{
				// Null because no Spine animation state is used, which is why SetAnimation is
				// overridden below.
				return null;
			}
		}

		override public SkeletonRenderer skeletonRenderer
		{
			get
			{
				return skeletonAnimator;
			}
		}

		override public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop)
		{
			// The animation name is played as an Animator state on the layer given by trackIndex.
			// The loop flag is ignored, and no track entry is returned.
			animator.Play (animationName, trackIndex);

			return null;
		}

	}
}
