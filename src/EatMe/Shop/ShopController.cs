/*
 * Connects a shop view to the game services. SetView subscribes to the view's purchase, free-coin
 * and page-shown events, and to the player's currency updates. SetShopItems and SetDailyItems
 * cache the item lists and push them to the view. Each purchase request is routed by the IAP
 * product's market and product type: to the daily-shop purchase, to one of several confirmation
 * popups, or to a consumable in-app purchase. Currency changes re-send the cached lists to the
 * view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Ads;
using EatMe.Config;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Popup;
using EatMe.Scripts.Util;
using EatMe.Tapjoy;
using EatMe.Tutorial;
using EatMe.UI.Lobby_2_0;
using EatMe.UI.Popup;
using Calleza.Enums;
using BranoVex.InAppPurchase;
using BranoVex.Util;

namespace EatMe.Shop
{
    /// <summary>
    /// ShopItems and DailyItems stay null until SetShopItems and SetDailyItems run, which is why
    /// UpdateShopItems and LobbyTutorial check them for null.
    /// </summary>
    public class ShopController {
        private IShopView view;
        private List<ShopItem> ShopItems;
        private List<DailyShopItem> DailyItems;

        /// <summary>
        /// Must run before SetShopItems, SetDailyItems and the other forwarding methods, since they
        /// all dereference view. Handlers are added and never removed, so a second call would
        /// subscribe every handler twice.
        /// </summary>
        internal void SetView(IShopView view) {
            this.view = view;
            view.OnRequestPurchaseItem += OnRequestPurchaseItem;
            view.OnRequestGetFreeCoinByTapjoy += ShowTapjoyOfferWall;
            // The ads service gets OnSuccessfullyShownVideoAd as its callback, so the
            // watched-video event is only sent from that callback.
            view.OnRequestGetFreeCoinByVideo += () => { MonoSingleton<AdsService>.Instance.ShowRewardableVideoAd( OnSuccessfullyShownVideoAd);};
            view.OnShowShopPageEvent += OnShowShopPage;

			// A change in any of the three balances re-pushes the cached lists, so the view can
			// redraw price colours and buttons against the new balance.
			Singleton<PlayerGameDataService>.Instance.OnPlayerPremiumCurrencyUpdated += UpdateShopItems;
			Singleton<PlayerGameDataService>.Instance.OnPlayerCoinUpdated += UpdateShopItems;
			Singleton<PlayerGameDataService>.Instance.OnPlayerTicketUpdated += UpdateShopItems;
        }

        void OnShowShopPage() {
            LobbyTutorial();
        }

        void UpdateShopItems() {
			// These null checks cover currency updates that arrive before either list has been
			// set.
			if (DailyItems != null) {
				this.view.UpdateDailyItems(DailyItems.ToArray());
			}
			if (ShopItems != null) {
				this.view.UpdateItems(ShopItems.ToArray());
			}
        }
        void OnSuccessfullyShownVideoAd() {
            Singleton<ShopService>.Instance.SendSuccessfulVideoAdWatchedEvent();
        }
        void ShowTapjoyOfferWall() {
           Singleton<TapjoyService>.Instance.ShowOfferWall();
        }

        void OnRequestPurchaseItem(string productId) {
            // First throws if the id is not among the IAP products. The daily-market check comes
            // before the product-type checks, so a daily product of any type goes through
            // BuyProduct instead of a popup.
            var product = MonoSingleton<ServiceIAP>.Instance.Products.First(p => p.productId == productId);
            if (product.MarketType == MarketType.DAILY_CHIPS_STORE) {
                var item = DailyItems.FirstOrDefault (dailyItem => dailyItem.ProductId == productId);
                BuyProduct(item);
            }
            else if(product.ProductType == ProductType.CHEST) {
                // Chests use the IAP product's own item id and cost rather than a cached ShopItem.
                PopupController<BuyShopItemPopupController>.Instance.ShowBuyPremiumShopItem(productId, product.ItemId, product.Cost);
            }
            else if (product.ProductType == ProductType.CHIPS ||
                     product.ProductType == ProductType.PREMIUM_CURRENCY) {
                var item = ShopItems.FirstOrDefault(i => i.ProductId == productId);
                PopupController<BuyCurrencyPopupController>.Instance.ShowBuyCurrencyPopup(item);
            }
            else if(product.ProductType == ProductType.SKIN) {
                var item = ShopItems.FirstOrDefault (i=> i.ProductId == productId);
                PopupController<BuySkinPopupController>.Instance.ShowBuySkinPopup(item, item.CanBuy());
            }

            else if(product.ProductType == ProductType.ITEM) {
                var item = ShopItems.FirstOrDefault (i => i.ProductId == productId);
                PopupController<BuyDailyItemPopupController>.Instance.ShowBuyDailyItemPopup(item, item.CanBuy());
            }
            else {
                // Any product type not handled above is bought directly as a consumable in-app
                // purchase.
                MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(productId);
            }
        }


        public void SetShopItems(ShopItem [] items) {
            ShopItems = items.ToList ();
            this.view.UpdateItems(items);
        }

        public void SetDailyItems(DailyShopItem [] items) {
            DailyItems = items.ToList ();
            this.view.UpdateDailyItems(items);
            // Removes every shop item whose ProductId equals a daily item's id (ordinal
            // CompareTo), then re-pushes the shortened list so that product shows only in the
            // daily grid. ShopItems must already be set.
            DailyItems.ForEach(dailyItem => ShopItems.RemoveAll(item => item.ProductId.CompareTo(dailyItem.ProductId) == 0));
            SetShopItems(ShopItems.ToArray ());

            // The tooltip check runs here only while the shop page is current; otherwise it waits
            // for OnShowShopPage.
            if (Singleton<LobbyController>.Instance.currentPage == PageType.SHOP) {
                LobbyTutorial();
            }
        }

        public void SetShopListFocusTo(ProductType type) {
            view.SetShopListFocusTo(type);
        }

        /// <summary>
        /// Returns null when no skin item has this ItemId.
        /// </summary>
        public ShopItem GetFishSkinShopItem(int skinId) {
            Debug.Log("====>SHOP ITEM HAS Skins ?? " + ShopItems.Any(x => x.itemType == ProductType.SKIN));
            return ShopItems.FirstOrDefault(
                item => item.itemType == ProductType.SKIN && item.ItemId == skinId);
        }

        public void UpdateDailyItemTimer(long sec) {
            this.view.UpdateDailyItemTimer(sec);
        }

        void LobbyTutorial() {
            // The tooltip appears only after at least one daily item reports CanBuy false, and the
            // preference is then set to true so later checks are skipped.
            if (!MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.DAILY_SHOP_TOOLTIP)) {
                if (DailyItems != null) {
                    if (DailyItems.Any(item => !item.CanBuy())) {
                        // some items already bought
                        Singleton<TooltipService>.Instance.ShowTooltip(view.GetLobbyTutorialAction(LobbyTutorialState.DAILY_SHOP_TOOLTIP));
                        MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.DAILY_SHOP_TOOLTIP, true);
                    }
                }
            }
        }

        private void BuyProduct(ShopItem item)
        {
            // An affordable item goes to the shop service; otherwise a popup names the item's
            // price currency.
            if (item.IsEnoughPrice) {
                Singleton<ShopService>.Instance.BuyDailyShopItem (item.ProductId);
            } else {
                PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup(item.PriceCurrency, BranoVex.InAppPurchase.AcquireItemSource.NOT_ENOUGH_FOR_ITEMS);
            }
        }
    }
}
