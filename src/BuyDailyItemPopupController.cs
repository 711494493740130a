/*
 * Confirms purchase of a daily shop item. ShowBuyDailyItemPopup stores the item, lets the view
 * draw it and opens the popup. On confirm, the popup hides and either buys through ShopService or
 * opens the not-enough-currency popup for the item's price currency.
 */
using BranoVex.InAppPurchase;
using BranoVex.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Calleza.Enums;
using EatMe.Scripts.Util;
using EatMe.Shop;
using BranoVex.Audio;

public class BuyDailyItemPopupController : PopupViewController<BuyDailyItemPopupController, BuyDailyItemPopupView> {
	protected ShopItem Item;

	protected override void Awake () {
		base.Awake ();
		View.OnRequestBuyEvent += OnRequestBuyDailyItem;
		View.OnRequestCloseEvent += OnRequestClosePopup;
	}

	private void OnRequestClosePopup () {
		Hide ();
	}

	private void OnRequestBuyDailyItem () {
		Hide ();
        // The decision reads Item.IsEnoughPrice, not the isEnoughPrice value passed to
        // ShowBuyDailyItemPopup.
        if (Item.IsEnoughPrice) {
            Singleton<ShopService>.Instance.BuyDailyShopItem(Item.ProductId);
        }
		else {
			PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup (Item.PriceCurrency,BranoVex.InAppPurchase.AcquireItemSource.NOT_ENOUGH_FOR_ITEMS);
		}
	}

	public void ShowBuyDailyItemPopup (ShopItem item, bool isEnoughPrice) {
        Item = item;
		View.DisplayBuySkinPopup (item, isEnoughPrice);
		Show ();
	}
}
