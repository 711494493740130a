/*
 * Displays a daily shop item's name, price and icon and raises close or buy events from its
 * buttons. The price colour reflects the item's IsEnoughPrice flag.
 */
using BranoVex.Util;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

public class BuyDailyItemPopupView : MonoBehaviour, IView {
	public Button CloseButton;
	public Button BlackBGButton;
	public Button YesButton;
	public Button NoButton;
	public Image itemIcon;
	public Text ItemNameText;
	public TextMeshProUGUI PriceText;
	public Text NoText;
    public Color NormalPriceColor;
    public Color NotEnoughPriceColor;

	public event Action OnRequestCloseEvent;
	public event Action OnRequestBuyEvent;

	/// <summary>
	/// Close, the dark background and No all raise the same close event, and only Yes raises buy.
	/// </summary>
	private void Awake () {
		CloseButton.onClick.AddListener (OnCloseClicked);
		BlackBGButton.onClick.AddListener (OnCloseClicked);
		NoButton.onClick.AddListener (OnCloseClicked);
		YesButton.onClick.AddListener (OnBuyClicked);
	}

	private void OnCloseClicked () {
		if (OnRequestCloseEvent != null) {
            OnRequestCloseEvent ();
		}
	}

	private void OnBuyClicked () {
		if (OnRequestBuyEvent != null) {
            OnRequestBuyEvent ();
		}
	}

	public void DisplayBuySkinPopup (ShopItem item, bool isEnoughPrice) {
		// Logs the item, fish and skin ids each time the popup is filled.
		Debug.LogFormat("ItemId : {0} | FishId : {1} | SkinId : {2}", item.ItemId, item.FishId, item.SkinTypeId);
		ItemNameText.text = item.ItemName;

		PriceText.text = item.PriceString;
        // Colour comes from item.IsEnoughPrice. The isEnoughPrice argument is not read here.
        PriceText.color = (item.IsEnoughPrice) ? NormalPriceColor : NotEnoughPriceColor;
		itemIcon.sprite = Singleton<ResourcesService>.Instance.GetShopItemIcon (item.itemType, item.ItemId);
	}
}
