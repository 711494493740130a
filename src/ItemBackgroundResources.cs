/*
 * Maps a rarity to an item background sprite, returning the first matching entry's sprite, or null
 * when the list has no entry for that rarity.
 */
using System.Collections.Generic;
using Calleza.Enums;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class ItemBackgroundResource
{
    public Rarity Rarity;
    public Sprite Background;
}

public class ItemBackgroundResources : MonoBehaviour
{
    public List<ItemBackgroundResource> fishCardResources;
    public Sprite GetItemBackgroundSprite(Rarity rarity)
    {
        var backgroundResource = fishCardResources.FirstOrDefault(r => r.Rarity == rarity);
        if (backgroundResource != null)
            return backgroundResource.Background;

        return null;     
    }
}
