/*
 * Inspector-filled sprite arrays for shop icons, chosen by product type and id. ResourcesService
 * loads this component and calls GetShopIconSprite.
 */
using System;
using Calleza.Enums;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;
using Calleza.Packets;
using EatMe.GameData;
using Debug = BranoVex.Util.Debug;

public class ShopItemIcons : MonoBehaviour
{
    public Sprite[] SeaShellIcons;
    public Sprite[] CoinIcons;
    public Sprite[] ItemIcons;
    public Sprite[] ResourceIcons;
    public Sprite TicketeIcon;

    public Sprite GetShopIconSprite(ProductType itemType, int itemId)
    {
        switch (itemType)
        {
            case ProductType.PREMIUM_CURRENCY:
                return GetSeaShellIcon(itemId);

            case ProductType.CHIPS:
                return GetChipsIcon(itemId);

            case ProductType.ITEM:
                return GetShopIcon(itemId);
        }

        // Any other product type gets null without a warning.
        return null;
    }

    Sprite GetSeaShellIcon(int itemId)
    {
        // Valid ids run from 0 to Length - 1; any other id logs a warning and gives null.
        if (itemId >= 0 && itemId < SeaShellIcons.Length)
        {
            return SeaShellIcons[itemId];
        }

        Debug.LogWarningFormat("==== GetSeaShellIcon Failed ! ItemId:{0} Length:{1}", itemId, SeaShellIcons.Length);
        return null;
    }

    Sprite GetChipsIcon(int itemId)
    {
        if (itemId >= 0 && itemId < CoinIcons.Length)
        {
            return CoinIcons[itemId];
        }

        Debug.LogWarningFormat("==== GetChipsIcon Failed ! ItemId:{0} Length:{1}", itemId, CoinIcons.Length);
        return null;
    }

    Sprite GetShopIcon(int itemId)
    {
        // Checks run in order. Id 3000 is the ticket, then ids 1 to ItemIcons.Length - 1 index
        // ItemIcons directly, then ids from 1000 up index ResourceIcons at id - 1000. So while
        // ItemIcons is shorter than 1000, id 1002 gives ResourceIcons[2]. Id 0, negative ids and
        // any id matching none fall back to ItemIcons[0].
        try
        {
            if (itemId == 3000) return TicketeIcon;

            if (itemId > 0 && itemId < ItemIcons.Length)
                return ItemIcons[itemId];

            if (itemId >= 1000 &&
                itemId - 1000 < ResourceIcons.Length)
                return ResourceIcons[itemId - 1000];
        }
        catch (Exception ex)
        {
            Debug.LogErrorFormat("=== Invalid item {0} icon - error {1}", itemId, ex.Message);
        }

        Debug.LogWarningFormat("==== Givan item id out of index : {0}, return default item icon instead. ====", itemId);
        // This fallback needs ItemIcons to have at least one entry.
        return ItemIcons[0];
    }
}
