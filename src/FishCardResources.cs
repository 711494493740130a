/*
 * Looks up the card background sprite and text color for a rarity, returning the first matching
 * entry or null when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using UnityEngine;

[Serializable]
public class FishCardResource
{
    public Rarity Rarity;
    public Sprite Background;
    public Color TextColor;
}

public class FishCardResources : MonoBehaviour
{
    public List<FishCardResource> fishCardResources;

    public FishCardResource GetFishCardResource(Rarity rarity)
    {
        return fishCardResources.FirstOrDefault(res => res.Rarity == rarity);
    }
}
