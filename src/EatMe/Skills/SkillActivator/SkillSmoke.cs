namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// Leaves a cloud of smoke that hides the fish in it.
    /// </summary>
    public class SkillSmoke : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.SMOKE; }
        }
    }
}
