/*
 * Switches the fish's invisible state and eases it in over a short fade, with the same fade for
 * the player's own fish and for others; on the own-fish path the base class also turns the skill
 * button's glow on and off. A new fade stops any running one first, so only one drives the fish.
 */
using System.Collections;
using UnityEngine;

namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// The fish fades out while it lasts: to a ghost for the player's own fish, out of sight for
    /// the others. It fades back in when the skill ends.
    /// </summary>
    public class SkillInvisible : BaseSkill
    {
        private const float FADE_TIME = 0.5f;

        private Coroutine fade;

        public override SkillType SkillType
        {
            get { return SkillType.INVISIBLE; }
        }

        protected override void PlaySkillEffectActivatedByMyFish()
        {
            base.PlaySkillEffectActivatedByMyFish();
            FadeFish(true);
        }

        protected override void PlaySkillEffectActivatedByOtherFish()
        {
            FadeFish(true);
        }

        protected override void RemoveSkillEffectActivatedByMyfish()
        {
            base.RemoveSkillEffectActivatedByMyfish();
            FadeFish(false);
        }

        protected override void RemoveSkillEffectActivatedByOtherFish()
        {
            FadeFish(false);
        }

        private void FadeFish(bool invisible)
        {
            if (fade != null)
            {
                StopCoroutine(fade);
                fade = null;
            }

            Fish.StatusInvisibleEffect(invisible);
            // StartCoroutine needs an active, enabled component, so otherwise the effect jumps
            // straight to its end value of 1.
            if (isActiveAndEnabled)
            {
                fade = StartCoroutine(Fade());
            }
            else
            {
                Fish.InvisibleEffectUpdate(1f);
            }
        }

        private IEnumerator Fade()
        {
            float time = 0f;
            while (time < FADE_TIME)
            {
                // Progress is elapsed time over FADE_TIME: 0.25 s in gives 0.5; the last call sets
                // exactly 1, since frame steps rarely land on 0.5 s.
                Fish.InvisibleEffectUpdate(time / FADE_TIME);
                yield return null;
                time += Time.deltaTime;
            }
            Fish.InvisibleEffectUpdate(1f);
            fade = null;
        }
    }
}
