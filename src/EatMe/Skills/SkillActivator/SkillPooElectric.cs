namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// Lays an electric egg that stuns the fish it touches; the egg comes as a spawned fish egg.
    /// </summary>
    public class SkillPooElectric : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.POO_ELECTRIC_BOMB; }
        }
    }
}
