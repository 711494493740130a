/*
 * Renders one shop entry and turns a button click into an OnRequestPurchaseItem event carrying the
 * item's ProductId. SetItem is the entry point: it stores the item, then fills the title, icon,
 * amount and price, adds an offer tag for currency packs, and for daily items sets button
 * interactivity and a title shadow from IsPurchasable. The icon step chooses a fish icon for
 * skins, a fish bowl image for chests, or a plain sprite for anything else, and hides the other
 * two. The price text shows an already-bought label, a capacity message or the price string, and
 * bounces in when the bought state flips.
 */
using System;
using EatMe.Character;
using Calleza.Enums;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using EatMe.Tutorial;
using EatMe.FishBowl;
using EatMe.UI.Bubble;
using TMPro;
using BranoVex.Util;
using Debug = BranoVex.Util.Debug;

public class LobbyShopItemView : MonoBehaviour, IShopItemView, IGetLobbyTutorialAction
{
    public Text titleText;
    public Image icon;
    public Image iconBG;
    public Image itemBG;

    public TextMeshProUGUI priceText;

    public Color priceNormalColor;
    public Color priceNotEnoughColor;
    /// <summary>
    /// saleColor colours sale prices; dimColor greys out the icons of daily items that cannot be
    /// purchased.
    /// </summary>
    private Color saleColor = Color.yellow;
    private Color dimColor  = Color.gray;

    public Button     button;
    public ShopItem   Item;
    public TextMeshProUGUI     AmountText;

    public FishIcon   fishIcon;

    public BubbleMsgViewData bubbleData;
    public event Action<string> OnRequestPurchaseItem;

    public Shadow titleShadow;

    /// <summary>
    /// Starts true, so the first SetPrice for an item that is not bought plays the bounce, while
    /// one already bought does not.
    /// </summary>
    bool lastPurchaseStatus = true;

    public FishBowlImageView fishBowlImageView;

    /// <summary>
    /// Indexed by chest ItemId minus one: id 1 maps to COMMON and id 7 to SUPER_MAGICAL_TANK.
    /// </summary>
    static FishBowlRarity[] raritiess = new FishBowlRarity[] {
        FishBowlRarity.COMMON,
        FishBowlRarity.UNCOMMON,
        FishBowlRarity.RARE,
        FishBowlRarity.EPIC,
        FishBowlRarity.GIANT_TANK,
        FishBowlRarity.MAGICAL_TANK,
        FishBowlRarity.SUPER_MAGICAL_TANK
    };


    public RectTransform offerTag;
    public TextMeshProUGUI offerText;
    public TextMeshProUGUI offerExtraText;
    public Transform parent;
    public Color offerYellow;
    public Color offerGreen;
    string offerTagString;

    /// <summary>
    /// Only a DailyShopItem can show as already bought, and that happens exactly when its CanBuy
    /// returns false.
    /// </summary>
    public bool IsItemAlreadyBought => Item is DailyShopItem && !Item.CanBuy();

    void Awake() {
        button.onClick.AddListener(OnButtonClicked);
        fishIcon.PlayAnimation(false);
        titleShadow.enabled = false;

        // Loaded in Awake as a format string; SetOfferTag later fills it with the rounded bonus
        // percentage.
        offerTagString = LanguageManager.Instance.GetTextValue("ShopItem_offer");
        offerExtraText.text = LanguageManager.Instance.GetTextValue("ShopItem_extra");
    }

    public void SetItem(ShopItem item) {
        // Assigned first because SetAmount, SetItemIcon and SetPrice read Item, not only their
        // arguments.
        Item = item;
        SetTitle(item.ItemName);
        SetItemIcon(item.itemType, item.ItemId, item.ItemRarity);
        SetAmount(item.ItemExtraValue);
        SetPrice(item.NewPrice < item.ItemPrice);

        if (item.itemType == ProductType.CHIPS || item.itemType == ProductType.PREMIUM_CURRENCY) {
            SetOfferTag(item.CountMod);
        }

        if (Item is DailyShopItem) {
            button.interactable = Item.IsPurchasable;
            titleShadow.enabled = !Item.IsPurchasable; // if is purchasable, doesn't need shadow.
        }
    }

