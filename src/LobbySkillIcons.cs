/*
 * Looks up skill and skill-stat icon sprites from inspector lists, taking the first entry whose
 * type matches. Each lookup reads .sprite straight from that result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;

public class LobbySkillIcons : MonoBehaviour {

    public List<SkillIconMatch> icons;
    public List<SkillStatIconMatch> statIcons;

    public Sprite GetSkillIconSprite(SkillType skillType)
    {
        var icon = icons.FirstOrDefault(i => i.skillType == skillType);
        return icon.sprite;
    }

    public Sprite GetSkillStatSprite(SkillStatType statType)
    {
        var icon = statIcons.FirstOrDefault(i => i.statType == statType);
        return icon.sprite;
    }
}
