using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using UnityEngine;
using CharacterController = EatMe.Character.CharacterController;

namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// A shadow of the caster swims beside it, eating what it touches, until the skill's end
    /// frame.
    /// </summary>
    public class SkillLivingShadow : BaseSkill
    {
        public int SkillEndFrame { get; private set; }

        public override SkillType SkillType
        {
            get { return SkillType.LIVING_SHADOW; }
        }

        public void SetSkillData(int skillEndFrame, CharacterController caster, bool isMyPlayerCaster, float cooldownTime)
        {
            SkillEndFrame = skillEndFrame;
            int framesLeft = Mathf.Max(0, skillEndFrame - MonoSingleton<WorldService>.Instance.CurrentRenderFrame);
            SetSkillData(caster, isMyPlayerCaster, cooldownTime, framesLeft * GameDataContainer.WorldData.FrameDuration / 1000f);
        }
    }
}
