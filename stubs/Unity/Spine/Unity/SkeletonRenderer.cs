// Stand-in for Spine.Unity's SkeletonRenderer (headless engine stand-in): builds and holds the
// Skeleton (with initialSkinName applied) from skeletonDataAsset; nothing is drawn. A missing
// data asset still gives an empty skeleton, as missing art is never an error here.
using System;
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;

        [NonSerialized] public bool valid;
        [NonSerialized] public Skeleton skeleton;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public virtual void Awake() { Initialize(false); }

        /// <summary>Builds the skeleton unless it is already valid and overwrite is false.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
                return;
            skeleton = new Skeleton();
            if (!string.IsNullOrEmpty(initialSkinName))
                skeleton.SetSkin(initialSkinName);
            valid = true;
        }
    }
}
