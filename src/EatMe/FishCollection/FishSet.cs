/*
 * Holds the client-side state of one fish set: its evolutions, level templates, statistics,
 * experience, level, active skin and a fixed table of skins. Server packets arrive through
 * ApplyFullUpdate, which localizes names and stores the templates, then chains down to the stats
 * update and the basic partial update. Each Apply path ends by raising OnUpdated. Most derived
 * properties index evolutionInfos or FishLevelTemplates, so ApplyFullUpdate must run before they
 * are read. Buying and selecting skins changes local state and also raises OnUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Character;
using EatMe.Tutorial;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using Random = System.Random;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishCollection
{
	public class FishSet
	{
		private const string FISH_SET_NAME_KEY_FORMAT = "FishSetName_{0}";
		private const string FISH_EVOLUTION_NAME_KEY_FORMAT = "FishEvolutionName_{0}_{1}";
		private const string FISH_EVOLUTION_DESC_KEY_FORMAT = "FishEvolutionDesc_{0}_{1}";
		private const string FISH_SKIN_DESC_KEY_FORMAT = "FishSkinDesc_{0}_{1}";
		private const string FISH_SKIN_NAME_KEY_FORMAT = "FishSkinName_{0}_{1}";
		
		public const int MAX_SKIN = 5;

		/// <summary>
		/// Keyed by skin ids 0 to MAX_SKIN-1 and filled once in the constructor; lookups with any
		/// other id throw KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<sbyte, FishSkinInfo> SkinInfos = new Dictionary<sbyte, FishSkinInfo>();
		
		public readonly sbyte FishId;
		public Rarity Rarity;

		public string Name;
		
		private SM_FISH_EVOLUTION_INFO[] evolutionInfos;

		public FishLevelTemplate[] FishLevelTemplates;
		
		public FishStats FishStats = new FishStats();

		public event Action OnUpdated;

		public FishType FishType { get { return (FishType) FishId; } }

		public sbyte Level { get; private set; }
		public short OwnedCardsCount { get; private set; }
		public sbyte ActiveSkinId { get; private set; }
		/// <summary>
		/// Lists skins that are owned or have a positive cost, so an unowned skin whose cost is 0
		/// or less stays hidden.
		/// </summary>
		public IEnumerable<FishSkinInfo> AvailableSkins { get { return SkinInfos.Values.Where((skin) => skin.Owned || skin.Cost > 0); } }
		public bool Selected { get; private set; }

		/// <summary>
		/// Owning the set means its first evolution is unlocked; CanSelectFish uses the same test.
		/// </summary>
		public bool OwnsFish { get { return evolutionInfos[0].fishState == FishEvolutionState.UNLOCKED; } }

		public int Exp { get; private set; }
		/// <summary>
		/// Level indexes the template for the next level: with Level 2 and 5 templates it reads
		/// templates[2].expCost. At or past the end it returns int.MaxValue.
		/// </summary>
		public int ExpToNextLevelCost { get { return Level < FishLevelTemplates.Length ? FishLevelTemplates[Level].expCost : int.MaxValue; } }
		public int TotalEvolutions {  get { return evolutionInfos.Length; } }
		public int CollectedEvolutions { get { return evolutionInfos.Count(e => e.fishState == FishEvolutionState.UNLOCKED); } }
		public bool IsAllEvoUnlocked { get { return CollectedEvolutions >= TotalEvolutions; } }
		public SM_FISH_EVOLUTION_INFO[] Evolutions {  get { return evolutionInfos;} }

		public BonusType bonus
		{
			get
			{
				// Clamps Level to the last template, so a fish past the last level keeps the final
				// template's bonus.
				return FishLevelTemplates[Level < FishLevelTemplates.Length ? Level : FishLevelTemplates.Length - 1].bonus;
			}
		}

		private void BoardcastFishSetUpdateEvent()
		{
			if(OnUpdated != null)
			{
				OnUpdated();
			}
		}
		
		#region SM_FISH_INFO_AND_UPDATE
		
		public int coolDownRemainTimeInSec
		{
			get
			{
				DateTime cdEndDate = DateUtil.GetDateTime(CoolDownEndTimestamp);
				// Goes negative once the cooldown end has passed; the comparison uses local time.
				return (int)(cdEndDate - DateTime.Now).TotalSeconds;
			}
		}

		public bool IsNextEvoReadyToHatch
		{
			// CollectedEvolutions doubles as the index of the next evolution, which assumes
			// evolutions unlock in array order; for example, 2 of 4 unlocked checks
			// evolutionInfos[2].
			get { return IsAllEvoUnlocked ? false : evolutionInfos[CollectedEvolutions].IsReadyToHatch; }
		}

		public bool IsNextEvoReadyToCollect
		{
			get { return IsAllEvoUnlocked ? false : evolutionInfos[CollectedEvolutions].IsReadyToCollect; }
		}

		public bool IsNextEvoIsHatching
		{
			// Also false before any evolution is collected, so only evolutions after the first can
			// count as hatching.
			get { return CollectedEvolutions == 0 || IsAllEvoUnlocked ? false : evolutionInfos[CollectedEvolutions].TimeRemainingMs > 0; }
		}

		public long CoolDownEndTimestamp { get; set; }

		public SM_FISH_EVOLUTION_INFO GetEvolutionInfo(int evolutionIndex)
		{
			return evolutionInfos[evolutionIndex];
		}

		internal void ApplyFullUpdate(SM_FISH_INFO fullInfo)
		{
			Rarity = fullInfo.rarity;
			// Stores the packet's array itself, so later evolution updates change these same
			// objects.
			evolutionInfos = fullInfo.evolutions;

			Name = LanguageManager.Instance.GetTextValue(string.Format(FISH_SET_NAME_KEY_FORMAT, FishType));
			foreach (var evo in evolutionInfos)
			{
				evo.Init(FishType, 
				         LanguageManager.Instance.GetTextValue(string.Format(FISH_EVOLUTION_NAME_KEY_FORMAT, fullInfo.fishId, evo.evolution)),
				         LanguageManager.Instance.GetTextValue(string.Format(FISH_EVOLUTION_DESC_KEY_FORMAT, fullInfo.fishId, evo.evolution))
				        );
			}
			
			// Only renames the skins; ownership and cost in SkinInfos stay as they were.
			foreach (var skinInfo in SkinInfos.Values)
			{
				skinInfo.Name = LanguageManager.Instance.GetTextValue(string.Format(FISH_SKIN_NAME_KEY_FORMAT, fullInfo.fishId, skinInfo.skinId));
				skinInfo.Desc = LanguageManager.Instance.GetTextValue(string.Format(FISH_SKIN_DESC_KEY_FORMAT, fullInfo.fishId, skinInfo.skinId));
			}

			FishLevelTemplates = fullInfo.lvlInfos;
			// The cast lets one chain apply stats and cooldown, then exp, skin and level, raising
			// OnUpdated once at the end.
			ApplyPartialUpdate((SM_FISH_INFO_STATS_UPDATE) fullInfo);
		}

		internal void ApplyPartialUpdate(SM_FISH_INFO_STATS_UPDATE fishStatsUpdate)
		{
			FishStats.UpdateStats(fishStatsUpdate);
			CoolDownEndTimestamp = fishStatsUpdate.tournamentCooldownTimestamp;
			ApplyPartialUpdate((SM_FISH_INFO_UPDATE) fishStatsUpdate);
		}

		internal void ApplyPartialUpdate(SM_FISH_INFO_UPDATE updateInfo)
		{
			Exp = updateInfo.exp;
			ActiveSkinId = updateInfo.skinId;
			
			Level = updateInfo.fishLvl;
			BoardcastFishSetUpdateEvent();
		}

		internal void ApplyEvolutionUdpate(SM_FISH_EVOLUTION_UPDATE fishEvolutionUpdate)
		{
			Debug.Log("Fish evolution updatE: "+fishEvolutionUpdate + " state :  "+ fishEvolutionUpdate.fishState);
			// The packet's evolution number is used directly as an array index.
			var evo = GetEvolutionInfo(fishEvolutionUpdate.evolution);
			evo.fishState = fishEvolutionUpdate.fishState;
			evo.fishFinishedBreedingTimeMs = fishEvolutionUpdate.fishFinishedBreedingTimeMs;
			BoardcastFishSetUpdateEvent();
		}

		#endregion

		public void UpdateFishSkinInfo(sbyte skinId, int cost)
		{
			SkinInfos[skinId].Cost = cost;
		}

		public bool IsOwnedSkin(sbyte skinId)
		{
			return SkinInfos[skinId].Owned;
		}

		public void PurchaseSkin(sbyte skinId)
		{
			SkinInfos[skinId].Owned = true;
			ForceUpdate();
		}

		public void UpdateSelectedSkin(sbyte skinId)
		{
			ActiveSkinId = skinId;
			ForceUpdate();
		}

		public void UpdateSelectedState(bool selected)
		{
			Selected = selected;
			BoardcastFishSetUpdateEvent();
		}

		public void ForceUpdate()
		{
			BoardcastFishSetUpdateEvent();
		}

		public bool CanSelectFish()
		{
			return evolutionInfos[0].fishState == FishEvolutionState.UNLOCKED;
		}

		public FishSet(sbyte fishId, Rarity rarity)
		{
			FishId = fishId;
			Rarity = rarity;

			// Skin 0 starts owned and every other skin starts unowned.
			for (sbyte i = 0; i < MAX_SKIN; i++)
			{
				SkinInfos.Add(i, new FishSkinInfo
				              {
					              Owned = (i == 0),
					              fishType = FishType,
					              skinId = i
				              });
			}
		}

		public bool HasClaimableEvolution(out sbyte claimableEvolutionId)
		{
			// Picks the first collectible evolution; when there is none the out value is 0, so
			// check the return value before using it.
			var evo = evolutionInfos.FirstOrDefault(e => e.IsReadyToCollect);
			claimableEvolutionId = null == evo ? (sbyte)0 : evo.evolution;
			return null != evo;
		}
		
		public IEnumerable<SM_FISH_EVOLUTION_INFO> GetEvolutionInfoByItemId(int itemTemplateId)
		{
			return evolutionInfos.Where(e => e.RequiresItem(itemTemplateId));
		}

		public bool HasClaimedAllEvolutions()
		{
			return evolutionInfos.All(e => e.fishState == FishEvolutionState.UNLOCKED);
		}

		private int GetBonusLevel(int idx)
		{
			// Counts earlier templates with the same bonus type: for bonuses A, B, A, index 2 gets
			// level 1 and index 0 gets level 0.
			BonusType thisBonusType = FishLevelTemplates[idx].bonus;
			int level = 0;
			for (int i = 0; i < idx; i++)
			{
				if(FishLevelTemplates[i].bonus == thisBonusType)
				{
					level++;
				}
			}
			return level;
		}

		private FishBonusInfo GetBonus(int i)
		{
			// Template i unlocks at level i+1, so at Level 2 indexes 0 and 1 are unlocked and
			// index 2 is locked.
			FishBonusInfo bonusInfo = new FishBonusInfo
			{
				IsLocked = (Level-1 < i),
				bonusType = FishLevelTemplates[i].bonus,
				bonusMod = FishLevelTemplates[i].bonusMod,
				UnlockAtLevel = i+1,
				BonusLevel = GetBonusLevel(i)
			};
			return bonusInfo;
		}

		public FishBonusInfo GetBonus()
		{
			// Index Level-1 is the template unlocked by the current level.
			return GetBonus(Level-1);
		}

		public FishBonusInfo[] GetBonuses()
		{
			FishBonusInfo[] bonuses = new FishBonusInfo[FishLevelTemplates.Length];
			for (int i = 0; i < FishLevelTemplates.Length; i++)
			{
				bonuses[i] = GetBonus(i);
			}
			return bonuses;
		}

		public int GetClaimableFishCount()
		{
			// Counts locked evolutions whose required items are all collected, while
			// GetHatchableFishCount counts evolutions ready to collect.
			return evolutionInfos.Count(ei => ei.fishState == FishEvolutionState.LOCKED && ei.HasCollectedAllItems());
		}

		public int GetHatchableFishCount()
		{
			return evolutionInfos.Count(ei => ei.IsReadyToCollect);
		}

		public int GetExpRequiredForNextLevel(int level)
		{
			return level < FishLevelTemplates.Length ? FishLevelTemplates[level].expCost : int.MaxValue;
		}

		public ItemRequiredStatus[] GetGiftableResources()
		{
			// Flattens the item requirements of all evolutions and keeps uncollected resources
			// whose rarity compares below LEGENDARY.
			return evolutionInfos
				.SelectMany(e => e.ItemsRequiredStatus)
				.Where(irs => irs.IsResource && irs.ItemRarity < Rarity.LEGENDARY && !irs.IsCollected)
				.ToArray();
		}

		public FishSkinInfo GetFishSkinInfo(sbyte skinId)
		{
			return SkinInfos[skinId];
		}
	}
}
