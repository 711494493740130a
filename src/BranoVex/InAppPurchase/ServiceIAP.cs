using System;
using System.Collections.Generic;
using System.Linq;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Purchase;
using Calleza.Enums;
using Calleza.Packets;
using EatMe.Scripts.Util;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.InAppPurchase
{
    /// <summary>
    /// The product catalogue and the purchase flow. A product paid with game currency is bought
    /// from the game server (CM_BUY_PRODUCT); any other goes to the platform store through
    /// IMobilePurchaseService, and a paid store purchase is then handed to the server
    /// (CM_STORE_PURCHASE). The purchase counts as done only when the server answers
    /// SM_PURCHASE_RESULT with success. The game's own service derives from this one and is the
    /// scene's object.
    /// </summary>
    public abstract class ServiceIAP : MonoSingleton<ServiceIAP>, IServiceIAP
    {
        /// <summary>
        /// The catalogue, filled by the game's service from the server's configuration.
        /// </summary>
        public List<AppProduct> Products { get; private set; }

        /// <summary>
        /// Raised whenever Products or their sale data change.
        /// </summary>
        public event Action OnProductsUpdated;

        private IMobilePurchaseService mobilePurchaseService;

        protected override void Awake()
        {
            base.Awake();

            Products = new List<AppProduct>();

            mobilePurchaseService = new StorePurchaseService();
            mobilePurchaseService.OnSuccessfulPurchase += OnStorePurchasePaid;

            Server.INSTANCE.RegisterPacketListeners(this);
        }

        protected void BroadcastProductsUpdated()
        {
            if (OnProductsUpdated != null)
            {
                OnProductsUpdated();
            }
        }

        public virtual void PurchaseConsumableProduct(string productId)
        {
            AppProduct product = Products.FirstOrDefault(p => p.productId == productId);
            if (product == null)
            {
                Debug.LogErrorFormat("PurchaseConsumableProduct: product {0} is not in the catalogue", productId);
                return;
            }

            if (IsPaidWithGameCurrency(product))
            {
                Server.INSTANCE.SendPacket(new CM_BUY_PRODUCT { productId = productId });
            }
            else
            {
                mobilePurchaseService.PurchaseConsumableProduct(productId);
            }
        }

        /// <summary>
        /// Records where the purchase flow started, then buys the product.
        /// </summary>
        public void PurchaseConsumableProduct(string productId, Enum source)
        {
            SetPurchaseSource(source);
            PurchaseConsumableProduct(productId);
        }

        /// <summary>
        /// Managed products (bought once, such as removing ads) are always store products.
        /// </summary>
        public virtual void PurchaseManagedProduct(string productId)
        {
            mobilePurchaseService.PurchaseManagedProduct(productId);
        }

        /// <summary>
        /// The store reports each restored product as a paid purchase while RestorePurchases runs.
        /// </summary>
        public void RestorePurchases()
        {
            mobilePurchaseService.RestorePurchases();
            OnRestorePurchaseDone();
        }

        public abstract void SetPurchaseSource(Enum value);

        public abstract string GetPurchaseRefSource();

        protected abstract void OnSuccessfulPurchase(string productId);

        protected abstract void OnRestorePurchaseDone();

        private static bool IsPaidWithGameCurrency(AppProduct product)
        {
            return product.MarketType == MarketType.PREMIUM_CURRENCY_STORE || product.MarketType == MarketType.DAILY_CHIPS_STORE;
        }

        private void OnStorePurchasePaid(string productId)
        {
            Server.INSTANCE.SendPacket(new CM_STORE_PURCHASE { productId = productId });
        }

        [PacketListener]
        private void OnReceivePurchaseResult(SM_PURCHASE_RESULT result)
        {
            if (result.success)
            {
                OnSuccessfulPurchase(result.productId);
            }
            else
            {
                Debug.LogWarningFormat("Purchase of {0} was refused by the server", result.productId);
            }
        }
    }
}
