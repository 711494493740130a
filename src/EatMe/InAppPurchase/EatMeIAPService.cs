/*
 * Adds this game's product catalog and purchase handling on top of ServiceIAP. The server fills
 * the Products list through SM_PURCHASES_CONFIGURATION, and the sales packets attach or clear sale
 * data on those products; each change ends in BroadcastProductsUpdated. The first purchase
 * configuration is kept and replayed into the catalog whenever GameStateService reports LOBBY or
 * TABLE, which also sends skin prices to the fish collection. Callers set the purchase source with
 * SetPurchaseSource before buying, and that source tags the analytics logged at purchase start and
 * on success, where the effect of the purchase is chosen by product type.
 */
using System;
using EatMe;
using BranoVex.Util;
using BranoVex.InAppPurchase;
using UnityEngine;
using System.Linq;
using BranoVex.Network.Packets;
using Calleza.Packets;
using Calleza.Enums;
using BranoVex.Network;
using BranoVex.Network.Event;
using EatMe.Scripts.GameData;
using EatMe.Analytics;
using EatMe.GameState;
using SmartLocalization;
using TapjoyUnity;
using Debug = BranoVex.Util.Debug;

namespace EatMe.InAppPurchase 
{
    public class EatMeIAPService : ServiceIAP
    {

        public const string DISABLE_ADS_PRODUCT = "com.callezagames.eatme.diableads";
        private AppProduct DisableAdsProduct; 

        /// <summary>
        /// Used for analytics until SetPurchaseSource replaces it.
        /// </summary>
        private AcquireItemSource purchaseSource = AcquireItemSource.BOTTOM_BAR_SHOP;

        /// <summary>
        /// Only the first configuration received is kept here; later ones update Products but not
        /// this field.
        /// </summary>
        private SM_PURCHASES_CONFIGURATION sm_purchase_configuration;
        
        protected override void Awake()
        {
            base.Awake();

            DisableAdsProduct = new AppProduct(DISABLE_ADS_PRODUCT);
            // A product with the fixed id above, typed NO_ADS so that a successful purchase of it
            // goes to RemoveAds.
            DisableAdsProduct.ProductType = ProductType.NO_ADS;

            Server.INSTANCE.RegisterPacketListeners(this);

            // Needs the GameStateService singleton to be reachable during Awake; state changes
            // then drive InitPurchaseConfig.
            Singleton<GameStateService>.Instance.OnGameStateUpdated += InitPurchaseConfig;
        }
        
        protected override void OnSuccessfulPurchase(string productId)
        {
            // An unknown product id still logs the referral event, but it grants nothing and
            // reports nothing to Tapjoy.
            AppProduct successProduct = Products.FirstOrDefault(item => item.productId == productId);

            Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(Calleza.Enums.ClientAnalyticEvent.PURCHASE_REFERRAL_LOCATION,purchaseSource);

            if (successProduct != null)
            {
                // NO_ADS disables ads, CHIPS shows a coin popup and logs coins and shells,
                // PREMIUM_CURRENCY only logs a shell increase, and any other type logs a shell
                // decrease.
                switch (successProduct.ProductType)
                {
                    case ProductType.NO_ADS:
                        RemoveAds();
                        break;
                    case ProductType.CHIPS:
                        AddCoin(successProduct.Amount);

                        Singleton<AnalyticsService>.Instance.LogIncreaseCoins(successProduct.Amount, purchaseSource.ToString(),successProduct.NameForDisplay);
                        Singleton<AnalyticsService>.Instance.LogDecreaseShells(successProduct.Amount, successProduct.ProductType.ToString(),successProduct.NameForDisplay);
                        break;
                    case ProductType.PREMIUM_CURRENCY:
                        Singleton<AnalyticsService>.Instance.LogIncreaseShells(successProduct.Amount, purchaseSource.ToString(),successProduct.NameForDisplay);
                        break;
                    default:
                        Singleton<AnalyticsService>.Instance.LogDecreaseShells(successProduct.Amount, successProduct.ProductType.ToString(),successProduct.NameForDisplay);
                        break;
                }
                ReportTapjoyEvent(successProduct);
            }
        }

