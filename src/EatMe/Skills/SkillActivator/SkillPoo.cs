namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// Lays a poo egg; the egg itself comes as a spawned fish egg.
    /// </summary>
    public class SkillPoo : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.POO; }
        }
    }
}
