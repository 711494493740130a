namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// The fish dashes forward, eating what it hits; the fish plays its active skill animation.
    /// </summary>
    public class SkillDashAttack : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.DASH_ATTACK; }
        }
    }
}
