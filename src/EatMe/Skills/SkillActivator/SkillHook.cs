namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// Throws a hook that pulls a fish in; the hook comes as a spawned fish egg.
    /// </summary>
    public class SkillHook : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.PULL_HOOK; }
        }
    }
}
