using System.Linq;
using BranoVex.Util;
using Calleza.Packets;
using EatMe.FishCollection;

namespace EatMe.Skills
{
    /// <summary>
    /// Answers questions about skills from the fish collection's evolution data: which skill a fish
    /// evolution has, its cooldown and the food it costs.
    /// </summary>
    public class ServiceSkills : Singleton<ServiceSkills>
    {
        /// <summary>
        /// The id is fishId * 10 + evolution. NONE while the fish's data has not arrived.
        /// </summary>
        public SkillType GetFishSkill(int fishEvolutionUniqueId)
        {
            var skillInfo = GetSkillInfo((sbyte)(fishEvolutionUniqueId / 10), fishEvolutionUniqueId % 10);
            return skillInfo != null ? skillInfo.skillType.ServerToClientSkillType() : SkillType.NONE;
        }

        /// <summary>
        /// Zero when no fish has the skill.
        /// </summary>
        public float GetSkillCooldownInSeconds(SkillType skillType)
        {
            var skillInfo = FindSkillInfo(skillType);
            return skillInfo != null ? skillInfo.cooldownMs / 1000f : 0f;
        }

        /// <summary>
        /// The food a fish must have eaten to use the skill; zero when no fish has it.
        /// </summary>
        public int GetMinRequirementForSkill(SkillType skillType)
        {
            var skillInfo = FindSkillInfo(skillType);
            return skillInfo != null ? skillInfo.foodCost : 0;
        }

        private SM_SKILL_INFO GetSkillInfo(sbyte fishId, int evolution)
        {
            var fishSet = Singleton<FishCollectionService>.Instance.GetAllFishSets().FirstOrDefault(fish => fish.FishId == fishId);
            if (fishSet == null || fishSet.Evolutions == null || evolution >= fishSet.Evolutions.Length)
            {
                return null;
            }

            var evolutionInfo = fishSet.Evolutions[evolution];
            return evolutionInfo != null && evolutionInfo.data != null ? evolutionInfo.data.skill : null;
        }

        /// <summary>
        /// Several fish can have the same skill; the selected fish's own comes first.
        /// </summary>
        private SM_SKILL_INFO FindSkillInfo(SkillType skillType)
        {
            if (skillType == SkillType.NONE)
            {
                return null;
            }

            var fishCollection = Singleton<FishCollectionService>.Instance;
            var fishSets = new[] { fishCollection.SelectedFishSet }.Concat(fishCollection.GetAllFishSets());

            return fishSets
                .Where(fishSet => fishSet != null && fishSet.Evolutions != null)
                .SelectMany(fishSet => fishSet.Evolutions)
                .Where(evolution => evolution != null && evolution.data != null && evolution.data.skill != null)
                .Select(evolution => evolution.data.skill)
                .FirstOrDefault(skill => skill.skillType.ServerToClientSkillType() == skillType);
        }
    }
}
