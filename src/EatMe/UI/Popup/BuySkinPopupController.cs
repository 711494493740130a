using BranoVex.InAppPurchase;
using BranoVex.Util;
using EatMe.Scripts.Util;
using EatMe.UI.Announcements;
using SmartLocalization;

namespace EatMe.UI.Popup
{
    /// <summary>
    /// Shop popup for a fish skin: on Yes the skin is bought, unless the player owns it already or
    /// cannot afford it.
    /// </summary>
    public class BuySkinPopupController : PopupViewController<BuySkinPopupController, BuySkinPopupView>
    {
        private ShopItem Item;

        protected override void Awake()
        {
            base.Awake();
            View.OnRequestBuyEvent += OnRequestBuySkin;
            View.OnRequestCloseEvent += Hide;
        }

        public void ShowBuySkinPopup(ShopItem item, bool canBuy)
        {
            Item = item;
            View.DisplayBuySkinPopup(item, canBuy);
            Show();
        }

        /// <summary>
        /// The popup closes first, so only the purchase or the message that follows is on screen.
        /// </summary>
        private void OnRequestBuySkin()
        {
            Hide();

            if (Item.IsSkinAlreadyPurchased())
            {
                Singleton<ServiceAnnouncements>.Instance.ShowAnnouncement(AnnouncementType.SKIN_ALREADY_OWNED,
                    string.Format(LanguageManager.Instance.GetTextValue(AnnouncementType.SKIN_ALREADY_OWNED.ToString()), Item.ItemName));
            }
            else if (Item.CanBuy())
            {
                MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(Item.ProductId, AcquireItemSource.BUY_SKIN);
            }
            else
            {
                PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup(Item.PriceCurrency, AcquireItemSource.NOT_ENOUGH_FOR_SKINS);
            }
        }
    }
}
