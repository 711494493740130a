// Stand-in for Spine.Unity's SkeletonGraphic (headless engine stand-in): a UI Graphic holding a
// Skeleton (initialSkinName applied) and an AnimationState (startingAnimation played on track 0)
// built from skeletonDataAsset; the frame loop advances the state each Update while enabled.
// Nothing is drawn; a missing data asset still gives an empty skeleton.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;

        [NonSerialized] private Skeleton skeleton;
        [NonSerialized] private AnimationState state;

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        public bool IsValid { get { return skeleton != null; } }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        /// <summary>Builds the skeleton and state unless already valid and overwrite is false.</summary>
        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite)
                return;
            skeleton = new Skeleton();
            state = new AnimationState();
            if (!string.IsNullOrEmpty(initialSkinName))
                skeleton.SetSkin(initialSkinName);
            if (!string.IsNullOrEmpty(startingAnimation))
                state.SetAnimation(0, startingAnimation, startingLoop);
        }

        /// <summary>Nothing is drawn; the graphic's color tints the skeleton, as the mesh would.</summary>
        public void UpdateMesh()
        {
            if (IsValid)
                skeleton.SetColor(color);
        }

        private void Update()
        {
            if (IsValid)
                state.Update(Time.deltaTime * timeScale);
        }
    }
}
