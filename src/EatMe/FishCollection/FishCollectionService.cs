/*
 * Keeps the client's copy of the player's fish collection, keyed by fish id, in step with server
 * packets and offers it to the UI. OnInitialized registers this object for server packets; the
 * [PacketListener] methods then build or patch FishSet entries, recount upgradable fish and raise
 * events. Bought skins may arrive before or after the collection, and whichever packet comes
 * second applies them. Breeding and claiming requests set the evolution's state at once when sent,
 * and the matching result packet puts the old state back on failure.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using EatMe.Analytics;
using EatMe.Character;
using EatMe.Config;
using EatMe.GameData;
using EatMe.PushNotification;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Shop;
using EatMe.UI.Announcements;
using BranoVex.InAppPurchase;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Enums;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishCollection
{
    /// <summary>
    /// Singleton that owns the fish dictionary and the current selection; UI code reads sets
    /// through the getters and listens to the events.
    /// </summary>
    public class FishCollectionService : Singleton<FishCollectionService>
    {
        public event Action<sbyte, sbyte> OnSelectedFishEvent;
        public event Action<sbyte, sbyte> OnSelectedSkinEvent;
        public event Action<FishSet> OnReceivedCollectableFish;
        public event Action<int, int> OnCollectedEvolutionCountUpdateEvent;
        public event Action<int> OnUpgradableFishesUpdated;
        public event Action<FishSet> OnFishSetLeveledUp;

        /// <summary>
        /// Formats a fish id and evolution id into a notification alias, so fish 5, evolution 2
        /// gives "UNLOCK_EVO_5_2_NOTIFICATION". The same alias is scheduled on unlock success and
        /// cancelled on claim success.
        /// </summary>
        private const string FISH_EVO_NOTIFICATION_TEMPLATE = "UNLOCK_EVO_{0}_{1}_NOTIFICATION";

        /// <summary>
        /// Sum of hatchable and claimable counts over all sets, recomputed by
        /// UpdateUpgradableFishes.
        /// </summary>
        private int _upgradableFishes;
        /// <summary>
        /// Last SM_BOUGHT_SKINS packet, kept so OnReceivedFishCollection can apply it if it arrived
        /// before the collection.
        /// </summary>
        SM_BOUGHT_SKINS boughtSkins;
        /// <summary>
        /// Most handlers index this directly, so they need the fish id to be present; a missing key
        /// makes the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<sbyte, FishSet> fishCollection = new Dictionary<sbyte, FishSet>();

        /// <summary>
        /// Set once the full collection has been processed and not cleared anywhere here;
        /// OnReceiveBoughtSkins uses it to decide whether skins can be applied yet.
        /// </summary>
        private bool isFishCollectionReceived;

        /// <summary>
        /// Null until UpdateSelectedFish first runs; SelectFish reads its FishId, so it needs a
        /// selection to exist.
        /// </summary>
        public FishSet SelectedFishSet { get; private set; }

        /// <summary>
        /// Coin changes also trigger a recount of upgradable fish. The helper GameObject is created
        /// with a ForgotToUnlockFishEvoHelper component attached.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            Server.INSTANCE.RegisterPacketListeners(this);
            PlayerGameDataService.Instance.OnPlayerCoinUpdated += UpdateUpgradableFishes;
            new GameObject("_ForgotToUnlockFishEvoHelper", typeof(ForgotToUnlockFishEvoHelper));
        }
        /// <summary>
        /// These three totals are recomputed on every access by walking all sets. With one set at 3
        /// of 3 evolutions collected and one at 0 of 3, CollectedEvolutions is 3, TotalEvolutions
        /// is 6 and UnlockedFishSetCount is 1.
        /// </summary>
        public int TotalEvolutions { get { return fishCollection.Values.Sum(fishSet => fishSet.TotalEvolutions); } }
        public int CollectedEvolutions { get { return fishCollection.Values.Sum(fishSet => fishSet.CollectedEvolutions); } }
        public int UnlockedFishSetCount { get { return fishCollection.Values.Count(fishSet => fishSet.CollectedEvolutions > 0); } }

        private string GetNotificationAlias(sbyte fishId, sbyte evoId)
        {
            return string.Format(FISH_EVO_NOTIFICATION_TEMPLATE, fishId, evoId);
        }
        [PacketListener]
        private void OnSelectFishResponse(SM_SELECTED_FISH selectedFishData)
        {
            Debug.LogFormat("New selected fish is now {0}", selectedFishData.fishId);
            UpdateSelectedFish(selectedFishData.fishId);

            if (OnSelectedFishEvent != null) { OnSelectedFishEvent.Invoke(SelectedFishSet.FishId, SelectedFishSet.ActiveSkinId); }
        }
        [PacketListener]
        private void OnReceivedFishCollection(SM_FISH_COLLECTION fishCollectionData)
        {
            Debug.Log("===>SM_FISH_COLLECTION :: ");
            foreach (var fishInfo in fishCollectionData.fishes)
            {
                CreateCollectedFish(fishInfo);
            }

            if(OnCollectedEvolutionCountUpdateEvent != null) { OnCollectedEvolutionCountUpdateEvent.Invoke(CollectedEvolutions, TotalEvolutions);}
            isFishCollectionReceived = true;
            if (boughtSkins!=null) 
            { 
                foreach(SM_BOUGHT_SKIN item in boughtSkins.skins)
                {
                     fishCollection[item.fishId].PurchaseSkin(item.skinId);
                }
            }
            UpdateUpgradableFishes();
        }

        /// <summary>
        /// Builds two sets locally without the server. Fish 7 has no evolutions, so
        /// CreateCollectedFish gives it three placeholders; fish 8 gets a single placeholder
        /// evolution 0.
        /// </summary>
        private void FakeFishCollections()
        {
            SM_FISH_INFO fishInfo1 = new SM_FISH_INFO();
            fishInfo1.rarity = Rarity.EPIC;
            fishInfo1.fishId = 7;
            fishInfo1.skinId = 0;
            fishInfo1.lvlInfos = new FishLevelTemplate[] { new FishLevelTemplate() };
            CreateCollectedFish(fishInfo1);


            SM_FISH_INFO fishInfo2 = new SM_FISH_INFO();
            fishInfo2.rarity = Rarity.EPIC;
            fishInfo2.fishId = 8;
            fishInfo2.skinId = 0;
            fishInfo2.lvlInfos = new FishLevelTemplate[] { new FishLevelTemplate() };
            fishInfo2.evolutions = new SM_FISH_EVOLUTION_INFO[] { CreateFakeEvolutionInfo(0) };
            CreateCollectedFish(fishInfo2);
        }

        [PacketListener]
        private void OnReceiveFishFullUpdate(SM_FISH_INFO fullFishInfoUpdate)
        {
			FishSet fish;
			if(fishCollection.TryGetValue(fullFishInfoUpdate.fishId, out fish))
			{
				fish.ApplyFullUpdate(fullFishInfoUpdate);
			}
			else
			{
				CreateCollectedFish(fullFishInfoUpdate);
				fish = fishCollection[fullFishInfoUpdate.fishId];
			}
		    fish.ApplyPartialUpdate(fullFishInfoUpdate);
            UpdateUpgradableFishes();
            if (OnCollectedEvolutionCountUpdateEvent != null) { OnCollectedEvolutionCountUpdateEvent.Invoke(CollectedEvolutions, TotalEvolutions); }
        }

        [PacketListener]
        private void OnReceiveFishUpdate(SM_FISH_INFO_UPDATE fishInfoUpdate)
        {
            var fish = fishCollection[fishInfoUpdate.fishId];
            // The level is compared before ApplyPartialUpdate, since after it the set's level
            // would already equal the packet's and a level-up could not be detected.
            bool hasFishLeveledUp = fish.Level != fishInfoUpdate.fishLvl;
            fish.ApplyPartialUpdate(fishInfoUpdate);
            Debug.LogWarning("SM_FISH_INFO_UPDATE received : " + fishInfoUpdate.skinId);
            if ( hasFishLeveledUp && OnFishSetLeveledUp != null)
            {
                OnFishSetLeveledUp.Invoke(fish);
                Debug.LogWarning("Fish Leveled Up!!!");
            }

            UpdateUpgradableFishes();
        }

        [PacketListener]
        private void OnReceiveFishEvolutionUpdate(SM_FISH_EVOLUTION_UPDATE fishEvolutionUpdate)
        {
            fishCollection[fishEvolutionUpdate.fishId].ApplyEvolutionUdpate(fishEvolutionUpdate);
            UpdateUpgradableFishes();
            if (OnCollectedEvolutionCountUpdateEvent != null) { OnCollectedEvolutionCountUpdateEvent.Invoke(CollectedEvolutions, TotalEvolutions); }
        }


        [PacketListener]
        private void OnReceiveStatsUpdate(SM_FISH_INFO_STATS_UPDATE statsUpdate)
        {
            fishCollection[statsUpdate.fishId].ApplyPartialUpdate(statsUpdate);
            UpdateUpgradableFishes();
        }

        [PacketListener]
        private void OnReceiveBoughtSkins(SM_BOUGHT_SKINS boughtSkins)
        {
            Debug.Log("===>SM_BOUGHT_SKINS :: ");
            this.boughtSkins = boughtSkins;
            if (isFishCollectionReceived) 
            { 
                foreach(SM_BOUGHT_SKIN item in boughtSkins.skins)
                {
                     fishCollection[item.fishId].PurchaseSkin(item.skinId);
                }
            }
        }

        [PacketListener]
        private void OnReceiveBoughtSkin(SM_BOUGHT_SKIN boughtSkin)
        {
            Debug.Log("===>SM_BOUGHT_SKIN : FishId: " + boughtSkin.fishId + " skin ID : " + boughtSkin.skinId);

            fishCollection[boughtSkin.fishId].PurchaseSkin(boughtSkin.skinId);
            SelectSkin(boughtSkin.fishId, boughtSkin.skinId);
            if (OnSelectedSkinEvent != null) { OnSelectedSkinEvent.Invoke(boughtSkin.fishId, boughtSkin.skinId); }
            UpdateUpgradableFishes();
        }

        [PacketListener]
        private void OnReceiveFishSkinUpdate(SM_SELECT_SKIN selectSkin)
        {
            Debug.Log("===>SM_SELECT_SKIN :: FishId: " + selectSkin.fishId + " skin ID : " + selectSkin.skinId);
            fishCollection[selectSkin.fishId].UpdateSelectedSkin(selectSkin.skinId);
            if (OnSelectedSkinEvent != null) { OnSelectedSkinEvent.Invoke(selectSkin.fishId, selectSkin.skinId); }
            UpdateUpgradableFishes();
        }

        [PacketListener]
        private void OnReceivedClaimFishResults(SM_CLAIM_FISH_RESULT claimFishResult)
        {
            Debug.Log("OnReceivedClaimFishResults");
            HandleUnlockResult(claimFishResult.fishId, claimFishResult.evolutionId, claimFishResult.result, FishEvolutionState.BREEDING);
            if (claimFishResult.result == FishUnlockResult.SUCCESS)
            {
                PopupController<EvoCollectedPopupController>.Instance.Show(claimFishResult.fishId, claimFishResult.evolutionId, GetCollectedFish(claimFishResult.fishId).ActiveSkinId);
                Singleton<ServicePushNotification>.Instance.CancelLocalNotification(GetNotificationAlias(claimFishResult.fishId, claimFishResult.evolutionId));

                // Analytics stuff
                var fish = fishCollection[claimFishResult.fishId];
                var evo = fish.GetEvolutionInfo(claimFishResult.evolutionId);
                // Days since registration as a fraction, so a player registered 36 hours ago
                // reports 1.5.
                Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.CLAIMED_FISH_BY_DAYS, evo.Name, (float)(DateTime.Now - DateUtil.GetDateTime(GameDataContainer.PlayerData.PlayerStats.registrationDate)).TotalDays);
                Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.CLAIMED_FISH_BY_GAMES_PLAYED, evo.Name, GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
                Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.CLAIMED_FISH_SET_BY_BOWLS_OPENED, evo.Name, GameDataContainer.PlayerData.TotalOpenedFishBowls);

                // Set-level events are sent only on the claim that completes every evolution of
                // the set.
                if (fish.HasClaimedAllEvolutions())
                {
                    Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(
                        ClientAnalyticEvent.CLAIMED_FISH_SET_BY_DAYS, fish.Name,
                        (float)(DateTime.Now - DateUtil.GetDateTime(GameDataContainer.PlayerData.PlayerStats.registrationDate))
                        .TotalDays);
                    Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(
                        ClientAnalyticEvent.CLAIMED_FISH_SET_BY_GAMES_PLAYED, fish.Name,
                        GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
                    Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(
                        ClientAnalyticEvent.CLAIMED_FISH_SET_BY_BOWLS_OPENED, fish.Name,
                        GameDataContainer.PlayerData.TotalOpenedFishBowls);
                }
            }
        }

        [PacketListener]
        private void OnReceiveUnlockFishResults(SM_UNLOCK_FISH_RESULT unlockFishResult)
        {
            // only schedule the notification if the unlock request succeeded
            if (unlockFishResult.result == FishUnlockResult.SUCCESS)
            {
                var thisFish = GetCollectedFish(unlockFishResult.fishId);
                var thisEvo = thisFish.GetEvolutionInfo(unlockFishResult.evolutionId);
                var breedTimeRemainingMs = thisEvo.TimeRemainingMs;
                string notificationAlias = GetNotificationAlias(unlockFishResult.fishId, unlockFishResult.evolutionId);
                Singleton<ServicePushNotification>.Instance.ScheduleLocalNotificaiton(notificationAlias, DateTime.Now.AddMilliseconds(breedTimeRemainingMs), LocalNotificationType.UNLOCKED_FISH_EVO);
            }
            HandleUnlockResult(unlockFishResult.fishId, unlockFishResult.evolutionId, unlockFishResult.result, FishEvolutionState.LOCKED);
        }

        /// <summary>
        /// Success only logs. Any other result writes stateToRevertToOnFail into the evolution,
        /// undoing the state the request method set when it sent the packet; the fish id must be in
        /// the collection.
        /// </summary>
        private void HandleUnlockResult(sbyte fishId, sbyte evolutionId, FishUnlockResult result, FishEvolutionState stateToRevertToOnFail)
        {
            if (result == FishUnlockResult.SUCCESS)
            {
                Debug.LogFormat("Successfully claimed fish {0} evolution {1}", fishId, evolutionId);
                return;
            }

            Debug.LogErrorFormat("ERROR claiming fish {0} evolution {1} because {2}", fishId, evolutionId, result);
            fishCollection[fishId].GetEvolutionInfo(evolutionId).fishState = stateToRevertToOnFail;
        }

        /// <summary>
        /// Builds a LOCKED placeholder evolution with fixed costs, stats and skill so a set without
        /// server evolution data can still be shown.
        /// </summary>
        private SM_FISH_EVOLUTION_INFO CreateFakeEvolutionInfo(sbyte evolutionId)
        {
            SM_FISH_EVOLUTION_INFO evoInfo = new SM_FISH_EVOLUTION_INFO();
            evoInfo.evolution = evolutionId;
            evoInfo.fishState = FishEvolutionState.LOCKED;
            evoInfo.unlockCosts = new SM_ITEM_INFO[]{ new SM_ITEM_INFO(){itemId = 0, amount = 10},
                                                                                    new SM_ITEM_INFO(){itemId = 1, amount = 20},
                                                                                    new SM_ITEM_INFO(){itemId = 2, amount = 30},};
            evoInfo.data = new FishData()
            {
                speed = 10,
                splitDistance = 2,
                evolutionFoodCost = 20,
                soundFxLvl = 1,
                skill = new SM_SKILL_INFO()
                {
                    skillId = 0,
                    skillLvl = 1,
                    name = "FAKE SKILL",
                    description = "THIS is a fake skill description",
                    skillType = SkillType.AREA_DMG,
                    foodCost = 10,
                    foodCostMod = 0.1f,
                    cooldownMs = 1000,
                    statType = SkillStatType.CHARGING_TIME,
                    statValue = 10,
                    statType2 = SkillStatType.DISTANCE,
                    statValue2= 20
                }
            };

            return evoInfo;
        }

        /// <summary>
        /// Always stores a new FishSet, replacing any earlier object for that id. A null or empty
        /// evolutions array is filled with three placeholders (ids 0, 1, 2) on the packet itself
        /// before the full update is applied.
        /// </summary>
        private void CreateCollectedFish(SM_FISH_INFO fishInfo)
        {          
            FishSet fish = new FishSet(fishInfo.fishId, fishInfo.rarity);
			fishCollection[fishInfo.fishId] = fish;

            if ((fishInfo.evolutions == null) || (fishInfo.evolutions.Length == 0))
            {
                Debug.LogWarningFormat("=== CollectableFish {0} doesn't got evolutions info , creating fake evolutions info ===", fish.FishType);
                fishInfo.evolutions = new SM_FISH_EVOLUTION_INFO [3];
                for (int i = 0; i < 3; ++i)
                {
                    fishInfo.evolutions[i] = CreateFakeEvolutionInfo((sbyte)i);
                }
            }

            fish.ApplyFullUpdate(fishInfo);

            if (OnReceivedCollectableFish != null) { OnReceivedCollectableFish.Invoke(fish); }
        }

        /// <summary>
        /// Does nothing when the fish is already selected. The local selection changes before the
        /// request is sent, and the server's SM_SELECTED_FISH reply runs UpdateSelectedFish again.
        /// </summary>
        public void SelectFish(sbyte fishId)
        {
            if (SelectedFishSet.FishId == fishId)
                return;

            UpdateSelectedFish(fishId);
            Server.INSTANCE.SendPacket(new CM_SELECT_FISH { fishId = fishId });
        }

        /// <summary>
        /// Clears the old set's flag before marking the new one and mirrors the choice into
        /// GameDataContainer as a FishType. It then re-applies the active skin, raises the skin
        /// event and recounts upgradable fish. The fish id must be in the collection.
        /// </summary>
        public void UpdateSelectedFish(sbyte fishId)
        {
            //Unselect the previous fish
            if (SelectedFishSet != null)
                SelectedFishSet.UpdateSelectedState(false);


            //set the new fish
            SelectedFishSet = fishCollection[fishId];
            SelectedFishSet.UpdateSelectedState(true);
            GameDataContainer.SelectedFish = (FishType)SelectedFishSet.FishId;
            fishCollection[SelectedFishSet.FishId].UpdateSelectedSkin(SelectedFishSet.ActiveSkinId);
            if (OnSelectedSkinEvent != null) { OnSelectedSkinEvent.Invoke(SelectedFishSet.FishId, SelectedFishSet.ActiveSkinId); }
            UpdateUpgradableFishes();
            Debug.LogFormat("==== UpdateSelectedFish : {0}",  fishId );
        }

        public void SelectSkin(sbyte fishId, sbyte skinId)
        {
            // An owned skin only needs a select request. Otherwise the shop item id is derived
            // from the pair: fish 3 with skin 2 gives 3 * 4 + 2 = 14.
            var fish = fishCollection[fishId];

            if (fish.IsOwnedSkin(skinId))
            {
                Server.INSTANCE.SendPacket(new CM_SELECT_SKIN { fishId = fishId, skinId = skinId });
                return;
            }
            
            int SkinItemId = fishId * 4 + skinId;
            var item = Singleton<ShopService>.Instance.GetFishSkinShopItem(SkinItemId);

            if(item == null){ Debug.Log("SHOP ITEM IS NULL FOR SkinItemId = "+SkinItemId); return; }

            // If the item can be bought and its fish is not unlocked, a Yes/No question asks first
            // and Yes starts the purchase. If the fish is unlocked, an already purchased skin
            // shows an announcement; any other skin is bought at once. If it cannot be bought, a
            // not-enough-diamonds message appears instead.
            if (item.CanBuy())
            {
                if (!item.IsFishUnlocked())
                {
                    MonoSingleton<EatMe.Popup.PopupManager>.Instance.Open<GenericPopupController>();
                    PopupController<GenericPopupController>.Instance.ShowQuestion(
                        LanguageManager.Instance.GetTextValue("GenericPopup_SkinBuyTitle"),
                        LanguageManager.Instance.GetTextValue("GenericPopup_SkinBuyMessage"),
                        LanguageManager.Instance.GetTextValue("Yes"),
                        LanguageManager.Instance.GetTextValue("No"), () => {
                                MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(item.ProductId, AcquireItemSource.BUY_SKIN);
                                return;
                        }, null);
                        return;
                }
                else
                {
                    if (item.IsSkinAlreadyPurchased())
                    {
                        Singleton<ServiceAnnouncements>.Instance.ShowAnnouncement(AnnouncementType.SKIN_ALREADY_OWNED, string.Format(LanguageManager.Instance.GetTextValue(AnnouncementType.SKIN_ALREADY_OWNED.ToString()), item.ItemName));
                        return;
                    }
                    else
                    {
                        MonoSingleton<ServiceIAP>.Instance.PurchaseConsumableProduct(item.ProductId, AcquireItemSource.BUY_SKIN);
                        return;
                    }
                }
            }
            else
            {
                string notEnoughTokens = string.Format(LanguageManager.Instance.GetTextValue("NotEnoughTitle"), LanguageManager.Instance.GetTextValue(CurrencyType.DIAMOND.ToString()));
                string notEnoughTokensMessage = string.Format(LanguageManager.Instance.GetTextValue("NotEnoughMsg"), LanguageManager.Instance.GetTextValue(CurrencyType.DIAMOND.ToString()));
                // WebGL shows an OK label and ShowBuyShellPopup only hides the popup there; other
                // platforms show the shop label and open the shell purchase popup.
                string getMoreTokens = Application.platform == RuntimePlatform.WebGLPlayer ? LanguageManager.Instance.GetTextValue("Button_Ok") : LanguageManager.Instance.GetTextValue("Shop");
                PopupController<GenericPopupController>.Instance.ShowMessage(notEnoughTokens, notEnoughTokensMessage, getMoreTokens,ShowBuyShellPopup);
            }
        }
        void ShowBuyShellPopup()
        {
            if (Application.platform != RuntimePlatform.WebGLPlayer)
            {
                MonoSingleton<EatMe.Popup.PopupManager>.Instance.Open<ShellPurchasePopupController>();
                PopupController<ShellPurchasePopupController>.Instance.ShowShellPurchase();
            }
            else
            {
                PopupController<GenericPopupController>.Instance.Hide();
            }
        }
        /// <summary>
        /// The int id is narrowed to sbyte for the lookup. A missing id is logged and null is
        /// returned, so callers must handle null.
        /// </summary>
        public FishSet GetCollectedFish(int fishId)
        {
            FishSet returnFish = null;
            if (!fishCollection.TryGetValue((sbyte)fishId, out returnFish))
                Debug.LogErrorFormat("GetCollectedFish Failed :{0}", fishId);
            return returnFish;
        }
        /// <summary>
        /// Narrows the skin id to sbyte and the cost to int before passing them on; an unknown fish
        /// id is only logged.
        /// </summary>
        public void UpdateFishSkinInfo(sbyte fishId, short SkinId, long Cost)
        {
            FishSet fishSet = null;
            if (fishCollection.TryGetValue(fishId, out fishSet))
            {
                fishSet.UpdateFishSkinInfo((sbyte)SkinId, (int)Cost);
            }
            else
            {
                Debug.Log("FISH SET IS NULL FOR SETTING UP COST");
            }
        }
        public FishSet GetSelectedFish()
        {
            return SelectedFishSet;
        }

        /// <summary>
        /// With one set at 1 hatchable and 2 claimable and another at 0 and 1, the total is 4.
        /// Listeners get the new value on every call, even when it has not changed.
        /// </summary>
        private void UpdateUpgradableFishes()
        {
            _upgradableFishes = fishCollection.Values.Sum(fishSet => fishSet.GetHatchableFishCount() + fishSet.GetClaimableFishCount());
            if (OnUpgradableFishesUpdated != null) { OnUpgradableFishesUpdated.Invoke(_upgradableFishes); }
        }

        /// <summary>
        /// Looks only at claimable evolutions; hatchable ones do not count here.
        /// </summary>
        public bool HasFishEvoToCollect()
        {
            return fishCollection.Values.Any(fishSet => fishSet.GetClaimableFishCount() > 0);
        }

        /// <summary>
        /// The state becomes BREEDING without waiting for the reply; a failed SM_UNLOCK_FISH_RESULT
        /// puts LOCKED back.
        /// </summary>
        public void StartBreeding(sbyte fishId, sbyte evolutionId)
        {
            Debug.LogFormat("=== Sending CM_UNLOCK_FISH to StartBreeding {0} | {1} ===", fishId, evolutionId);
            Server.INSTANCE.SendPacket(new CM_UNLOCK_FISH { fishId = fishId, evolutionId = evolutionId });
            fishCollection[fishId].GetEvolutionInfo(evolutionId).fishState = FishEvolutionState.BREEDING;
        }

        public void SpeedupBreeding(sbyte fishId, sbyte evolutionId, long timeLeftMs)
        {
            Debug.LogFormat("=== Sending CM_CLAIM_FISH_NOW to SpeedupBreeding {0} | {1} | {2} ===", fishId, evolutionId, timeLeftMs);
            // Milliseconds are truncated to whole seconds, so 61999 ms is sent as 61. The state
            // becomes UNLOCKED at once and the claim result puts BREEDING back on failure.
            Server.INSTANCE.SendPacket(new CM_CLAIM_FISH_NOW { fishId = fishId, evolutionId = evolutionId, timeLeftSec = (int)(timeLeftMs / 1000) });
            var evolution = fishCollection[fishId].GetEvolutionInfo(evolutionId);
            evolution.fishState = FishEvolutionState.UNLOCKED;
            Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.SPEEDUP_BREEDING, evolution.Name, GetCostToSpeedupBreeding(timeLeftMs));
        }
        /// <summary>
        /// Sets UNLOCKED before the server answers; a failed SM_CLAIM_FISH_RESULT puts BREEDING
        /// back.
        /// </summary>
        public void ClaimEvolution(sbyte fishId, sbyte evolutionId)
        {
            Debug.LogFormat("=== Sending CM_CLAIM_FISH to ClaimEvolution {0} | {1} ===", fishId, evolutionId);
            Server.INSTANCE.SendPacket(new CM_CLAIM_FISH { fishId = fishId, evolutionId = evolutionId });
            fishCollection[fishId].GetEvolutionInfo(evolutionId).fishState = FishEvolutionState.UNLOCKED;
        }
        /// <summary>
        /// Scales the configured per-minute cost by the remaining minutes and truncates. With a
        /// config value of 2.0 and 150000 ms left, 2 * 150000 / 1000 / 60 = 5.
        /// </summary>
        public int GetCostToSpeedupBreeding(long timeRemainingMs)
        {
            return (int)(MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.CLAIM_FISH_PER_MINUTE_COST) * timeRemainingMs / 1000f / 60f);
        }
        /// <summary>
        /// Takes LOCKED evolutions from every set that need this item and have not collected it
        /// before. They are ordered by collected progress, highest first, and at most three are
        /// kept, fewer if fewer match.
        /// </summary>
        public SM_FISH_EVOLUTION_INFO[] GetTop3CompletedFishEvolutions(int itemTemplateId)
        {
            return fishCollection.Values.SelectMany(f => f.GetEvolutionInfoByItemId(itemTemplateId).Where(e => e.fishState == FishEvolutionState.LOCKED && e.GetItemRequireStatus(itemTemplateId).IsCollectedBefore == false))
                                        .OrderByDescending(e => e.GetCollectedProgressPercentage())
                                        .Take(3)
                                        .ToArray();
        }

        /// <summary>
        /// Calls ForceUpdate on every set with at least one evolution that uses the item.
        /// </summary>
        public void ForceUpdateFishWithItem(short itemId)
        {
            var fishesWithItem = fishCollection.Values.Where(f => f.GetEvolutionInfoByItemId(itemId).Any());
            foreach (var fish in fishesWithItem)
            {
                fish.ForceUpdate();
            }
        }

        /// <summary>
        /// Drops duplicates by TemplateId, keeping the first entry met while walking the sets in
        /// dictionary order.
        /// </summary>
        public ItemRequiredStatus[] GetGiftableResources()
        {
            return fishCollection.Values.SelectMany(f => f.GetGiftableResources())
                                        .GroupBy(x => x.TemplateId)
                                        .Select(y => y.First())
                                        .ToArray();
        }

        /// <summary>
        /// Returns only sets the player owns; GetAllFishSets below also includes the rest.
        /// </summary>
        public FishSet[] GetCollectedFishSets()
        {
            return fishCollection.Values.Where(f => f.OwnsFish).ToArray();
        }

        public FishSet[] GetAllFishSets()
        {
            return fishCollection.Values.ToArray();
        }
    }
}
