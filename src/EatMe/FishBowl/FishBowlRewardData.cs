/*
 * Holds one granted fish bowl reward and derives its display facts. ExtraValue doubles as a
 * template id, from which the item id and rarity are split, and the type decides whether the
 * reward counts as currency, ticket or item.
 */
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using EatMe.FishCollection;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace EatMe.FishBowl
{
	public class FishBowlRewardData
	{
		public FishBowlRewardType Type;
		public int ExtraValue;
		public int Count;
		public int BeforeRewardCount;
		public int NextLevelAmount;
		public SM_FISH_EVOLUTION_INFO[] AffectedFishEvolutions;

		public string FishName => Singleton<FishCollectionService>.Instance.GetCollectedFish(ExtraValue).Name;
		public int TemplateId => ExtraValue;
		/// <summary>
		/// The last decimal digit of the template id is the rarity and the rest is the item id, so
		/// 1234 gives item 123 and (Rarity)4.
		/// </summary>
		public int ItemId => Mathf.FloorToInt(TemplateId/10.0f);
		public Rarity rarity => (Rarity) (TemplateId % 10);
		public bool IsCurrency => Type == FishBowlRewardType.GOLD || Type == FishBowlRewardType.PREMIUM_CURRENCY ;
		public bool IsTicket => Type == FishBowlRewardType.TOURNAMENT_TICKET;
		public bool IsItem
		{
			get
			{
				switch (Type)
				{
				case FishBowlRewardType.COMMON_FISH_PART:
				case FishBowlRewardType.COMMON_FISH_RESOURCE:
				case FishBowlRewardType.UNCOMMON_FISH_PART:
				case FishBowlRewardType.UNCOMMON_FISH_RESOURCE:
				case FishBowlRewardType.RARE_FISH_PART:
				case FishBowlRewardType.RARE_FISH_RESOURCE:
				case FishBowlRewardType.EPIC_FISH_PART:
				case FishBowlRewardType.EPIC_FISH_RESOURCE:
				// Tournament tickets count as items here as well as matching IsTicket.
				case FishBowlRewardType.TOURNAMENT_TICKET:
				case FishBowlRewardType.LEGENDARY_FISH_PART:
				case FishBowlRewardType.LEGENDARY_FISH_RESOURCE:
					return true;
				}

				return false;
			}
		}
	}
}
