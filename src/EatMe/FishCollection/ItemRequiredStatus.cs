using BranoVex.Util;
using Calleza.Enums;
using EatMe.GameData;
using UnityEngine;

namespace EatMe.FishCollection
{
	/// <summary>
	/// One item an evolution needs, measured against the player's item counts. The template id
	/// packs the item id and its rarity (item id * 10 + rarity), the same key the player's items
	/// are stored under, so template 1234 is item 123 of rarity 4.
	/// The count the player had before the last item update is kept until
	/// ResetPrevItemCollectedCount, so a reward view can animate from it.
	/// </summary>
	public class ItemRequiredStatus
	{
		public readonly short TemplateId;
		public readonly int ItemRequiredAmount;

		private int prevItemCount;

		public ItemRequiredStatus(short templateId, int itemRequiredAmount)
		{
			TemplateId = templateId;
			ItemRequiredAmount = itemRequiredAmount;
			prevItemCount = ItemCount;
			// Raised before the player's count changes, so the old count can still be read here.
			Singleton<PlayerGameDataService>.Instance.OnPlayerItemPreUpdate += OnPlayerItemPreUpdate;
		}

		public int ItemId { get { return TemplateId / 10; } }

		public Rarity ItemRarity { get { return (Rarity)(TemplateId % 10); } }

		/// <summary>
		/// Parts are single pieces of a fish; resources are materials needed by the handful, so an
		/// item needed more than once is a resource.
		/// </summary>
		public bool IsResource { get { return ItemRequiredAmount > 1; } }

		/// <summary>
		/// How many of this item the player owns, which may be more than needed.
		/// </summary>
		public int ItemCount { get { return Singleton<PlayerGameDataService>.Instance.GetItemCount(TemplateId); } }

		/// <summary>
		/// Owned count capped at the required amount: 5 owned of 3 needed counts 3.
		/// </summary>
		public int ItemCollectedCount { get { return Mathf.Min(ItemCount, ItemRequiredAmount); } }

		public int PrevItemCollectedCount { get { return Mathf.Min(prevItemCount, ItemRequiredAmount); } }

		public bool IsCollected { get { return ItemCount >= ItemRequiredAmount; } }

		/// <summary>
		/// Whether the requirement was already met before the last update of this item.
		/// </summary>
		public bool IsCollectedBefore { get { return prevItemCount >= ItemRequiredAmount; } }

		/// <summary>
		/// Marks the current count as seen, so the previous count equals it until the next update.
		/// </summary>
		public void ResetPrevItemCollectedCount()
		{
			prevItemCount = ItemCount;
		}

		private void OnPlayerItemPreUpdate(short templateId, short amount)
		{
			if (templateId == TemplateId)
			{
				prevItemCount = ItemCount;
			}
		}
	}
}
