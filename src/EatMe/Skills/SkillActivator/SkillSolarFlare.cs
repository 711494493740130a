using CharacterController = EatMe.Character.CharacterController;

namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// A flash of light that blinds the fish within radius of the caster; the blinded fish and
    /// the glare on the screen come with the solar flare packet.
    /// </summary>
    public class SkillSolarFlare : BaseSkill
    {
        public float Radius { get; private set; }

        public override SkillType SkillType
        {
            get { return SkillType.SOLAR_FLARE; }
        }

        public new void SetSkillData(CharacterController caster, bool isMyPlayerCaster, float radius, float cooldownTime)
        {
            Radius = radius;
            base.SetSkillData(caster, isMyPlayerCaster, cooldownTime, 0);
        }
    }
}
