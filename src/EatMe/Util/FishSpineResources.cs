/*
 * Loads and releases fish skeleton data assets through the shared ResourcesController. The same
 * key is built from fish type, evolution and skin, so a load and its release name the same asset.
 */
using Spine.Unity;
using EatMe.Character;
using EatMe.Util;
using UnityEngine;

namespace EatMe.Util
{
    public class FishSpineResources : ResourcesController<FishSpineResources, SkeletonDataAsset>
    {
        /// <summary>
        /// Example: evo 2 and skin 0 give the fish type's name followed by _2_0_SkeletonData,
        /// loaded with the Fish/{0} path format.
        /// </summary>
        private const string SKELETON_KEY_FORMAT = "{0}_{1}_{2}_SkeletonData";

        

        private const string RESOURCE_PATH_FORMAT = "Fish/{0}";

        public SkeletonDataAsset GetSkeletonDataAsset(FishType fishType, sbyte evo, sbyte skin)
        {
            var key = string.Format(SKELETON_KEY_FORMAT, fishType, evo, skin);
            return LoadResource(RESOURCE_PATH_FORMAT, key);
        }

        public void ReleaseSkeletonDataAsset(FishType fishType, sbyte evo, sbyte skin)
        {
            var key = string.Format(SKELETON_KEY_FORMAT, fishType, evo, skin);
            ReleaseResource(key);
        }
    }
}
