/*
 * Holds one shop entry's data and derives display and purchase rules from it: the price text,
 * affordability against the player's balances, a ticket capacity limit, and skin ownership through
 * the fish collection. FinalPrice uses NewPrice when it is positive and ItemPrice otherwise.
 */
using EatMe.Config;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Scripts.Util;
using Calleza.Enums;
using BranoVex.Util;
using UnityEngine;

public class ShopItem
{
    private const string GAME_CURRENCY_FORMAT = "{0}<sprite={1}>";
    private const string REAL_MONEY_FORMAT = "${0:F2}";

    public string ProductId;
    public ProductType itemType;
    public int ItemId;
    public int ItemExtraValue;
    public Rarity ItemRarity;
    public string ItemName;
    public float ItemPrice;
    public CurrencyType PriceCurrency;
    public float NewPrice;
    public float CountMod;


    private int MAX_SKIN_CAN_BUY => 4;

    /// <summary>
    /// Skin ItemIds are grouped four per fish: ItemId 6 gives FishId 1 and SkinId 2.
    /// </summary>
    public int FishId => (ItemId - 1) / MAX_SKIN_CAN_BUY;
	public int SkinId => (ItemId - 1) % MAX_SKIN_CAN_BUY + 1;
    public int  SkinTypeId => FishId * FishSet.MAX_SKIN + SkinId;

	public string FishName => Singleton<FishCollectionService>.Instance.GetCollectedFish(FishId).Name;

    private float FinalPrice => NewPrice > 0 ? NewPrice : ItemPrice;
    /// <summary>
    /// Game-currency prices are floored and followed by a sprite tag numbered by the currency's
    /// enum value, so 120.7 prints as 120. Real-money prices print two decimals, such as $4.99.
    /// </summary>
    public string PriceString => (PriceCurrency != CurrencyType.REAL_MONEY) ? string.Format(GAME_CURRENCY_FORMAT, Mathf.FloorToInt(FinalPrice), (int)PriceCurrency)
                                    : string.Format(REAL_MONEY_FORMAT, FinalPrice);

    public virtual bool IsEnoughPrice => HasEnoughPrice(FinalPrice);

    public virtual bool CanBuy() {
        // Real-money items always count as buyable here; other items need enough of their price
        // currency.
        return PriceCurrency == CurrencyType.REAL_MONEY || IsEnoughPrice;
    }

    public virtual bool IsExceedMaximumCapacity => itemType == ProductType.ITEM && IsTournamentTicket && (Singleton<PlayerGameDataService>.Instance.GetItemCount(30000) + ItemExtraValue > MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.MAX_TICKET_COUNT));
    public virtual bool IsPurchasable => CanBuy() && !IsExceedMaximumCapacity;

    public bool IsTournamentTicket => itemType == ProductType.ITEM && ItemId == 3000;

    public virtual bool HasEnoughPrice(float price) {
        switch (PriceCurrency) {
            case CurrencyType.COIN:
                return Singleton<PlayerGameDataService>.Instance.EnoughCoin((int)price);
            case CurrencyType.DIAMOND:
                return Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency ((long)price);
            case CurrencyType.REAL_MONEY:
                return true;
            default:
                // Any currency not listed counts as unaffordable.
                return false;
        }
    }

    bool CanBuySkin() {
        // Non-skin items always pass; a skin needs its fish owned and the skin not yet owned.
        return itemType != ProductType.SKIN || (IsFishUnlocked() && !IsSkinAlreadyPurchased());
    }

    public bool IsFishUnlocked() {
        return itemType != ProductType.SKIN || Singleton<FishCollectionService>.Instance.GetCollectedFish(FishId).OwnsFish;
    }

    public bool IsSkinAlreadyPurchased()
    {
        return itemType == ProductType.SKIN && Singleton<FishCollectionService>.Instance.GetCollectedFish(FishId).IsOwnedSkin((sbyte)SkinId);
    }
}
