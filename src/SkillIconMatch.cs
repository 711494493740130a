using System;
using UnityEngine;
using Calleza.Enums;

/// <summary>
/// Pairs a skill with its button icon in LobbySkillIcons.
/// </summary>
[Serializable]
public class SkillIconMatch
{
    public SkillType skillType;
    public Sprite sprite;
}
