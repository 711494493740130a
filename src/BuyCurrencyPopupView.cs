/*
 * Draws one currency shop item (name, amount with an inline sprite, price and icon) and turns
 * clicks on its buttons into two events for the controller. The controller calls DisplayItem
 * before showing the popup, and DisplayItem keeps the item so the amount and price setters can
 * read its type and price text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using TMPro;
using Calleza.Enums;

public class BuyCurrencyPopupView : MonoBehaviour, IView {
	public Button CloseButton;
	public Button BlackBGButton;
	public Button BuyButton;
	public Image ItemIcon;
	public Text ItemName;
	public TextMeshProUGUI ItemValue;
	public TextMeshProUGUI ItemPrice;
	public Color priceNormalColor;
	public Color priceNotEnoughColor;

	protected ShopItem Item;

	public event Action OnRequestClosePopupEvent;
	public event Action OnRequestBuyItemEvent;

	/// <summary>
	/// The close button and the dark background both raise the same close event.
	/// </summary>
	private void Awake () {
		CloseButton.onClick.AddListener (OnCloseClicked);
		BlackBGButton.onClick.AddListener (OnCloseClicked);
		BuyButton.onClick.AddListener (OnRequestBuyItem);
	}

	private void OnCloseClicked () {
		// With no subscriber a click does nothing.
		if (OnRequestClosePopupEvent != null) {
            OnRequestClosePopupEvent ();
		}
	}

	private void OnRequestBuyItem () {
		if (OnRequestBuyItemEvent != null) {
            OnRequestBuyItemEvent ();
		}
	}

	public void DisplayItem (ShopItem item) {
        // Must be stored before SetAmount and SetPrice run, because both read the Item field
        // rather than their arguments alone.
        Item = item;
		SetItemName (item.ItemName);
		SetAmount (item.ItemExtraValue);
		SetPrice (item.NewPrice, item.PriceCurrency, item.CanBuy());
		SetIcon (Singleton<ResourcesService>.Instance.GetShopItemIcon (item.itemType, item.ItemId));
	}

	private void SetIcon (Sprite sprite) {
		ItemIcon.sprite = sprite;
	}

	private void SetItemName (string name) {
		ItemName.text = name;
	}

	/// <summary>
	/// The TextMeshPro sprite tag picks an icon from the text's sprite asset by index. For example,
	/// a chips item with amount 500 shows "500&lt;sprite=0&gt;" and a premium-currency item shows
	/// "500&lt;sprite=1&gt;". Any other type shows no amount.
	/// </summary>
	private void SetAmount (int amount) {
        if (Item.itemType == ProductType.CHIPS)
        {
            ItemValue.text = string.Format("{0}<sprite=0>", amount);
        }
        else if(Item.itemType == ProductType.PREMIUM_CURRENCY)
        {
            ItemValue.text = string.Format("{0}<sprite=1>", amount);
        }
        else
        {
            ItemValue.text = string.Empty;
        }
	}


	private void SetPrice (float price, CurrencyType currency, bool isEnoughPrice) {
        // The shown text comes from the item's own PriceString.
        ItemPrice.text = Item.PriceString;
		// Real-money prices are always white. Other currencies use the normal colour when the item
		// can be bought and the not-enough colour otherwise.
		ItemPrice.color = (currency == CurrencyType.REAL_MONEY) ? Color.white : (isEnoughPrice ? priceNormalColor : priceNotEnoughColor);
	}
}
