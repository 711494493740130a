using BranoVex.Util;
using Calleza.Enums;
using EatMe.FishBowl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
	/// <summary>
	/// One part an evolution still needs: icon on its rarity background, the owned count against
	/// the count needed, and a check once it is collected. Parts not collected yet are grayed.
	/// </summary>
	public class PartsView : MonoBehaviour
	{
		const string AMOUNT_FORMAT = "{0}/{1}";

		public Image PartBG;
		public Image PartIcon;
		public Text PartName;
		public TextMeshProUGUI AmountText;
		public GameObject CollectedCheck;

		public void SetItemData(ItemRequiredStatus item)
		{
			PartBG.sprite = Singleton<ResourcesService>.Instance.GetItemBGSprite(item.ItemRarity);
			PartIcon.sprite = Singleton<ResourcesService>.Instance.GetShopItemIcon(ProductType.ITEM, item.ItemId);
			PartIcon.color = item.IsCollected ? Color.white : Color.gray;
			PartName.text = ItemNameHelper.ToItemNameStr(item.ItemId);
			AmountText.text = string.Format(AMOUNT_FORMAT, item.ItemCollectedCount, item.ItemRequiredAmount);
			CollectedCheck.SetActive(item.IsCollected);
		}

		/// <summary>
		/// Moves the anchors to the parent's centre while keeping the part where it is on screen, so
		/// a local move to zero brings it to the middle of the grid.
		/// </summary>
		public void AnchorCenter()
		{
			RectTransform rectTransform = transform as RectTransform;
			if (rectTransform == null)
			{
				return;
			}

			Vector3 position = rectTransform.position;
			rectTransform.anchorMin = rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
			rectTransform.position = position;
		}
	}
}
