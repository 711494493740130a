namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// The fish shrinks while it lasts.
    /// </summary>
    public class SkillShrink : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.SHRINK; }
        }
    }
}
