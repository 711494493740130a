namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// The fish swims faster while it lasts; the fish plays its active skill animation.
    /// </summary>
    public class SkillSuperSpeed : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.SPEED_UP; }
        }
    }
}
