using Calleza.Enums;
using Calleza.Packets;

namespace BranoVex.InAppPurchase
{
    /// <summary>
    /// One product of the catalogue, as the server configures it, with the sale that currently
    /// applies to it.
    /// </summary>
    public class AppProduct
    {
        public string productId;

        public ProductType ProductType;
        public MarketType MarketType;
        public int ItemId;
        public int Amount;
        /// <summary>
        /// In cents for a store product (499 is 4.99), in whole units of the game currency
        /// otherwise.
        /// </summary>
        public int Cost;
        /// <summary>
        /// An ISO currency code such as "USD" for a store product; the name of the game currency
        /// otherwise.
        /// </summary>
        public string Currency;
        public string NameForDisplay;

        /// <summary>
        /// The id of the running sale; 0 means the product is not on sale, and the sale values
        /// below are then ignored.
        /// </summary>
        public int SaleId;

        private int saleCost;
        private float saleCountMod = 1;

        public AppProduct(string productId)
        {
            this.productId = productId;
        }

        private bool IsOnSale
        {
            get { return SaleId != 0; }
        }

        /// <summary>
        /// The sale price, or 0 when there is no sale or the sale keeps the price.
        /// </summary>
        public int SaleCost
        {
            get { return IsOnSale ? saleCost : 0; }
        }

        /// <summary>
        /// The amount multiplier of the sale; 1 when there is no sale.
        /// </summary>
        public float CountMod
        {
            get { return IsOnSale ? saleCountMod : 1; }
        }

        public void InitProduct(PurchaseConfigurationPacketData data)
        {
            ProductType = data.productType;
            MarketType = data.marketType;
            ItemId = data.itemId;
            Amount = data.amount;
            Cost = data.cost;
            Currency = data.currency;
            NameForDisplay = data.nameForDisplay;
        }

        public void SetSaleData(SalePacketData sale)
        {
            SaleId = sale.saleId;
            saleCost = sale.newCost;
            saleCountMod = sale.countMod > 0 ? sale.countMod : 1;
        }
    }
}
