/*
 * Every rarity gets the one spine prefab assigned in the inspector.
 */
using Calleza.Enums;
using UnityEngine;

public class FishBowlResources : MonoBehaviour
{
    public GameObject fishBowlSpine;
    public GameObject GetFishBowlPrefab(FishBowlRarity rarity)
    {
        return fishBowlSpine;
    }
}