        void ReportTapjoyEvent(AppProduct product)
        {
            if(product != null)
            {
                // Cost is reported in hundredths, so a Cost of 499 is tracked as 4.99 in the
                // product's currency.
                TapjoyUnity.Tapjoy.TrackPurchase (product.productId, product.Currency, product.Cost/100f, null);
            }
        }

        public override void SetPurchaseSource (Enum value)
        {
            // Expects an AcquireItemSource value; it applies to every purchase until it is set
            // again.
            purchaseSource = (AcquireItemSource)value;
        }

        public override void PurchaseConsumableProduct (string productId)
        {
            // The base call starts the purchase; the shell decrease for non-premium products is
            // logged at that point, before any success callback.
            base.PurchaseConsumableProduct (productId);
            AppProduct product = Products.FirstOrDefault(p => p.productId == productId);
            if (product!=null && product.ProductType != ProductType.PREMIUM_CURRENCY)
                Singleton<AnalyticsService>.Instance.LogDecreaseShells(product.Amount,purchaseSource.ToString(),product.productId);

        }

        public override string GetPurchaseRefSource()
        {
            return purchaseSource.ToString();
        }

        protected override void OnRestorePurchaseDone()
        {
            PopupController<GenericPopupController>.Instance.ShowMessage(LanguageManager.Instance.GetTextValue("GenericPopup_RestorePurchaseTitle"),
                LanguageManager.Instance.GetTextValue("GenericPopup_RestorePurchaseMessage"),
                LanguageManager.Instance.GetTextValue("Button_Ok"));

            Debug.Log("Purchase restored!");
        }

        private void RemoveAds()
        {
            PopupController<GenericPopupController>.Instance.ShowMessage(LanguageManager.Instance.GetTextValue("Lobby_PurchaseRemoveAdsTitle"),
                LanguageManager.Instance.GetTextValue("Lobby_PurchaseRemoveAdsMessage"),
                LanguageManager.Instance.GetTextValue("Button_Ok"));

            GameDataContainer.AdsEnabled = false;
        }

        private void AddCoin(int amount)
        {
            ShowPurchaseCurrencySuccessPopup(amount, CurrencyType.COIN);
        }

        private void ShowPurchaseCurrencySuccessPopup(int amount, CurrencyType currency)
        {
            PopupController<GenericPopupController>.Instance.ShowMessage(LanguageManager.Instance.GetTextValue("IAP_PurchaseCurrencySuccessTitle"),
                string.Format(LanguageManager.Instance.GetTextValue("IAP_PurchaseCurrencySuccessMessage"), amount,
                    LanguageManager.Instance.GetTextValue(currency.ToString())),
                LanguageManager.Instance.GetTextValue("Button_Ok"));
        }

        [PacketListener()]
        private void OnReceivePurchaseData (SM_PURCHASES_CONFIGURATION purchaseConfig)
        {
            Debug.Log ("===>SM_PURCHASES_CONFIGURATION :: ");
            if(sm_purchase_configuration == null)
            {
                sm_purchase_configuration = purchaseConfig;
            }

            // Products named in the new configuration are dropped first, so they are rebuilt from
            // fresh objects; ones not named stay in the list.
            Products.RemoveAll(p => purchaseConfig.purchaseConfiguration.Any(pNew => pNew.productId == p.productId));

            purchaseConfig.purchaseConfiguration.ToList().ForEach(data =>
            {
                // After the removal above, this lookup only finds a product when the configuration
                // lists the same id more than once; the later entry then re-initializes the same
                // object.
                AppProduct product = Products.FirstOrDefault(item => item.productId == data.productId);

                if (product == null)
                {
                    product = new AppProduct(data.productId);
                    Products.Add(product);
                }

                product.InitProduct(data);
            });

            // Listeners are notified once, after the whole configuration has been applied.
            BroadcastProductsUpdated();
        }

