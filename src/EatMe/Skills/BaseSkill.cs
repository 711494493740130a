using System.Collections;
using BranoVex.Util;
using EatMe.UI.Game;
using UnityEngine;
using CharacterController = EatMe.Character.CharacterController;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Skills
{
    /// <summary>
    /// A skill's effect on the fish whose GameObject carries it. The fish keeps one component per
    /// skill type and activates it again on every cast. FishController is the fish that cast the
    /// skill, or this fish when the caster is not known. A skill cast by one of the player's own
    /// fish also drives the skill button: its cooldown, and its active glow while the effect lasts.
    /// </summary>
    public abstract class BaseSkill : MonoBehaviour
    {
        private Coroutine effectTimer;

        protected BaseSkill()
        {
        }

        public abstract SkillType SkillType { get; }

        public bool IsSkillActive { get; private set; }

        public bool IsMyPlayerActivatedSkill { get; private set; }

        protected CharacterController FishController { get; private set; }

        protected float CooldownTimer { get; private set; }

        /// <summary>
        /// Zero or less for a skill with no set duration, which lasts until it is deactivated.
        /// </summary>
        protected float EffectTimeInSec { get; private set; }

        /// <summary>
        /// The fish this skill component sits on.
        /// </summary>
        protected CharacterController Fish
        {
            get { return GetComponent<CharacterController>(); }
        }

        public void SetSkillData(CharacterController fishController, bool isMyPlayerCaster, float cooldownTimer, float effectTimeInSec)
        {
            FishController = fishController != null ? fishController : Fish;
            IsMyPlayerActivatedSkill = isMyPlayerCaster;
            CooldownTimer = cooldownTimer;
            EffectTimeInSec = effectTimeInSec;
        }

        /// <summary>
        /// Plays the effect; a skill with a duration deactivates itself when it runs out. Activating
        /// an active skill starts its duration again.
        /// </summary>
        public void ActivateSkill()
        {
            IsSkillActive = true;
            StopEffectTimer();

            PlaySkillEffectOnActivation();

            if (EffectTimeInSec > 0)
            {
                effectTimer = StartCoroutine(DeactivateAfter(EffectTimeInSec));
            }
        }

        public void ActivateSkill<T>() where T : BaseSkill
        {
            Debug.LogFormat("Activating {0} on {1}", typeof(T).Name, gameObject.name);
            ActivateSkill();
        }

        public void DeactivateSkill()
        {
            if (!IsSkillActive)
            {
                return;
            }

            IsSkillActive = false;
            StopEffectTimer();

            if (IsActivatedByMyFish)
            {
                RemoveSkillEffectActivatedByMyfish();
            }
            else
            {
                RemoveSkillEffectActivatedByOtherFish();
            }
        }

        public void DeactivateSkill<T>() where T : BaseSkill
        {
            Debug.LogFormat("Deactivating {0} on {1}", typeof(T).Name, gameObject.name);
            DeactivateSkill();
        }

        private bool IsActivatedByMyFish
        {
            get { return FishController != null && FishController.IsMyPlayer && IsMyPlayerActivatedSkill; }
        }

        protected virtual void PlaySkillEffectOnActivation()
        {
            if (IsActivatedByMyFish)
            {
                PlaySkillEffectActivatedByMyFish();
                StartSkillButtonCooldown();
            }
            else
            {
                PlaySkillEffectActivatedByOtherFish();
            }
        }

        /// <summary>
        /// The skill button glows while a skill with a duration lasts.
        /// </summary>
        protected virtual void PlaySkillEffectActivatedByMyFish()
        {
            if (EffectTimeInSec > 0)
            {
                Singleton<GameController>.Instance.SetActiveSkillStatus(true);
            }
        }

        protected virtual void PlaySkillEffectActivatedByOtherFish()
        {
        }

        protected virtual void RemoveSkillEffectActivatedByMyfish()
        {
            Singleton<GameController>.Instance.SetActiveSkillStatus(false);
        }

        protected virtual void RemoveSkillEffectActivatedByOtherFish()
        {
        }

        /// <summary>
        /// The button shows the effect time first, then drains over the cooldown.
        /// </summary>
        protected void StartSkillButtonCooldown()
        {
            Singleton<GameController>.Instance.StatusSkillButton(false, CooldownTimer, Mathf.Max(EffectTimeInSec, 0));
        }

        private IEnumerator DeactivateAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            effectTimer = null;
            DeactivateSkill();
        }

        private void StopEffectTimer()
        {
            if (effectTimer != null)
            {
                StopCoroutine(effectTimer);
                effectTimer = null;
            }
        }
    }
}
