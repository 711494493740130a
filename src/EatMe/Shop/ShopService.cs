using System;
using System.Linq;
using BranoVex.InAppPurchase;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.GameOver;
using EatMe.Scripts.Util;
using UnityEngine;

namespace EatMe.Shop
{
    /// <summary>
    /// The shop's data side: turns the IAP catalogue into shop items, keeps today's daily shop and
    /// its countdown, and feeds both to the lobby shop page through ShopController.
    /// </summary>
    public class ShopService : Singleton<ShopService>
    {
        private const long DAILY_TIMER_INTERVAL_MS = 1000;

        /// <summary>
        /// There is no shell shop on WebGL: purchases need a platform store.
        /// </summary>
        public static bool IsShopSupported
        {
            get { return Application.platform != RuntimePlatform.WebGLPlayer; }
        }

        private readonly ShopController controller = new ShopController();
        private bool hasView;
        private ServiceIAP listenedCatalogue;

        private ShopItem[] shopItems;
        private DailyShopItem[] dailyItems;
        private SM_DAILY_SHOP dailyShop;

        private long dailyTimeLeftSec;
        private RepeatableTask dailyTimerTask;

        protected override void OnInitialized()
        {
            base.OnInitialized();
            Server.INSTANCE.RegisterPacketListeners(this);
            ListenToCatalogue();
        }

        public void RegisterShopView(IShopView view)
        {
            controller.SetView(view);
            hasView = true;
            ListenToCatalogue();
            RefreshView();
            controller.UpdateDailyItemTimer(dailyTimeLeftSec);
        }

        public void SetShopListFocusTo(ProductType type)
        {
            if (hasView)
            {
                controller.SetShopListFocusTo(type);
            }
        }

        /// <summary>
        /// Null while the shop page does not exist yet or no skin item has that id.
        /// </summary>
        public ShopItem GetFishSkinShopItem(int skinItemId)
        {
            return hasView ? controller.GetFishSkinShopItem(skinItemId) : null;
        }

        public void BuyDailyShopItem(string productId)
        {
            var iap = MonoSingleton<ServiceIAP>.Instance;
            iap.SetPurchaseSource(AcquireItemSource.DAILY_SHOP);
            iap.PurchaseConsumableProduct(productId);
        }

        /// <summary>
        /// The server rewards a fully watched video with shells, up to its daily limit.
        /// </summary>
        public void SendSuccessfulVideoAdWatchedEvent()
        {
            Server.INSTANCE.SendPacket(new CM_WATCHED_VIDEO());
        }

        /// <summary>
        /// The IAP service is a scene object that may wake after this service, so the catalogue
        /// is looked for again whenever the shop is used.
        /// </summary>
        private void ListenToCatalogue()
        {
            if (listenedCatalogue != null)
            {
                return;
            }
            listenedCatalogue = MonoSingleton<ServiceIAP>.Instance;
            if (listenedCatalogue != null)
            {
                listenedCatalogue.OnProductsUpdated += OnProductsUpdated;
                OnProductsUpdated();
            }
        }

        private void OnProductsUpdated()
        {
            var products = listenedCatalogue.Products;
            if (products == null)
            {
                return;
            }

            // Daily products are sold only through the daily shop, and the no-ads product has no
            // shop entry.
            shopItems = products
                .Where(p => p.MarketType != MarketType.DAILY_CHIPS_STORE && p.ProductType != ProductType.NO_ADS)
                .Select(p => FillShopItem(new ShopItem(), p))
                .ToArray();
            Singleton<ServiceGameOver>.Instance.UpdateShopItemList(shopItems);

            RebuildDailyItems();
            RefreshView();
        }

        [PacketListener]
        private void OnReceiveDailyShop(SM_DAILY_SHOP packet)
        {
            dailyShop = packet;
            ListenToCatalogue();
            RebuildDailyItems();
            RefreshView();
            StartDailyTimer(packet.refreshTimeLeftSec);
        }

        private void RebuildDailyItems()
        {
            if (dailyShop == null || listenedCatalogue == null || listenedCatalogue.Products == null)
            {
                return;
            }

            dailyItems = dailyShop.productIds
                .Select((productId, index) => new { product = listenedCatalogue.Products.FirstOrDefault(p => p.productId == productId), index })
                .Where(entry => entry.product != null)
                .Select(entry =>
                {
                    var item = (DailyShopItem)FillShopItem(new DailyShopItem(), entry.product);
                    item.IsBought = entry.index < dailyShop.bought.Length && dailyShop.bought[entry.index];
                    return item;
                })
                .ToArray();
        }

        private void RefreshView()
        {
            if (!hasView || shopItems == null)
            {
                return;
            }

            // The controller drops daily products from the regular list, so the regular list goes
            // first.
            controller.SetShopItems(shopItems);
            if (dailyItems != null)
            {
                controller.SetDailyItems(dailyItems);
            }
        }

        private void StartDailyTimer(long timeLeftSec)
        {
            dailyTimeLeftSec = timeLeftSec;
            if (hasView)
            {
                controller.UpdateDailyItemTimer(dailyTimeLeftSec);
            }

            if (dailyTimerTask == null)
            {
                dailyTimerTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(TickDailyTimer, DAILY_TIMER_INTERVAL_MS);
            }
        }

        /// <summary>
        /// Counts down once a second and stops at zero; the server sends the renewed daily shop.
        /// </summary>
        private bool TickDailyTimer()
        {
            dailyTimeLeftSec = Math.Max(0, dailyTimeLeftSec - 1);
            if (hasView)
            {
                controller.UpdateDailyItemTimer(dailyTimeLeftSec);
            }
            if (dailyTimeLeftSec <= 0)
            {
                dailyTimerTask = null;
                return false;
            }
            return true;
        }

        private static ShopItem FillShopItem(ShopItem item, AppProduct product)
        {
            bool paidWithGameCurrency = product.MarketType == MarketType.PREMIUM_CURRENCY_STORE || product.MarketType == MarketType.DAILY_CHIPS_STORE;
            // Store prices come in cents; game-currency prices in whole units.
            float priceUnit = paidWithGameCurrency ? 1f : 100f;

            item.ProductId = product.productId;
            item.itemType = product.ProductType;
            item.ItemId = product.ItemId;
            item.ItemExtraValue = Mathf.RoundToInt(product.Amount * product.CountMod);
            item.ItemName = product.NameForDisplay;
            item.ItemPrice = product.Cost / priceUnit;
            item.NewPrice = product.SaleCost / priceUnit;
            item.CountMod = product.CountMod;
            item.PriceCurrency = paidWithGameCurrency ? GameCurrency(product.Currency) : CurrencyType.REAL_MONEY;
            return item;
        }

        /// <summary>
        /// A game-currency product names its currency by the CurrencyType name; shells are the
        /// premium currency the shop sells most.
        /// </summary>
        private static CurrencyType GameCurrency(string currency)
        {
            CurrencyType type;
            if (!string.IsNullOrEmpty(currency) && Enum.TryParse(currency, true, out type))
            {
                return type;
            }
            return CurrencyType.DIAMOND;
        }
    }
}
