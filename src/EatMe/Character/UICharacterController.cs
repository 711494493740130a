/*
 * Shows one fish in the UI with Spine SkeletonGraphics, one graphic for each evolution index.
 * ChangeDataAsset swaps the skeleton asset in and out through FishSpineResources and keys it by
 * fishType, evolution and skin. The play methods then drive track 0 of whichever graphic is
 * active. SetEvolution and SetSkinId both go through ChangeDataAsset, so it has to run before any
 * animation call.
 */
using BranoVex.InAppPurchase;
using EatMe.Tutorial;
using EatMe.Util;
using Calleza.Enums;
using BranoVex.Util;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace EatMe.Character
{
    public class UICharacterController : MonoBehaviour
    {
        private const string EAT_ANIMATION = "Omnom_Small";
        private const string IDLE_ANIMATION = "Idle";
        private const string EVOLVE_ANIMATION = "Evolve";
        private const string MERGE_ANIMATION = "Merge";

        public FishType fishType;

        public SkeletonGraphic[] SkeletonGraphics;

        /// <summary>
        /// activeEvolution indexes SkeletonGraphics, and together with activeSkinId it forms the
        /// key used to get and release assets.
        /// </summary>
        protected sbyte activeEvolution;
        protected sbyte activeSkinId;

        protected SkeletonGraphic activeGraphic { get { return SkeletonGraphics[activeEvolution]; } }

        private void Awake()
        {
            foreach (var skeletonGraphic in SkeletonGraphics)
            {
                // Every graphic starts disabled, and ChangeDataAsset enables only the active one
                // once its asset is loaded.
                skeletonGraphic.enabled = false;
            }
        }

        public void SetEvolution(sbyte evolution, int skinId = -1, bool isEvolve = false)
        {
            // The default skinId of -1 becomes (sbyte)-1, which ChangeDataAsset reads as "keep the
            // current skin".
            ChangeDataAsset(evolution, (sbyte)skinId);
            if (isEvolve)
            {
                PlayMergeAnimation();
            }
            else
            {
                PlayIdleAnimation();
            }
        }

        public void PlayMergeAnimation()
        {
            activeGraphic.AnimationState.SetAnimation(0, MERGE_ANIMATION, false);
            // A delay of 0 queues the looping idle animation to start as soon as the one-shot
            // merge animation ends.
            activeGraphic.AnimationState.AddAnimation(0, IDLE_ANIMATION, true, 0);
        }

        public void PlayEvoAnimation()
        {
            activeGraphic.AnimationState.SetAnimation(0, EVOLVE_ANIMATION, false);
        }

        public void PlayIdleAnimation()
        {
            activeGraphic.AnimationState.SetAnimation(0, IDLE_ANIMATION, true);
        }

        public void PlayEatAnimation()
        {
            activeGraphic.AnimationState.SetAnimation(0, EAT_ANIMATION, false);
            activeGraphic.AnimationState.AddAnimation(0, IDLE_ANIMATION, true, 0);
        }

        public virtual void SetSkinId(int skindId)
        {
            ChangeDataAsset(activeEvolution, (sbyte)skindId);
        }

        public void SetColor(Color color)
        {
            activeGraphic.color = color;
            activeGraphic.UpdateMesh();
        }

        public void UnloadAsset()
        {
            if (activeGraphic.skeletonDataAsset != null)
            {
                // This releases the asset under the current evolution and skin, which matches the
                // key that GetSkeletonDataAsset used when it was loaded.
                FishSpineResources.Instance.ReleaseSkeletonDataAsset(fishType, activeEvolution, activeSkinId);
                activeGraphic.skeletonDataAsset = null;
                activeGraphic.enabled = false;
            }
        }

        private void ChangeDataAsset(sbyte evolution, sbyte skinId)
        {
            // A reload happens when the evolution or skin values differ or no asset is loaded.
            // Note that a skinId of -1 always differs from a non-negative current skin.
            if (activeEvolution != evolution || activeSkinId != skinId || activeGraphic.skeletonDataAsset == null)
            {
                // This must run before the fields change, so the old asset is released under its
                // own key.
                UnloadAsset();

                activeEvolution = evolution;
                // For example, with activeSkinId 3 and skinId -1, the skin stays 3 while the
                // evolution changes.
                activeSkinId = skinId >= 0 ? skinId : activeSkinId;

                activeGraphic.skeletonDataAsset = FishSpineResources.Instance.GetSkeletonDataAsset(fishType, activeEvolution, activeSkinId);
                activeGraphic.Initialize(true);
                activeGraphic.UpdateMesh();
                activeGraphic.enabled = true;
            }
        }
    }
}
