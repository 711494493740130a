/*
 * Ties the fish's teleport status to the life of the teleportation skill. The status is set true
 * when the effect plays and false when it is removed, for the player's own fish and for other fish
 * alike.
 */
namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// The fish vanishes and reappears elsewhere; it shows as teleporting until the skill ends.
    /// </summary>
    public class SkillTeleportation : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.TELEPORTATION; }
        }

        protected override void PlaySkillEffectActivatedByMyFish()
        {
            base.PlaySkillEffectActivatedByMyFish();
            Fish.StatusTeleportation(true);
        }

        /// <summary>
        /// For other fish the base effect is not called, so only the teleport status changes.
        /// </summary>
        protected override void PlaySkillEffectActivatedByOtherFish()
        {
            Fish.StatusTeleportation(true);
        }

        protected override void RemoveSkillEffectActivatedByMyfish()
        {
            base.RemoveSkillEffectActivatedByMyfish();
            Fish.StatusTeleportation(false);
        }

        protected override void RemoveSkillEffectActivatedByOtherFish()
        {
            Fish.StatusTeleportation(false);
        }
    }
}
