using UnityEngine;

namespace Spine.Unity
{
    public interface ISpineObject
    {
        #region Properties

        /// <summary>
        /// Named in lower case, unlike the other Spine interfaces.
        /// </summary>
        Skeleton skeleton { get; }

        AnimationState animationState { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the skin to the given skin, reload it if requested.
        /// </summary>
        /// <param name="skinName"></param>
        /// <param name="reload"></param>
        void SetSkin (string skinName, bool reload);

        /// <summary>
        /// Sets the animation state for a specific track.
        /// </summary>
        /// <param name="trackIndex"></param>
        /// <param name="animationName"></param>
        /// <param name="loop"></param>
        /// <returns></returns>
        TrackEntry SetAnimation (int trackIndex, string animationName, bool loop);

        /// <summary>
        /// Convenience function to directly set the slot attachment.
        /// </summary>
        /// <param name="slotName"></param>
        /// <param name="attachmentName"></param>
        void SetAttachment (string slotName, string attachmentName);

        /// <summary>
        /// Replaces the data asset, so the skeleton is rebuilt from the new one.
        /// </summary>
        void SetSkeletonDataAsset (SkeletonDataAsset asset);

        #endregion
    }
}
