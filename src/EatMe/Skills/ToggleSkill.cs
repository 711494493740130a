/*
 * Base class for skills that switch on and off instead of firing once. The on/off state arrives
 * with the skill data and decides, on activation, whether the local player's effects start or
 * stop. The GameController's toggle-skill status is set to follow that state.
 */
using UnityEngine;
using EatMe.UI.Game;
using BranoVex.Util;

namespace EatMe.Skills
{
    public abstract class ToggleSkill : BaseSkill
    {
        protected ToggleSkill() : base()
        {            
        }

        public bool isSkillToggleOn { get; private set; }

        public void SetSkillData(bool isSkillOn, EatMe.Character.CharacterController fishController, bool isMyPlayerCaster
                                            , float cooldownTimer)
        {
            // Must be set before activation, because PlaySkillEffectOnActivation branches on it; 0
            // is passed for the base class's last argument.
            isSkillToggleOn = isSkillOn;
            base.SetSkillData(fishController, isMyPlayerCaster, cooldownTimer, 0);            
        }

        protected override void PlaySkillEffectOnActivation()
        {
            // The start/stop branch runs only for the local player's own fish when it activated
            // the skill. Any other case plays the other-fish effect, whatever the toggle state.
            if (FishController.IsMyPlayer && IsMyPlayerActivatedSkill)
            {
                if (isSkillToggleOn)
                {
                    StartToggleOnEffect();
                    PlaySkillEffectActivatedByMyFish();
                }
                else
                {
                    RemoveSkillEffectActivatedByMyfish();
                    // The button cooldown starts only when the skill is toggled off, not when it
                    // is switched on.
                    StartSkillButtonCooldown();
                }
            }
            else
            {
                PlaySkillEffectActivatedByOtherFish();
            }
        }

        /// <summary>
        /// Overridden so that the GameController toggle status is cleared whenever the base removal
        /// runs, including the toggle-off branch above.
        /// </summary>
        protected override void RemoveSkillEffectActivatedByMyfish()
        {
            base.RemoveSkillEffectActivatedByMyfish();
            StopToggleOnEffect();
        }

        private void StopToggleOnEffect()
        {
            Singleton<GameController>.Instance.SetToggleSkillStatus(false);
        }

        private void StartToggleOnEffect()
        {
            Singleton<GameController>.Instance.SetToggleSkillStatus(true);
        }
    }
}
