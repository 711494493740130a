/*
 * Puts a SkeletonGraphic for UI behind the SpineObject interface. Its skeleton and animation state
 * come from the graphic, and skeletonRenderer is null.
 */
using UnityEngine;

namespace Spine.Unity
{
	public class SpineUGUI : SpineObject
	{
		[SerializeField]
		public SkeletonGraphic skeletonGraphic = null;

		override public Skeleton skeleton
		{
			get
			{
				return skeletonGraphic.Skeleton;
			}
		}

		override public AnimationState animationState
		{
			get
			{
				return skeletonGraphic.AnimationState;
			}
		}

		override public SkeletonRenderer skeletonRenderer
		{
			get
			{
				// Null, so the base methods that use skeletonRenderer are overridden below to work
				// through the graphic.
				return null;
			}
		}

		override public void SetSkeletonDataAsset (SkeletonDataAsset dataAsset)
		{
			this.skeletonGraphic.skeletonDataAsset = dataAsset;
			// Same steps as the base version, applied to the SkeletonGraphic.
			this.skeletonGraphic.Initialize (true);
		}

		override protected void SetInitializeSkin(string skinName)
		{
			this.skeletonGraphic.initialSkinName = skinName;
			this.skeletonGraphic.Initialize (true);
		}
	}
}
