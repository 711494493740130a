/*
 * Singleton that loads each UI resource prefab from Resources at "Util/<type name>", keeps one
 * instantiated copy per component type, and answers sprite and prefab lookups through those
 * copies. LoadLobbyAssets preloads most of them, and the rest load on first lookup.
 * StartUnloadAssets destroys the copies and then requests memory cleanup. TryUnloadAssets delays
 * Resources.UnloadUnusedAssets by one fixed timestep and merges requests that arrive while one is
 * pending. When the unload runs it raises OnUnloadAssetsEvent, which each ResourcesController uses
 * to print its report.
 */
using BranoVex.Util;
using System;
using UnityEngine;

using Calleza.Packets;

using BranoVex.Util.TaskManager;
using Calleza.Enums;
using System.Collections;
using System.Collections.Generic;
using EatMe.GameData;
using EatMe.Skill;
using EatMe.Scripts.Util;
using EatMe.Tournament;
using Debug = BranoVex.Util.Debug;

public class ResourcesService : Singleton<ResourcesService>
{
    /// <summary>
    /// Raised after each Resources.UnloadUnusedAssets call made by UnloadAssets.
    /// </summary>
    public event Action OnUnloadAssetsEvent;

    const string RESOURCES_PATH_FORAMT = "Util/{0}";
    /// <summary>
    /// Holds one live instance per component type, not the raw prefab; GetResources fills it and
    /// UnloadResources empties it.
    /// </summary>
    protected Dictionary<Type, GameObject> prefabs;

    protected override void OnInitialized()
    {
        prefabs = new Dictionary<Type, GameObject>();
    }

    /// <summary>
    /// LobbySkillIcons and FishHatResources are not preloaded here; their getters load them on
    /// first use.
    /// </summary>
    public void LoadLobbyAssets()
    {
        GetResources<ShopItemIcons>();
        GetResources<FishCardResources>();
        GetResources<FishBowlResources>();
        GetResources<SkillAttributesResources>();
        GetResources<ItemBackgroundResources>();
        GetResources<BonusIconResources>();
        GetResources<TournamentTierResources>();
    }

    IEnumerator StartUnloadAssets()
    {
        UnloadResources<ShopItemIcons>();
        UnloadResources<FishCardResources>();
        UnloadResources<FishBowlResources>();
        UnloadResources<SkillAttributesResources>();
        UnloadResources<ItemBackgroundResources>();
        UnloadResources<BonusIconResources>();
        UnloadResources<TournamentTierResources>();

        // Destroy only takes effect after the current update loop, so waiting a frame and then to
        // the end of a frame lets the instances go before unused assets are collected.
        yield return null;

        // Give it a chance to haul off visual objs
        yield return new WaitForEndOfFrame();

        TryUnloadAssets();
    }

    protected void UnloadResources<T>() where T : MonoBehaviour
    {
        Type type = typeof(T);
        GameObject prefab = null;
        if (prefabs.TryGetValue(type, out prefab))
        {
            // Destroys the instance made by GetResources; the next GetResources call for this type
            // loads and instantiates it again.
            MonoBehaviour.Destroy(prefab);
            prefabs.Remove(type);
        }
    }

    protected T GetResources<T>() where T : MonoBehaviour
    {
        Type type = typeof(T);
        GameObject prefab = null;
        // A failed load is not cached, so every later call tries the path again and logs again.
        if (!prefabs.TryGetValue(type, out prefab))
        {
            var assetAsObj = Resources.Load(string.Format(RESOURCES_PATH_FORAMT, type.Name));

            if (assetAsObj != null)
            {
                // The as cast gives null when the asset is not a GameObject, and Instantiate then
                // throws; the getters below catch that.
                prefab = GameObject.Instantiate(assetAsObj as GameObject);
                prefabs.Add(type, prefab);
            }
            else
            {
                Debug.LogWarningFormat("Failed to load resources ! Given path not found : {0}", string.Format(RESOURCES_PATH_FORAMT, type.Name));
                return null;
            }
        }

        // Null when the instance has no T component; a getter's call on that null result then
        // throws and is caught.
        return prefab.GetComponent<T>();
    }