    public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state) {
        return new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, state, null, null);
    }

    protected void SetOfferTag(float val) {
        // CountMod acts as a multiplier: 1.5 gives realval 50 for a 50% tag. The tag is hidden for
        // values of 1 or less, but its text is still set.
        float realval = Mathf.Round((val - 1)*100);
        offerTag.gameObject.SetActive(val > 1);
        offerText.text = string.Format(offerTagString, realval);
        offerText.color = realval == 33 || realval == 83 ? offerGreen : offerYellow;
    }

    protected void SetAmount(int amount) {
        if (AmountText != null) {
            // Amounts appear only for currency packs and tournament tickets; an amount of zero or
            // less leaves the text empty.
            if (Item.itemType == ProductType.CHIPS || Item.itemType == ProductType.PREMIUM_CURRENCY || Item.IsTournamentTicket)
            {
                AmountText.text = amount > 0 ? amount.ToString() : string.Empty;
            }
            else
            {
                AmountText.text = string.Empty;
            }
        }
    }

    protected void SetTitle(string title) {
        titleText.text = title;
    }

    protected FishBowlRarity GetFishBowlRarityByItemId(int ItemId) {
        var index = ItemId - 1;
        // An out-of-range id logs a warning and falls back to COMMON, so an id of 0 or 8 shows a
        // common bowl.
        if (index >= 0 && index < raritiess.Length) {
            return raritiess[index];
        }

        Debug.LogWarningFormat("== Convert ItemId({0}) to FishBowlRarity Failed. Retuen Common insted", ItemId);
        return raritiess[0];
    }

    protected void SetItemIcon(ProductType itemType, int itemId, Rarity rarity) {
        itemBG.gameObject.SetActive(itemType == ProductType.ITEM);
        iconBG.enabled = itemType != ProductType.ITEM;
        if (itemType == ProductType.SKIN) {
            // Skin ids come in pairs per fish: id 1 gives type 0 role 1, id 2 gives type 0 role 2,
            // and id 3 gives type 1 role 1.
            int type = (itemId - 1) / 2;
            int role = (itemId - 1) % 2 + 1;
            fishIcon.SetFish((FishType)type, 0, role);
        }
        else if (itemType == ProductType.CHEST) {
            fishBowlImageView.UpdateImage(GetFishBowlRarityByItemId(itemId));
        }
        else {
            var sp = GetItemIconSprite(itemType, itemId);
            if (itemType == ProductType.ITEM) {
                // Only ITEM products get a rarity background; itemBG was already hidden for every
                // other type.
                itemBG.sprite = GetPartsBGSprite(rarity);
            }
            icon.sprite = sp;
        }

        icon.enabled = itemType != ProductType.SKIN && itemType != ProductType.CHEST;
        fishIcon.gameObject.SetActive(itemType == ProductType.SKIN);
        if (itemType != ProductType.SKIN) {
            // Releases any fish icon left over from a previous skin item when this view shows a
            // different type.
            fishIcon.UnloadFishIcon();
        }

        fishBowlImageView.gameObject.SetActive(itemType == ProductType.CHEST);
        if (Item is DailyShopItem) {
            icon.color = Item.IsPurchasable ? Color.white : dimColor;
        }
    }

    protected Sprite GetItemIconSprite(ProductType itemType, int itemId) {
        return Singleton<ResourcesService>.Instance.GetShopItemIcon(itemType, itemId);
    }

    private Sprite GetPartsBGSprite(Rarity type) {
        return Singleton<ResourcesService>.Instance.GetItemBGSprite(type);
    }

    protected void SetPrice(bool isOnSale)
    {
        if (IsItemAlreadyBought) {
            priceText.text = LanguageManager.Instance.GetTextValue("ALREADY_BOUGHT");
        } else if (Item.IsExceedMaximumCapacity) {
            priceText.text = string.Format(LanguageManager.Instance.GetTextValue("ITEM_EXCEED_MAXIMUM_CAPACITY"),
                                           LanguageManager.Instance.GetTextValue("Ticket"));
        } else {
            priceText.text = Item.PriceString;
        }

        // Compares against the state saved on the previous call. A change shrinks the price to
        // zero and scales it back over one second with a bounce ease.
        if ((lastPurchaseStatus == IsItemAlreadyBought) == false) {
            // Item purchases state change , do some animation
            priceText.transform.localScale = Vector3.zero;
            iTween.ScaleTo(priceText.gameObject,
                           iTween.Hash("scale", Vector3.one,
                                       "easetype", iTween.EaseType.easeOutBounce,
                                       "time", 1.0f));
        }
        lastPurchaseStatus = IsItemAlreadyBought;

        // Real-money prices are always white. Other prices use the sale or normal colour when the
        // item is purchasable and affordable, and priceNotEnoughColor otherwise.
        priceText.color = (Item.PriceCurrency == CurrencyType.REAL_MONEY) ? Color.white
                                    : (Item.IsPurchasable && Item.IsEnoughPrice) ? (isOnSale ? saleColor : priceNormalColor)
                                                                                        : priceNotEnoughColor;
    }

	private void OnButtonClicked() {
        // Checked for null because no listener may be attached yet.
        if(OnRequestPurchaseItem != null) {
            OnRequestPurchaseItem(Item.ProductId);
        }
    }
}
