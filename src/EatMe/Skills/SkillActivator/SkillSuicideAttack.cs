using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using UnityEngine;
using CharacterController = EatMe.Character.CharacterController;

namespace EatMe.Skills.SkillActivator
{
    /// <summary>
    /// The caster charges up and bursts at the skill's end frame, biting every fish around
    /// it.
    /// </summary>
    public class SkillSuicideAttack : BaseSkill
    {
        public int SkillEndFrame { get; private set; }

        public override SkillType SkillType
        {
            get { return SkillType.SUICIDE_ATTACK; }
        }

        public void SetSkillData(int skillEndFrame, CharacterController caster, bool isMyPlayerCaster, float cooldownTime)
        {
            SkillEndFrame = skillEndFrame;
            int framesLeft = Mathf.Max(0, skillEndFrame - MonoSingleton<WorldService>.Instance.CurrentRenderFrame);
            SetSkillData(caster, isMyPlayerCaster, cooldownTime, framesLeft * GameDataContainer.WorldData.FrameDuration / 1000f);
        }
    }
}
