using CharacterController = EatMe.Character.CharacterController;

namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// Makes the fish within radius of the caster dance on the spot, stunned, until their state
    /// ends.
    /// </summary>
    public class SkillDanceParty : BaseSkill
    {
        public float Radius { get; private set; }

        public override SkillType SkillType
        {
            get { return SkillType.DANCE_PARTY; }
        }

        public new void SetSkillData(CharacterController caster, bool isMyPlayerCaster, float radius, float cooldownTime)
        {
            Radius = radius;
            base.SetSkillData(caster, isMyPlayerCaster, cooldownTime, 0);
        }
    }
}
