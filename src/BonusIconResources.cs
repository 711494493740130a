/*
 * Maps each bonus type to an inspector-assigned sprite; a lookup returns the first matching
 * entry's sprite, or logs a warning and returns null when no entry matches.
 */
using UnityEngine;
using Calleza.Enums;
using System.Linq;

[System.Serializable]
public class BonusIconResource
{
    public BonusType bonusType;
    public Sprite iconSprite;
}

public class BonusIconResources : MonoBehaviour
{
    public BonusIconResource[] icons;
    public Sprite GetBonusIcon(BonusType bonusType)
    {
        var iconResource = icons.FirstOrDefault(res => res.bonusType == bonusType);

        if (iconResource != null)
            return iconResource.iconSprite;

        Debug.LogWarningFormat("=== BonusIconResources GetBonusIcon not found. {0}", bonusType );
            return null;
    }
}
