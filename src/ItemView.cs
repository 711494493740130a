/*
 * Displays one required item: a background chosen by rarity, an icon and a name. It raises
 * OnRequestItem with the item's template id when the request button is clicked.
 */
using UnityEngine;
using Calleza.Enums;
using UnityEngine.UI;
using System;
using BranoVex.Util;
using EatMe.FishCollection;
using EatMe.FishBowl;

public class ItemView : MonoBehaviour  {

	public Image ItemBG;
	public Image ItemIcon;
	public Text ItemName;
	public Button RequestButton;

	public event Action<short> OnRequestItem;

	private ItemRequiredStatus itemStatus;

	void Awake() {
		RequestButton.onClick.AddListener(RequestGift);
	}

	public void SetItemData(ItemRequiredStatus item) {

		// Kept so the button handler can report this item's template id later.
		itemStatus = item;
		ItemBG.sprite = GetPartsBGSprite(item.ItemRarity);
		ItemIcon.sprite = GetItemIconSprite(item.ItemId);
		ItemName.text = ItemNameHelper.ToItemNameStr(item.ItemId);

	}
		
	private Sprite GetPartsBGSprite(Rarity type) {
		return Singleton<ResourcesService>.Instance.GetItemBGSprite(type);
	}

	private Sprite GetItemIconSprite(int itemId) {
		return Singleton<ResourcesService>.Instance.GetShopItemIcon(ProductType.ITEM, itemId);
	}

	private void RequestGift() {
		if (OnRequestItem != null) {
			// Sends the template id, not the item id used above for the icon and name.
			OnRequestItem (itemStatus.TemplateId);
		}
	}
}
