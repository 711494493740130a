// Part of the stand-in for the game's servers: the shop. A product paid with game currency
// (CM_BUY_PRODUCT) is checked against the account's currency and paid for; a store product the
// client reports paid (CM_STORE_PURCHASE) is delivered; today's daily shop sells each of its
// products once a day; a fully watched video gives shells up to the settings' daily limit; a
// Tapjoy giveaway gives its coins. Sales of the data file apply to the product they name. An
// online account whose day changes gets the renewed daily shop.
using System;
using System.Linq;
using System.Threading;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    public partial class Game
    {
        /// <summary>Checks each second for online accounts whose shop day is over.</summary>
        private Timer shopDayTimer;

        [OnAuthed]
        private void SendDailyShop(Connection connection)
        {
            connection.Send(DailyShop(connection.Account));
            shopDayTimer = shopDayTimer ?? new Timer(_ => { lock (Sync) RenewDailyShops(); }, null, 1000, 1000);
        }

        private void RenewDailyShops()
        {
            foreach (var connection in OnlineConnections.Where(c => c.Account.ShopDay != DateTime.Today))
            {
                connection.Send(DailyShop(connection.Account));
            }
        }

        /// <summary>Every product of the DAILY_CHIPS_STORE market is on offer each day, until midnight.</summary>
        public SM_DAILY_SHOP DailyShop(Account account)
        {
            StartShopDay(account);
            var ids = Data.ProductPackets().Where(p => p.marketType == MarketType.DAILY_CHIPS_STORE).Select(p => p.productId).ToArray();
            return new SM_DAILY_SHOP
            {
                productIds = ids,
                bought = ids.Select(account.DailyBought.Contains).ToArray(),
                refreshTimeLeftSec = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds,
            };
        }

        [PacketHandler]
        private void OnBuyProduct(Connection connection, CM_BUY_PRODUCT packet)
        {
            var account = connection.Account;
            StartShopDay(account);
            var product = Data.ProductPackets().FirstOrDefault(p => p.productId == packet.productId);
            var daily = product != null && product.marketType == MarketType.DAILY_CHIPS_STORE;
            var sale = product != null ? Sale(product) : null;
            var cost = sale != null && sale.newCost > 0 ? sale.newCost : product != null ? product.cost : 0;
            var withCoins = product != null && (CurrencyType)Enum.Parse(typeof(CurrencyType), product.currency, true) == CurrencyType.COIN;
            var ok = product != null && (daily || product.marketType == MarketType.PREMIUM_CURRENCY_STORE)
                && !(daily && account.DailyBought.Contains(product.productId)) && Deliverable(product)
                && (withCoins ? account.Coins : account.PremiumCurrency) >= cost;
            if (ok)
            {
                if (withCoins)
                {
                    account.Coins -= cost;
                    connection.Send(new SM_CHIPS_UPDATED { chips = account.Coins });
                }
                else
                {
                    account.PremiumCurrency -= cost;
                    connection.Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.PremiumCurrency });
                }
                Deliver(connection, product);
                if (daily)
                {
                    account.DailyBought.Add(product.productId);
                    connection.Send(DailyShop(account));
                }
            }
            connection.Send(new SM_PURCHASE_RESULT { productId = packet.productId, success = ok });
        }

        /// <summary>There is no receipt to check: the client's word that the store was paid is taken.</summary>
        [PacketHandler]
        private void OnStorePurchase(Connection connection, CM_STORE_PURCHASE packet)
        {
            var product = Data.ProductPackets().FirstOrDefault(p => p.productId == packet.productId);
            var ok = product != null && product.marketType != MarketType.PREMIUM_CURRENCY_STORE
                && product.marketType != MarketType.DAILY_CHIPS_STORE && Deliverable(product);
            if (ok)
            {
                Deliver(connection, product);
            }
            connection.Send(new SM_PURCHASE_RESULT { productId = packet.productId, success = ok });
        }

        [PacketHandler]
        private void OnWatchedVideo(Connection connection, CM_WATCHED_VIDEO packet)
        {
            var account = connection.Account;
            StartShopDay(account);
            if (account.VideosWatched >= Data.settings.watchingVideoDailyLimit)
            {
                return;
            }
            account.VideosWatched++;
            account.PremiumCurrency += Data.settings.shellsForWatchingVideo;
            connection.Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.PremiumCurrency });
        }

        [PacketHandler]
        private void OnTapjoyGiveaway(Connection connection, CM_TAPJOY_GIVEAWAY packet)
        {
            if (packet.count <= 0)
            {
                return;
            }
            connection.Account.Coins += packet.count;
            connection.Send(new SM_CHIPS_UPDATED { chips = connection.Account.Coins });
        }

        private void StartShopDay(Account account)
        {
            if (account.ShopDay != DateTime.Today)
            {
                account.ShopDay = DateTime.Today;
                account.DailyBought.Clear();
                account.VideosWatched = 0;
            }
        }

        /// <summary>Only a sale naming the product; the client attaches group sales to one product of the group only.</summary>
        private SalePacketData Sale(PurchaseConfigurationPacketData product)
        {
            return Data.sales.FirstOrDefault(s => s.saleType == SaleType.PRODUCT_ID && s.productId == product.productId);
        }

        private static bool Deliverable(PurchaseConfigurationPacketData product)
        {
            return product.productType == ProductType.CHIPS || product.productType == ProductType.PREMIUM_CURRENCY
                || product.productType == ProductType.ITEM || product.productType == ProductType.NO_ADS
                || product.productType == ProductType.SKIN;
        }

        /// <summary>
        /// Currency packs give their amount times the sale's multiplier; an item product gives the
        /// common item template of its item id (item id * 10), as the client counts ticket 3000 as
        /// item 30000; no-ads hides the ads.
        /// </summary>
        private void Deliver(Connection connection, PurchaseConfigurationPacketData product)
        {
            var account = connection.Account;
            var sale = Sale(product);
            var amount = (int)Math.Round(product.amount * (sale != null && sale.countMod > 0 ? sale.countMod : 1));
            switch (product.productType)
            {
                case ProductType.CHIPS:
                    account.Coins += amount;
                    connection.Send(new SM_CHIPS_UPDATED { chips = account.Coins });
                    break;
                case ProductType.PREMIUM_CURRENCY:
                    account.PremiumCurrency += amount;
                    connection.Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.PremiumCurrency });
                    break;
                case ProductType.ITEM:
                    var itemId = (short)(product.itemId * 10);
                    short count;
                    account.Items.TryGetValue(itemId, out count);
                    account.Items[itemId] = (short)(count + amount);
                    connection.Send(new SM_ITEM_INFO { itemId = itemId, amount = account.Items[itemId] });
                    break;
                case ProductType.SKIN:
                    GiveSkin(connection, (sbyte)product.productExtraVal, (sbyte)product.productExtraVal2);
                    break;
                case ProductType.NO_ADS:
                    account.DisplayAds = false;
                    connection.Send(new SM_HIDE_ADS());
                    break;
            }
        }
    }
}