        [PacketListener()]
        private void OnReceiveSaleData(SM_SALES_CONFIGURATION saleConfig)
        {
            Debug.Log("#sale config: "+saleConfig.sales.Count());
            foreach (SalePacketData sale in saleConfig.sales)
            {
                // The target product is chosen by sale type; for the ALL_* types, only the last
                // matching product in the list receives the sale data.
                AppProduct catalogProduct = GetProductOnSale (sale.saleType, sale.productId);
                if (catalogProduct != null)
                {
                    catalogProduct.SetSaleData (sale);
                }
                else
                    Debug.LogWarningFormat("SM_SALES_CONFIGURATION product not found : {0}",sale.productId);

            }
            // Sent once, even if some sales matched no product.
            BroadcastProductsUpdated();
        }

        [PacketListener()]
        private void OnReceiveUnlockSale(SM_UNLOCKED_SALE unlockSale)
        {
            // An unlocked sale is matched only by product id, whatever its sale type.
            AppProduct catalogProduct = Products.FirstOrDefault(p => p.productId == unlockSale.sale.productId);

            if (catalogProduct != null)
            {
                catalogProduct.SetSaleData (unlockSale.sale);
                BroadcastProductsUpdated();
            }
            else
                Debug.LogWarningFormat("SM_UNLOCKED_SALE product not found : {0}",unlockSale.sale.productId);
        }

        [PacketListener()]
        private void OnReceiveRemoveSale(SM_REMOVE_SALE removeSale)
        {
            // Only the first product carrying this sale id is affected; setting SaleId to 0 means
            // it no longer matches that sale.
            AppProduct catalogProduct = Products.FirstOrDefault(p => p.SaleId == removeSale.saleId);

            if (catalogProduct != null)
            {
                catalogProduct.SaleId = 0;
                BroadcastProductsUpdated();
            }
            else
                Debug.LogWarningFormat("SM_REMOVE_SALE product not found : {0}",removeSale.saleId);
        }
        
        /// <summary>
        /// productId is used only for PRODUCT_ID; the other types pick a product by its
        /// ProductType.
        /// </summary>
        private AppProduct GetProductOnSale(SaleType type, string productId = "")
        {
            switch(type)
            {
                case SaleType.PRODUCT_ID:
                    return Products.FirstOrDefault(p => p.productId == productId);
                case SaleType.ALL_CHEST_PACKS:
                    return Products.LastOrDefault(p => p.ProductType == ProductType.CHEST);
                case SaleType.ALL_CHIPS_PACKS:
                    return Products.LastOrDefault(p => p.ProductType == ProductType.CHIPS);
                case SaleType.ALL_GOLD_PACKS:
                    return Products.LastOrDefault(p => p.ProductType == ProductType.PREMIUM_CURRENCY);
                case SaleType.ALL_SKIN_PACKS:
                    return Products.LastOrDefault(p => p.ProductType == ProductType.SKIN);
                default:
                    // Unknown types return null, and the caller then logs a not-found warning.
                    Debug.LogError("SaleType:" + type + " not valid");
                    return null;
            }
        }

        private void InitPurchaseConfig(Calleza.Enums.GameState state)
        {
            // Other states are ignored. Unlike OnReceivePurchaseData, this keeps existing products
            // and re-initializes them in place from the stored configuration.
            if (state == Calleza.Enums.GameState.LOBBY || state == Calleza.Enums.GameState.TABLE)
            {
                sm_purchase_configuration.purchaseConfiguration.ToList().ForEach(data =>
                {
                    AppProduct product = Products.FirstOrDefault(item => item.productId == data.productId);

                    if (product == null)
                    {
                        product = new AppProduct(data.productId);
                        Products.Add(product);
                    }

                    product.InitProduct(data);

                    if (product.ProductType == ProductType.SKIN)
                    {
                        // For skins, the two extra values carry the skin id and tier, which are
                        // sent to the fish collection together with the product cost.
                        short skinId = data.productExtraVal;
                        short skinTier = data.productExtraVal2;
                        Singleton<EatMe.FishCollection.FishCollectionService>.Instance.UpdateFishSkinInfo((sbyte)skinId, skinTier, product.Cost);
                    }

                    // Runs inside the loop, so listeners are notified once per configuration
                    // entry.
                    BroadcastProductsUpdated();

                });
            }
        }


    }
}
