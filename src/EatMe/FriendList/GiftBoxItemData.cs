/*
 * Holds a gift item's id and looks up its shop icon sprite from the resources service on each
 * read.
 */
using UnityEngine;
using Calleza.Enums;
using BranoVex.Util;

namespace EatMe.FriendList {
	public class GiftBoxItemData {

		public int ItemId;

		public GiftBoxItemData() {

		}

		public Sprite itemSprite {
			get {
				return Singleton<ResourcesService>.Instance.GetShopItemIcon(ProductType.ITEM, ItemId);
			}
		}

	}
}
