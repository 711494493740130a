/*
 * Controls a Spine fish's Animator. On first use it builds an override controller from the
 * Animations clips and hooks the reset-skeleton behaviour. The Play methods set triggers and
 * parameters, and most of them do nothing while layer 0 is in a state tagged Skill. Skin changes
 * wait for the SkeletonAnimator to become valid, then swap the skeleton data asset from
 * FishSpineResources, releasing the asset held before. Hat visibility combines a stored config
 * flag with the renderer's active state.
 */
using System.Collections;
using BranoVex.Util;
using EatMe.Util;
using Spine.Unity;
using UnityEngine;
namespace EatMe.Character
{
    public class CharacterAnimationController : MonoBehaviour
    {
        const string SKILL_TAG = "Skill";
        const string HIT_TRIGGER = "Hit";
        public const string EAT_FISH_TRIGGER = "EatFish";
        const string EAT_SMALL_FISH_TRIGGER = "EatSmallFish";
        const string EVOLVE_TRIGGER = "Evolve";
        const string MERGE_TRIGGER = "Merge";
        const string SPLIT_TRIGGER = "Split";
        const string ABILITY_INTRO_TRIGGER = "Intro_Ability";
        const string ABILITY_TRIGGER = "Ability";
        const string ABILITY_OUTRO_TRIGGER = "Outro_Ability";
        const string SWIM_SPEED_PARAM = "SwimSpeed";
        const string ELECTROCUTED_PARAM = "IsElectrocuted";
        const string SWIM_STATE_NAME = "Swim";

        /// <summary>
        /// -1 means no skeleton data asset is held; only values of 0 or more are released.
        /// </summary>
        protected sbyte SkinId = -1;
        protected const string activeSkin = "0";

        public RuntimeAnimatorController SpineAnimationController;
        public SpriteRenderer hatRenderer;
        public FishType fishType;
        public sbyte EvoId;

        protected Animator animator;
        bool hatVisible;

        public AnimationClip[] Animations;

        bool initialized;

        protected SkeletonAnimator skeletonAnimator;
        private ResetSkeletonBehaviour resetSkeletonBehaviour;
        protected Renderer meshRenderer;

        protected virtual void Awake()
        {
            skeletonAnimator = GetComponent<SkeletonAnimator>();
            meshRenderer = GetComponent<Renderer>();
        }

        private void Start()
        {
            OneTimeInit();
        }

        /// <summary>
        /// Runs from Start or Initialize, whichever comes first, and the initialized flag makes
        /// sure the setup happens once. Each clip in Animations replaces the base controller's clip
        /// with the same name.
        /// </summary>
        void OneTimeInit()
        {
            if (!initialized)
            {
                animator = GetComponent<Animator>();
                animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;

                AnimatorOverrideController animOverrideController = new AnimatorOverrideController { runtimeAnimatorController = SpineAnimationController };

                foreach (var anim in Animations)
                {
                    animOverrideController[anim.name] = anim;
                }

                animator.runtimeAnimatorController = animOverrideController;

                resetSkeletonBehaviour = animator.GetBehaviour<ResetSkeletonBehaviour>();
                // The handler stays subscribed for the lifetime of this component, since it is
                // added once and never removed here.
                resetSkeletonBehaviour.OnStateEnterEvent += OnResetSkeletonStateEnter;

                initialized = true;
            }
        }

        /// <summary>
        /// Re-applies skin "0" and the setup pose on entering the state. SetSkinId is passed the
        /// current SkinId, so ChangeDataAssets swaps nothing unless the id differs.
        /// </summary>
        public virtual void OnResetSkeletonStateEnter()
        {
            if (skeletonAnimator.valid)
            {
                skeletonAnimator.skeleton.SetSkin(activeSkin);
                skeletonAnimator.skeleton.SetToSetupPose();
                skeletonAnimator.skeleton.UpdateWorldTransform();
                SetSkinId(SkinId);
            }           
        }

        /// <summary>
        /// Clears every bool and trigger parameter, so a reused character starts with none of its
        /// old flags; float parameters are not reset here. StopAllCoroutines also drops pending
        /// evolve callbacks and skin waits.
        /// </summary>
        internal void Initialize(bool visibile, sbyte skinId)
        {
            OneTimeInit();
            StopAllCoroutines();

            foreach (AnimatorControllerParameter param in animator.parameters)
            {
                switch (param.type)
                {
                    case AnimatorControllerParameterType.Bool:
                        animator.SetBool(param.name, false);
                        break;
                    case AnimatorControllerParameterType.Trigger:
                        animator.ResetTrigger(param.name);
                        break;
                }
            }

            SetActive(visibile);
            SetSkinId(skinId);

            if (visibile)
            {
                PlayIdleAnimation();
            }
        }

        public void PlayEatAnimation()
        {
            if (!IsInActiveSkillState())
            {
                animator.SetTrigger(EAT_FISH_TRIGGER);
            }
        }

