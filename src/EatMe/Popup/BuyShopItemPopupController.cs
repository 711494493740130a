/*
 * Confirms buying a fish-tank item with premium currency. ShowBuyPremiumShopItem records the
 * product id, subscribes to the view's events, checks the player's premium balance against the
 * cost and shows the popup. Closing or buying unsubscribes again, and buying either starts the
 * consumable in-app purchase or opens the not-enough-diamonds popup.
 */
using UnityEngine;
using BranoVex.Util;
using BranoVex.InAppPurchase;
using Calleza.Packets;
using EatMe.GameData;
using Calleza.Enums;
using EatMe.Scripts.Util;
using EatMe.FishBowl;
using BranoVex.Audio;

namespace EatMe.Popup {
	public class BuyShopItemPopupController : PopupViewController<BuyShopItemPopupController, BuyShopItemPopupView> {

		/// <summary>
		/// Both fields are filled by ShowBuyPremiumShopItem and read when the player confirms.
		/// </summary>
		string productId;
		bool canBuy;

		public void ShowBuyPremiumShopItem(string productId,int templateId,int cost){

			this.productId = productId;
            AddClickListeners();

			FishBowlTemplate template = Singleton<FishBowlService>.Instance.GetFishBowlTemplate(templateId);

			// The assignment inside the argument stores the balance check in canBuy, so the later
			// buy decision uses the result from when the popup opened.
			View.SetupViewForPurchaseShopItem(template,cost, canBuy = Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency(cost));
            Show();
		}
			
		void OnRequestClosePopup () {
            RemoveClickListeners();
            Hide();
		}

		void OnRequestBuyItem () {
			Hide ();
            // Handlers are removed on every exit path, pairing each removal with the subscription
            // made when the popup was shown.
            RemoveClickListeners();
			
			if(canBuy){
				MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(productId);
			}else{
				PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup (CurrencyType.DIAMOND,BranoVex.InAppPurchase.AcquireItemSource.NOT_ENOUGH_FOR_FISH_TANKS);
			}
		}

        void RemoveClickListeners() {
            View.OnRequestClose -= OnRequestClosePopup;
            View.OnRequestBuyItem -= OnRequestBuyItem;
        }

        void AddClickListeners() {
            View.OnRequestClose += OnRequestClosePopup;
            View.OnRequestBuyItem += OnRequestBuyItem;
        }
	}
}
