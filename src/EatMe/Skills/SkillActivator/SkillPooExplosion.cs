namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// Lays an egg that bursts and bites the fish around it; the egg comes as a spawned fish egg.
    /// </summary>
    public class SkillPooExplosion : BaseSkill
    {
        public override SkillType SkillType
        {
            get { return SkillType.POO_EXPLOSION_BOMB; }
        }
    }
}
