using CharacterController = EatMe.Character.CharacterController;

namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// Confuses the fish in an area around the caster: a circle, or a circle sector of angDeg
    /// degrees facing heading. A confused fish swims the wrong way until its state ends.
    /// </summary>
    public class SkillConfusion : BaseSkill
    {
        public float Radius { get; private set; }
        public float Heading { get; private set; }
        public float AngleInDegrees { get; private set; }

        public override SkillType SkillType
        {
            get { return SkillType.CONFUSION; }
        }

        public void SetSkillData(CharacterController caster, bool isMyPlayerCaster, float radius, float heading, float angDeg, float cooldownTime)
        {
            Radius = radius;
            Heading = heading;
            AngleInDegrees = angDeg;
            SetSkillData(caster, isMyPlayerCaster, cooldownTime, 0);
        }
    }
}