    #region Resources

    /// <summary>
    /// Every getter in this region follows one pattern: any exception while loading or looking up
    /// is logged as a warning and null is returned.
    /// </summary>
    public Sprite GetSkillStatSprite(SkillStatType statType)
    {
        try
        {
            return GetResources<LobbySkillIcons>().GetSkillStatSprite(statType);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    public Sprite GetSkillIconSprite(SkillType skillType)
    {
        try
        {
            return GetResources<LobbySkillIcons>().GetSkillIconSprite(skillType);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Chooses the icon index from the reward's image type: CHIPS and PREMIUM_CURRENCY use 0, ITEM
    /// uses the template id, and CHEST uses the rarity's integer value. Other types log a warning
    /// and go on with 0, and the pair is passed to GetShopItemIcon.
    /// </summary>
    public Sprite GetFishBowlTemplateIcon(FishBowlTemplate reward, bool isSingleReward = false)
    {
        ProductType type = reward.GetRewardImageType(isSingleReward);

        int itemId = 0;
        switch (type)
        {
            case ProductType.CHIPS:
            case ProductType.PREMIUM_CURRENCY:
            itemId = 0;
            break;

            case ProductType.ITEM:
            itemId = reward.templateId;
            break;

            case ProductType.CHEST:
            itemId = (int)reward.rarity;
            break;

            default:
            Debug.LogWarningFormat("=== GetFishBowlTemplateIcon Failed. ProductType not supported :{0}", type);
            break;
        }

        return GetShopItemIcon(type, itemId);
    }

    public Sprite GetShopItemIcon(ProductType productType, int ItemId)
    {
        try
        {
            return GetResources<ShopItemIcons>().GetShopIconSprite(productType, ItemId);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    public FishCardResource GetFishCardResource(Rarity rarity)
    {
        try
        {
            return GetResources<FishCardResources>().GetFishCardResource(rarity);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    public GameObject GetFishBowlPrefab(FishBowlRarity fishBowlRarity)
    {
        try
        {
            return GetResources<FishBowlResources>().GetFishBowlPrefab(fishBowlRarity);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    public Sprite GetSkillAttributeIcon(SkillAttributesType type)
    {
        try
        {
            return GetResources<SkillAttributesResources>().GetIcon(type);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    public Sprite GetSkillAttributeIcon(SkillStatType type)
    {
        try
        {
            return GetResources<SkillAttributesResources>().GetIcon(type);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    public Sprite GetItemBGSprite(Rarity rarity)
    {
        try
        {
            return GetResources<ItemBackgroundResources>().GetItemBackgroundSprite(rarity);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    public Sprite GetBonusIcon(BonusType type)
    {
        try
        {
            return GetResources<BonusIconResources>().GetBonusIcon(type);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    public Sprite GetTierIcon(TournamentTier tierType)
    {
        try
        {
            return GetResources<TournamentTierResources>().GetTierIconSprite(tierType);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    public Sprite GetHatSprite(int hat_id)
    {
        try
        {
            return GetResources<FishHatResources>().GetHatSprite(hat_id);
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }

    #endregion

    #region Memory

    /// <summary>
    /// True from a request until UnloadAssets runs; calls in between are merged into that one run.
    /// </summary>
    bool IsWaitingForUnloadAssets = false;
    public void TryUnloadAssets()
    {
        if (!IsWaitingForUnloadAssets)
        {
            IsWaitingForUnloadAssets = true;
            // Waits Time.fixedDeltaTime seconds through UnityTaskManager before UnloadAssets runs.
            UnityTaskManager.Instance.StartWaitForSeconds(Time.fixedDeltaTime, UnloadAssets);
        }
    }
    void UnloadAssets()
    {
        Resources.UnloadUnusedAssets();

        // Cleared before the event is raised, so a handler that calls TryUnloadAssets schedules a
        // fresh run.
        IsWaitingForUnloadAssets = false;

        if (OnUnloadAssetsEvent != null)
        {
            OnUnloadAssetsEvent();
        }
    }

    #endregion
}
