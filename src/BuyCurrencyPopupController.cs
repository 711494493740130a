/*
 * Shows a purchase prompt for one currency shop item. ShowBuyCurrencyPopup stores the item, has
 * the view draw it and opens the popup. Awake wires the view's buy and close events once. On buy,
 * the popup hides first, then starts a consumable in-app purchase, opens the not-enough-diamonds
 * popup for chips, or only logs.
 */
using BranoVex.InAppPurchase;
using BranoVex.Util;
using UnityEngine;
using EatMe.Scripts.Util;
using BranoVex.Audio;
using Calleza.Enums;
using Debug = BranoVex.Util.Debug;

public class BuyCurrencyPopupController : PopupViewController<BuyCurrencyPopupController, BuyCurrencyPopupView> {
	/// <summary>
	/// Set only by ShowBuyCurrencyPopup, so that call must run before the buy event can use it.
	/// </summary>
	protected ShopItem Item;

	protected override void Awake () {
		base.Awake ();
		View.OnRequestBuyItemEvent += OnRequestBuyItem;
		View.OnRequestClosePopupEvent += OnRequestClosePopup;
	}

	private void OnRequestClosePopup () {
		Hide ();
	}

	private void OnRequestBuyItem () {
        Hide();
        // Purchasable items go to the in-app purchase service by ProductId. A chips item that
        // cannot be bought sends the player to buy diamonds instead.
        if (Item.CanBuy()) {
            MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(Item.ProductId);
        }
		else if (Item.itemType == ProductType.CHIPS) {
			PopupController<NotEnoughCurrencyPopupController>.Instance.ShowNotEnoughPopup(CurrencyType.DIAMOND,BranoVex.InAppPurchase.AcquireItemSource.NOT_ENOUGH_FOR_COIN_PACKS);
		}
		else {
			Debug.LogFormat("=== BuyCurrencyPopupController RequestBuyItem that CanNotBuy : {0}", Item.ProductId);
		}
	}

	public void ShowBuyCurrencyPopup (ShopItem item) {
        Item = item;
		View.DisplayItem (item);
		Show ();
	}
}
