/*
 * Shop page view. It sorts incoming shop items into chest, premium-currency and coin grids, shows
 * daily items in their own grid, and raises events for purchase, video and offer-wall requests and
 * for the page being shown. Awake builds the tooltip bubble, localizes texts, wires the free-coin
 * buttons and collects the scroll rects; Start only marks the view as started. Scrolling to a
 * product section reads layout positions, so a focus request made before Start is retried by a
 * repeating task until Start has run. The daily title carries a countdown formatted from seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Scripts.Util;
using EatMe.Shop;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using Calleza.Enums;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LobbyShopView : MonoBehaviour, IShopView, IGetLobbyTutorialAction
{
    public Text GetFreeCoinTitle;
    public Text VideoText;
    public Text TapjoyText;
    public Button GetFreeCoinByVideoBtn;
    public Button GetFreeCoinByTapjoyBtn;

    public Text ShopListFishBowlTitle;
    public Text ShopListSeaShellTitle;
    public Text ShopListCoinTitle;
    public Text ShopListDailyItemTitle;


    public GameObject ShopShellLine;
    public LobbyShopItemGrid DailyItemGrid;
    public LobbyShopItemGrid FishBowlGrid;
    public LobbyShopItemGrid SeaShellsGrid;
    public LobbyShopItemGrid CoinsGrid;
    public RectTransform dynamicHeightLayout;
    public RectTransform SeaShellLine;
    public RectTransform CoinLine;



    public event Action OnRequestGetFreeCoinByVideo;
	public event Action OnRequestGetFreeCoinByTapjoy;
    public event Action<string> OnRequestPurchaseItem;


    /// <summary>
    /// Set in Start; SetShopListFocusTo uses it to decide whether to scroll now or defer.
    /// </summary>
    protected bool isStartInited = false;

    /// <summary>
    /// Holds the latest requested focus, so the deferred task applies the newest target, not the
    /// first one requested.
    /// </summary>
    protected ProductType focusType;

    string videoString;
    string noVideoString;

    BubbleMsgController bubble;

    List<ScrollRect> scrollRectList;

    public event Action OnShowShopPageEvent;

    void Awake() {
        // Created before Localization runs, because Localization sets the bubble's text.
        bubble = new BubbleMsgController();
        bubble.SetParent(transform);


        Localization();

        GetFreeCoinByVideoBtn.onClick.AddListener(OnVideoClicked);
		GetFreeCoinByTapjoyBtn.onClick.AddListener(OnTapjoyClicked);

        Init();
	}

    void Start() {
        isStartInited = true;
    }

    void Localization() {
        ShopListFishBowlTitle.text = LanguageManager.Instance.GetTextValue("ShopListTitle_FishBowl");
        ShopListSeaShellTitle.text = LanguageManager.Instance.GetTextValue("ShopListTitle_SeaShell");
        ShopListCoinTitle.text = LanguageManager.Instance.GetTextValue("ShopListTitle_Coin");

        videoString = LanguageManager.Instance.GetTextValue("ShopButton_Video");
        noVideoString = LanguageManager.Instance.GetTextValue("Continue_NoVideoAvailable");

        TapjoyText.text = LanguageManager.Instance.GetTextValue("ShopButton_Tapjoy");
        bubble.SetText(LanguageManager.Instance.GetTextValue("shop_daily_tooltip"));
    }

    /// <summary>
    /// Builds num placeholder items with ids 0 to num-1 and prices rising by startPrice: startPrice
    /// 100 and num 3 give prices 100, 200 and 300. Names come from the type with underscores
    /// replaced by spaces.
    /// </summary>
    void InitShopItems(LobbyShopItemGrid grid, ProductType type, int num, int startPrice, CurrencyType currency) {
        List<ShopItem> shopItems = new List<ShopItem>();

        for (int i = 0; i < num; ++i) {
            ShopItem item = new ShopItem();

            item.ItemId    = i;
            item.itemType  = type;
            item.ItemName  = string.Format("{0} {1}", type.ToString().Replace("_", " "), i);
            item.ItemPrice = startPrice + i * startPrice;
            item.PriceCurrency = currency;
            shopItems.Add(item);
        }

        grid.UpdateItems(shopItems.ToArray(), OnRequestPurchaseItem);
    }

    void Init() {
        // When the shop is unsupported, the sea shell line and grid are hidden.
        ShopShellLine.SetActive(ShopService.IsShopSupported);
        SeaShellsGrid.gameObject.SetActive(ShopService.IsShopSupported);

        bubble.Show(false);
        // Includes inactive children, so EnableScrollRect also toggles rects under hidden
        // sections.
        scrollRectList= GetComponentsInChildren<ScrollRect>(true).ToList();
	}
    // ==================== IShopView ====================

    public void UpdateItems(ShopItem [] items) {
        // Items of any type other than CHEST, PREMIUM_CURRENCY or CHIPS go into none of these
        // grids.
        var fishBowls = items.Where(item => item.itemType == ProductType.CHEST).ToList();
        var seashells = items.Where(item => item.itemType == ProductType.PREMIUM_CURRENCY).ToList();
        var coins = items.Where(item => item.itemType == ProductType.CHIPS).ToList();
        // Passes the event's current delegate, which is an immutable value, so purchase handlers
        // must be subscribed before items are pushed.
        FishBowlGrid.UpdateItems(fishBowls.ToArray(), OnRequestPurchaseItem);
        SeaShellsGrid.UpdateItems(seashells.ToArray(), OnRequestPurchaseItem);
        CoinsGrid.UpdateItems(coins.ToArray(), OnRequestPurchaseItem);
    }

    public void UpdateDailyItems(ShopItem [] items) {
        DailyItemGrid.UpdateItems(items, OnRequestPurchaseItem);
    }

    public void SetVideoAvailable(bool videoAvailable) {
        GetFreeCoinByVideoBtn.interactable = videoAvailable;
        VideoText.text = videoAvailable ? videoString : noVideoString;
    }

    void OnVideoClicked() {
        if(OnRequestGetFreeCoinByVideo != null) {
          OnRequestGetFreeCoinByVideo();
        }
    }

    void OnTapjoyClicked() {
        if(OnRequestGetFreeCoinByTapjoy != null) {
            OnRequestGetFreeCoinByTapjoy();
        }
    }
    public void SetShopListFocusTo(ProductType type) {
        focusType = type;
        if (isStartInited) {
            switch (type) {
                case ProductType.CHIPS:
                    // Moves the layout by the negated anchored y of the section line. Focus types
                    // other than these two leave the scroll position unchanged.
                    dynamicHeightLayout.anchoredPosition = new Vector2(0, - CoinLine.anchoredPosition.y);
                    break;
                case ProductType.PREMIUM_CURRENCY:
                    dynamicHeightLayout.anchoredPosition = new Vector2(0, -SeaShellLine.anchoredPosition.y);
                    break;

            }
        }
        else {
            // The task repeats while it returns true, so returning !isStartInited keeps it alive
            // until Start has run, then applies the latest focusType once.
            MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddRepetableTask( ()=>{
                    if (isStartInited) {
                        SetShopListFocusTo(focusType);
                    }
                    return !isStartInited;
                });

        }


    }

    public void UpdateDailyItemTimer(long sec) {
        string timeString = GetTimeString(sec);
        ShopListDailyItemTitle.text = string.Format(LanguageManager.Instance.GetTextValue("ShopListTitle_DailyItem"), timeString);
    }

    /// <summary>
    /// Splits the seconds into hours, minutes and seconds and shows at most two non-zero units,
    /// larger first. For example, 3725 gives 1h 2mins (seconds dropped), 3605 gives 1h 5s, 125
    /// gives 2mins 5s and 0 gives 0s.
    /// </summary>
    protected string GetTimeString(float sec) {
        int h = Mathf.FloorToInt(sec / 60f / 60f);
        int mins = Mathf.FloorToInt((sec / 60f) % 60);
        int s = Mathf.FloorToInt((sec) % 60);
        if (h > 0) {
            if (mins > 0) {
                return string.Format("{0}h {1}mins", h, mins);
            }
            else if (s > 0) {
                return string.Format("{0}h {1}s", h, s);
            }
            return string.Format("{0}h", h);
        }
        else if (mins > 0) {
            if (s > 0) {
                return string.Format("{0}mins {1}s", mins, s);
            }
            else {
                return string.Format("{0}mins", mins);
            }
        }
        else {
            return string.Format("{0}s", s);
        }
    }

    /// <summary>
    /// The tooltip anchors to the daily grid; ShopController uses this for the daily-shop tooltip.
    /// </summary>
    public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state) => DailyItemGrid.GetLobbyTutorialAction(state);

    public void EnableScrollRect(bool flag)
    {
        // Enabling also raises OnShowShopPageEvent, which the controller uses for its daily
        // tooltip check; disabling raises nothing.
        scrollRectList.ForEach(scoll => scoll.enabled = flag);
        if (flag) {
            if (OnShowShopPageEvent != null) {
                OnShowShopPageEvent();
            }
        }
    }
}