        /// <summary>
        /// Fires only while layer 0 is in the Swim state and not in a Skill-tagged state, so a
        /// small eat cannot interrupt other eat or hit states.
        /// </summary>
        public void PlaySmallEatAnimation()
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(SWIM_STATE_NAME) && !IsInActiveSkillState())
            {
                animator.SetTrigger(EAT_SMALL_FISH_TRIGGER);
            }
        }

        private bool IsInActiveSkillState()
        {
            return animator.GetCurrentAnimatorStateInfo(0).IsTag(SKILL_TAG);
        }

        public void PlaySwimmingAnimation()
        {
            if (!IsInActiveSkillState())
            {
                animator.SetFloat(SWIM_SPEED_PARAM, 1.0f);
            }
        }

        public void PlayMergeAnimation()
        {
            if (!IsInActiveSkillState())
            {
                animator.SetTrigger(MERGE_TRIGGER);
            }
        }

        public void PlaySplitAnimation()
        {
            if (!IsInActiveSkillState())
            {
            }
        }

        /// <summary>
        /// The skill trigger methods are not guarded by IsInActiveSkillState, so they can fire
        /// during a skill.
        /// </summary>
        public void ActivateSkill()
        {
            animator.SetTrigger(ABILITY_INTRO_TRIGGER);
        }

        public void DeactivateActiveSkillAnimation()
        {
            animator.SetTrigger(ABILITY_OUTRO_TRIGGER);
        }

        public void PlaySkillAnimation()
        {
            animator.SetTrigger(ABILITY_TRIGGER);
        }

        /// <summary>
        /// Hides the object at once; no death clip plays.
        /// </summary>
        public void PlayDeathAnimation()
        {
            gameObject.SetActive(false);
        }

        public void PlayElectricEffect(bool active)
        {
            animator.SetBool(ELECTROCUTED_PARAM, active);
        }

        public void PlayDamageFlashEffect()
        {
            if (!IsInActiveSkillState())
            {
                animator.SetTrigger(HIT_TRIGGER);
            }
        }

        public void PlayIdleAnimation()
        {
            animator.Play(SWIM_STATE_NAME);
            animator.SetFloat(SWIM_SPEED_PARAM, 0.0f);
        }

        /// <summary>
        /// The length is read from the state the animator is in when the trigger is set, and the
        /// callback fires after 66% of it: a 1.5 s state gives 0.99 s. The callback is lost if
        /// Initialize or deactivation stops coroutines first.
        /// </summary>
        public void PlayEvolveAnimation(System.Action action)
        {
            animator.SetTrigger(EVOLVE_TRIGGER);
            StartCoroutine(CallOnEvolveFinished(animator.GetCurrentAnimatorStateInfo(0).length, action));
        }

        IEnumerator CallOnEvolveFinished(float secondsUntilComplete, System.Action action)
        {
            yield return new WaitForSeconds(secondsUntilComplete * 0.66f);
            action();
        }

        /// <summary>
        /// Nothing happens while the component is inactive or disabled, because a coroutine cannot
        /// start then. Active state is checked again after the wait, since the object may have been
        /// switched off in the meantime.
        /// </summary>
        public virtual void SetSkinId(sbyte skinId)
        {
            if (isActiveAndEnabled)
            {
                StartCoroutine(GetSkeletonAnimator(sa =>
                {
                    if (isActiveAndEnabled)
                    {
                        ChangeDataAssets(fishType, EvoId, skinId);
                    }
                }));

            }
        }

        /// <summary>
        /// Only a different id causes a swap. The old asset is released before the new one is
        /// fetched, and both use the fishType and EvoId fields.
        /// </summary>
        protected void ChangeDataAssets(FishType fish, sbyte evoId, sbyte skinId)
        {
            if (SkinId != skinId)
            {
                if (SkinId >= 0)
                {
                    Singleton<FishSpineResources>.Instance.ReleaseSkeletonDataAsset(fishType, EvoId, SkinId);
                }
                skeletonAnimator.skeletonDataAsset = Singleton<FishSpineResources>.Instance.GetSkeletonDataAsset(fishType, EvoId, skinId);
                skeletonAnimator.Initialize(true); 
                // Rebinding points the Animator at the newly initialized skeleton and keeps the
                // override controller.
                animator.Rebind();
                SkinId = skinId;
            }
        }

        /// <summary>
        /// If the skeleton is already valid the callback runs at once; otherwise it yields one
        /// frame at a time until the skeleton is valid.
        /// </summary>
        protected IEnumerator GetSkeletonAnimator(System.Action<SkeletonAnimator> callback)
        {
            if (skeletonAnimator.valid)
            {
                callback(skeletonAnimator);
            }
            else
            {
                while (!skeletonAnimator.valid)
                {
                    yield return 0;
                }

                callback(skeletonAnimator);
            }
        }

        /// <summary>
        /// The hat shows only when both the config flag and active are true.
        /// </summary>
        public void SetActive(bool active)
        {
            meshRenderer.enabled = active;
            SetHatVisible(hatVisible && active);
        }

        public void SetColor(Color color)
        {
            skeletonAnimator.Skeleton.SetColor(color);

            if (hatRenderer != null)
            {
                hatRenderer.color = color;
            }
        }

        /// <summary>
        /// Only stores the flag; it takes effect at the next SetActive call.
        /// </summary>
        public void SetHatVisibleConfig(bool flag)
        {
            hatVisible = flag;
        }

        public void SetHatVisible(bool flag)
        {
            if (hatRenderer != null)
            {
                hatRenderer.enabled = flag;
            }
         
        }

        public void SetHat(int id)
        {
            if (hatRenderer != null)
            {
                hatRenderer.sprite = Singleton<ResourcesService>.Instance.GetHatSprite(id);
            }
        }

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent);
        }

        /// <summary>
        /// Releases the held skeleton data asset, if there is one. SkinId keeps its value
        /// afterwards.
        /// </summary>
        public virtual void DestroyCharacter()
        {
            if (SkinId >= 0)
            {
                Singleton<FishSpineResources>.Instance.ReleaseSkeletonDataAsset(fishType, EvoId, SkinId);
            }
        }
    }
}
