/*
 * Abstract base that gives skin, attachment, animation and data-asset calls one shape across
 * different Spine components. Subclasses supply the skeleton, animation state and renderer. Skin
 * and attachment calls do nothing when there is no skeleton, and animation calls return null when
 * there is no animation state.
 */
using UnityEngine;

namespace Spine.Unity
{
	abstract public class SpineObject : MonoBehaviour, ISpineObject 
	{
		abstract public SkeletonRenderer skeletonRenderer {get;}
		abstract public Skeleton skeleton {get;}
		abstract public AnimationState animationState {get;}

		virtual public void SetSkin(string skinName, bool reload)
		{
			if (null != this.skeleton) 
			{
				// Without reload, the skin changes on the live skeleton. With reload, it becomes
				// the initial skin and the component is rebuilt.
				if (false == reload) {
					this.skeleton.SetSkin (skinName);
				} else {
					SetInitializeSkin (skinName);
				}
			}
		}

		virtual public void SetAttachment (string slotName, string attachmentName)
		{
			if (null != this.skeleton) 
			{
				this.skeleton.SetAttachment (slotName, attachmentName);
			}
		}

		virtual public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop)
		{
			if( animationState != null )
				return animationState.SetAnimation (trackIndex, animationName, loop);

			return null;
		}

		virtual public void SetSkeletonDataAsset (SkeletonDataAsset dataAsset)
		{
			// This needs a non-null skeletonRenderer, so subclasses that return null must override
			// it.
			this.skeletonRenderer.skeletonDataAsset = dataAsset;
			this.skeletonRenderer.Initialize (true);
		}

		virtual protected void SetInitializeSkin(string skinName)
		{
			this.skeletonRenderer.initialSkinName = skinName;
			// Initialize(true) forces a rebuild, so the new initial skin takes effect.
			this.skeletonRenderer.Initialize (true);
		}
	}
}
