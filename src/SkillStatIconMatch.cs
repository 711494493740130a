using System;
using UnityEngine;
using Calleza.Enums;

/// <summary>
/// Pairs a skill stat with the icon shown next to its value.
/// </summary>
[Serializable]
public class SkillStatIconMatch
{
    public SkillStatType statType;
    public Sprite sprite;
}
