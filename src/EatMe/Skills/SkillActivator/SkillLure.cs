namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// Drops a lure that draws the fish around it.
    /// </summary>
    public class SkillLure : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.LURE; }
        }
    }
}
