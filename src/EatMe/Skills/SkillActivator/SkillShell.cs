/*
 * Turns the fish's shell effect on when the skill activates and off when it ends, for the player's
 * own fish and for others alike; the own-fish overrides call the base class first, which lights
 * the skill button's glow for a timed skill and clears it at removal.
 */
namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// The fish hides in its shell while it lasts; nothing can eat it.
    /// </summary>
    public class SkillShell : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.SHELL; }
        }

        protected override void PlaySkillEffectActivatedByMyFish()
        {
            base.PlaySkillEffectActivatedByMyFish();
            Fish.StatusShellEffect(true);
        }

        protected override void PlaySkillEffectActivatedByOtherFish()
        {
            Fish.StatusShellEffect(true);
        }

        protected override void RemoveSkillEffectActivatedByMyfish()
        {
            base.RemoveSkillEffectActivatedByMyfish();
            Fish.StatusShellEffect(false);
        }

        protected override void RemoveSkillEffectActivatedByOtherFish()
        {
            Fish.StatusShellEffect(false);
        }
    }
}
