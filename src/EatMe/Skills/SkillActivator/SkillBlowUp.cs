namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// The fish puffs up to a bigger size while it lasts; the fish plays its active skill animation.
    /// </summary>
    public class SkillBlowUp : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.BLOW_UP; }
        }
    }
}
