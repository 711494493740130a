using System;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using UnityEngine;

namespace EatMe.Skill
{
    /// <summary>
    /// Icons for the attributes every skill has (cooldown, food cost, split) and for the stats a
    /// skill may list. A missing icon throws; ResourcesService turns that into a warning.
    /// </summary>
    public class SkillAttributesResources : MonoBehaviour
    {
        public Sprite cooldownIcon;
        public Sprite foodCostIcon;
        public Sprite splitIcon;
        public List<SkillStatIconMatch> statIcons;

        public Sprite GetIcon(SkillAttributesType type)
        {
            switch (type)
            {
                case SkillAttributesType.COOLDOWN:
                    return cooldownIcon;
                case SkillAttributesType.FOODCOST:
                    return foodCostIcon;
                case SkillAttributesType.SPLIT:
                    return splitIcon;
            }
            throw new ArgumentOutOfRangeException("type", type, "No icon for skill attribute");
        }

        public Sprite GetIcon(SkillStatType type)
        {
            var icon = statIcons.FirstOrDefault(i => i.statType == type);
            if (icon == null)
            {
                throw new KeyNotFoundException("No icon for skill stat " + type);
            }
            return icon.sprite;
        }
    }
}
