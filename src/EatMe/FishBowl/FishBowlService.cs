/*
 * Keeps the client-side state of five fish bowl slots and turns server packets and player requests
 * about them into slot updates, reminders, analytics and reward data. Initialization registers the
 * packet listeners, creates one FishBowl per slot and starts a once-a-second coroutine that counts
 * down unlocking bowls. Server packets refresh slot data, cache bowl templates by id, schedule or
 * cancel a local reminder per slot and build the reward popup when a bowl is opened. Player
 * actions (unlock, speed up, force open, open) only send request packets, and the resulting state
 * changes arrive later through those listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Calleza.Packets;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using Calleza.Enums;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Util;
using EatMe.FishCollection;
using EatMe.Config;
using EatMe.Analytics;
using EatMe.GameData;
using EatMe.PushNotification;
using BranoVex.InAppPurchase;
using Debug = BranoVex.Util.Debug;

namespace EatMe.FishBowl
{
    public class FishBowlService : Singleton<FishBowlService>
    {
        private const string FISH_BOWL_NOTIFICATION_TEMPLATE = "UNLOCK_SLOT_{0}_NOTIFICATION";
        private const int MAX_FISH_BOWLS = 5;
        private const int MAX_CONCURRENT_UNLOCK = 1;

        public bool DoubleUnlockActive;

        /// <summary>
        /// Indexed by slot id from 0 to 4; every element is filled by InitializeFishBowls, so
        /// lookups by slot assume that has run and that the id is in range.
        /// </summary>
        private readonly FishBowl[] fishBowls = new FishBowl[MAX_FISH_BOWLS];
        /// <summary>
        /// Filled only by OnReceivedFishBowlTemplates; OpenFishBowlResult and GetFishBowlTemplate
        /// read it with the indexer, so a template id that has not arrived yet throws instead of
        /// returning null.
        /// </summary>
        private readonly Dictionary<int, FishBowlTemplate> fishBowlTemplates = new Dictionary<int, FishBowlTemplate>();

        public bool HasTutorialFishBowl
        {
            // IsInited is checked first so that Template is only read on slots that have been set
            // up.
            get { return fishBowls.Any(fishBowl => fishBowl.IsInited && fishBowl.Template.rarity == FishBowlRarity.TUTORIAL); }
        }

        public bool IsAllFishBowlSlotsInited
        {
            get { return fishBowls.All(fishBowl => fishBowl.IsInited); }
        }

        /// <summary>
        /// Order matters: the bowls must exist before the countdown coroutine first runs and before
        /// slot packets are routed to them by index.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            Server.INSTANCE.RegisterPacketListeners(this);
            InitializeFishBowls();
            SetupUnlockTimerDecrementLoop();
            // The helper's component is attached through the GameObject constructor, and no
            // reference to the object is kept here.
            new GameObject("_ForgotToUnlockFishBowlHelper", typeof(ForgotToUnlockFishBowlHelper));
        }

        private void InitializeFishBowls()
        {
            for (sbyte i = 0; i < MAX_FISH_BOWLS; i++)
            {
                fishBowls[i] = new FishBowl(i);
            }
        }

        public FishBowlSlotController CreateFishBowlSlotController(int slotId, IFishBowlSlotView slotView)
        {
            return new FishBowlSlotController(fishBowls[slotId], slotView);
        }

        private void SetupUnlockTimerDecrementLoop()
        {
            MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(UpdateTimeLeftOnFishBowls());
        }

        /// <summary>
        /// Runs forever on the task manager's coroutine runner, lowering each unlocking bowl with
        /// time left by one second per tick; bowls already at zero are skipped, so the counter
        /// never goes below zero here.
        /// </summary>
        private IEnumerator UpdateTimeLeftOnFishBowls()
        {
            while (true)
            {
                yield return new WaitForSeconds(1);
                foreach (FishBowl fishBowl in fishBowls.Where(fishBowl => fishBowl.State == FishBowlSlotState.UNLOCKING && fishBowl.TimeLeftUntilUnlockInSec > 0))
                {
                    fishBowl.DecrementUnlockTimeLeft();
                }
            }
        }

        /// <summary>
        /// Returns COMMON, after logging an error, when the slot is EMPTY or the id is 5 or more;
        /// otherwise returns the rarity of the slot's template.
        /// </summary>
        public FishBowlRarity GetBowlRarityForSlot(int slotId)
        {
            if (slotId < MAX_FISH_BOWLS)
            {
                if (fishBowls[slotId].State == FishBowlSlotState.EMPTY)
                {
                    Debug.LogError("No fish bowl available at slotId:" + slotId + " defaulting to common rarity");
                }
                else
                {
                    return fishBowls[slotId].Template.rarity;
                }
            }
            else
            {
                Debug.LogError("Invalid slot id:" + slotId + " defaulting to common rarity");
            }

            return FishBowlRarity.COMMON;
        }

        #region Server Response Handlers

        [PacketListener]
        private void OnSpeedUpFishBowlSlotUpdate(SM_SPEED_UP_FISHBOWL_SLOT packet)
        {
            Debug.LogFormat("Received Speed Up Fish Bowl Slot Data (Slot ID: {0}, Result: {1})", packet.slotId, packet.result);
        }

        [PacketListener]
        private void OnFishBowlSlotUpdate(SM_FISHBOWL_SLOT slotPacket)
        {
            // The packet's slot id is used directly as the array index.
            fishBowls[slotPacket.slotId].UpdateSlotData(slotPacket);
        }

        [PacketListener]
        private void OnUnlockFishbowlResult(SM_UNLOCK_FISHBOWL_SLOT unlockBowlResponse)
        {
            Debug.LogFormat("Unlock fishbowl slot {0} result {1}", unlockBowlResponse.slotId, unlockBowlResponse.result);

            // The reminder is due after the template's full unlock time counted from now, not
            // after the bowl's current remaining time, and it is keyed by the slot alias so that
            // OpenFishBowlResult can cancel it.
            if (unlockBowlResponse.result == FishBowlUnlockResult.SUCCESS)
            {
                Singleton<ServicePushNotification>.Instance.ScheduleLocalNotificaiton(GetNotificationAlias(unlockBowlResponse.slotId), DateTime.Now.AddSeconds(fishBowls[unlockBowlResponse.slotId].Template.totalUnlockTimeSec), FishBowlUtil.RarityTypeToLocalToficationType(fishBowls[unlockBowlResponse.slotId].Template.rarity));
            }
        }

        [PacketListener]
        private void OpenFishBowlResult(SM_OPEN_FISHBOWL_SLOT openBowlResponse)
        {
            Debug.LogFormat("Open fishbowl slot {0} result {1} with {2} rewards", openBowlResponse.slotId, openBowlResponse.result, openBowlResponse.rewards.Length);

            if (openBowlResponse.result == FishBowlOpenResult.SUCCESS)
            {
                // Requires the template with this id to have been received already.
                FishBowlTemplate fishbowlTemplate = fishBowlTemplates[openBowlResponse.fishbowlTemplateId];
                FishBowlRewardData[] fishBowlRewardData = GenerateFishBowlRewardData(openBowlResponse.rewards, fishbowlTemplate.rarity);
                GameDataContainer.PlayerData.TotalOpenedFishBowls++;

                // Show Rewards
                bool shouldShowRewardPopup = !fishBowlRewardData.All(r => r.Type == FishBowlRewardType.GOLD || r.Type == FishBowlRewardType.PREMIUM_CURRENCY);
                if (shouldShowRewardPopup)
                {
                    PopupController<FishBowlRewardPopupController>.Instance.Show(fishBowlRewardData, fishbowlTemplate.rarity);
                }

                // Only slots 0 to 3 have their reminder cancelled here, so slot 4's reminder is
                // left in place.
                if (openBowlResponse.slotId >= 0 && openBowlResponse.slotId < 4)
                {
                    Singleton<ServicePushNotification>.Instance.CancelLocalNotification(GetNotificationAlias(openBowlResponse.slotId));
                }
            }
        }

        /// <summary>
        /// Builds one entry per server reward in the same order, attaching item-related evolutions
        /// and a before-reward count, and logs analytics for each reward as a side effect.
        /// </summary>
        public FishBowlRewardData[] GenerateFishBowlRewardData(FishBowlOpenReward[] rewards, FishBowlRarity rarity)
        {
            FishBowlRewardData[] fishBowlRewardData = new FishBowlRewardData[rewards.Length];
            int rewardDataIndex = 0;

            foreach (var reward in rewards)
            {
                Debug.LogFormat("===== Reward Type : {0} | Id:{1}====", reward.type, reward.extraValue);

                FishBowlRewardData rewardData = new FishBowlRewardData
                {
                    Type = reward.type,
                    Count = reward.value,
                    ExtraValue = reward.extraValue
                };
                fishBowlRewardData[rewardDataIndex] = rewardData;
                // Only item rewards get evolution info, looked up from the collection by the
                // reward's extra value; every other type gets an empty array.
                rewardData.AffectedFishEvolutions = IsItem(reward.type) ? Singleton<FishCollectionService>.Instance.GetTop3CompletedFishEvolutions(reward.extraValue) : new SM_FISH_EVOLUTION_INFO[0];

                LogAnalyticsForReward(reward, rarity);
                SetNewRewardCountValues(rewardData);
                rewardDataIndex++;
            }

            return fishBowlRewardData;
        }

        /// <summary>
        /// Gold and premium currency are logged as coin or shell increases tagged with the bowl
        /// rarity; item rewards are sent as an event whose text is the item name, a colon and the
        /// rarity; any other type is not logged.
        /// </summary>
        private void LogAnalyticsForReward(FishBowlOpenReward reward, FishBowlRarity rarity)
        {
            if (reward.type == FishBowlRewardType.GOLD)
            {
                Singleton<AnalyticsService>.Instance.LogIncreaseCoins(reward.value, rarity.ToString(), "DEFAULT");
            }
            else if (reward.type == FishBowlRewardType.PREMIUM_CURRENCY)
            {
                Singleton<AnalyticsService>.Instance.LogIncreaseShells(reward.value, rarity.ToString(), "DEFAULT");
            }
            else if (IsItem(reward.type))
            {
                Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.FISH_BOWL_REWARD, ItemNameHelper.ToItemNameStr(reward.extraValue) + ":" + rarity);
            }
        }

        /// <summary>
        /// Derives the count shown before the reward by subtracting the reward from the player's
        /// current total, which treats that total as already including it; for example 7 owned
        /// cards and a reward of 3 give 4. Only fish card counts are clamped at zero, so 2 owned
        /// and a reward of 3 gives 0; reward types outside these four branches keep the default
        /// value.
        /// </summary>
        private void SetNewRewardCountValues(FishBowlRewardData fishBowlRewardData)
        {
            if (fishBowlRewardData.Type == FishBowlRewardType.NORMAL_FISH ||
                fishBowlRewardData.Type == FishBowlRewardType.RARE_FISH ||
                fishBowlRewardData.Type == FishBowlRewardType.EPIC_FISH)
            {
                FishSet fishSet = Singleton<FishCollectionService>.Instance.GetCollectedFish(fishBowlRewardData.ExtraValue);
                fishBowlRewardData.BeforeRewardCount = Mathf.Max(0, fishSet.OwnedCardsCount - fishBowlRewardData.Count);
            }
            else if (fishBowlRewardData.Type == FishBowlRewardType.GOLD)
            {
                fishBowlRewardData.BeforeRewardCount = (int)GameDataContainer.PlayerData.coin - fishBowlRewardData.Count;
            }
            else if (fishBowlRewardData.Type == FishBowlRewardType.PREMIUM_CURRENCY)
            {
                fishBowlRewardData.BeforeRewardCount = (int)GameDataContainer.PlayerData.PremiumCurrency - fishBowlRewardData.Count;
            }
            else if (IsItem(fishBowlRewardData.Type))
            {
                fishBowlRewardData.BeforeRewardCount = Singleton<PlayerGameDataService>.Instance.GetItemCount((short)fishBowlRewardData.ExtraValue) - fishBowlRewardData.Count;
            }
        }

        [PacketListener]
        private void OnReceivedFishBowlTemplates(SM_FISHBOWL_TEMPLATES fishbowlTemplates)
        {
            foreach (var template in fishbowlTemplates.templates)
            {
                // Assigning through the indexer means a template id that arrives again replaces
                // the earlier entry instead of throwing.
                fishBowlTemplates[template.templateId] = template;
            }
        }

        #endregion

        /// <summary>
        /// For example, slot 2 gives "UNLOCK_SLOT_2_NOTIFICATION"; scheduling and cancelling both
        /// use this alias, so they refer to the same reminder.
        /// </summary>
        private string GetNotificationAlias(sbyte slotId)
        {
            return string.Format(FISH_BOWL_NOTIFICATION_TEMPLATE, slotId);
        }

        /// <summary>
        /// A bowl counts only while it is UNLOCKING with time left, so a bowl whose timer has
        /// reached zero no longer blocks another unlock; with a limit of 1, any single running
        /// countdown makes this true.
        /// </summary>
        public bool TooManyUnlocksInProgress()
        {
            return fishBowls.Count(bowl => bowl.State == FishBowlSlotState.UNLOCKING && bowl.TimeLeftUntilUnlockInSec > 0) >= MAX_CONCURRENT_UNLOCK;
        }

        /// <summary>
        /// True only when no countdown is running and at least one slot is LOCKED.
        /// </summary>
        public bool HasFishBowlToUnlock()
        {
            return !TooManyUnlocksInProgress() && fishBowls.Count(bowl => bowl.State == FishBowlSlotState.LOCKED) > 0;
        }

        public void OnRequestUnlock(sbyte slotId)
        {
            Debug.LogFormat("Requesting to start unlocking slot {0}", slotId);
            Server.INSTANCE.SendPacket(new CM_UNLOCK_FISHBOWL_SLOT { slotId = slotId });
        }

        /// <summary>
        /// The shell decrease is logged with the cost computed locally before the server has
        /// replied, and the locally counted time left is sent for the server to use.
        /// </summary>
        public void RequestForceOpenFishBowl(sbyte slotId, bool byVideo = false, bool byVideoSpeedup = false)
        {
            FishBowl fishBowl = fishBowls[slotId];
            int timeLeft = fishBowl.TimeLeftUntilUnlockInSec;

            Debug.LogFormat("Requesting to Force Open FishBowl slot {0}, at time {1}", slotId, timeLeft);
            Singleton<AnalyticsService>.Instance.LogDecreaseShells(GetCostToForceOpen(fishBowl.SlotId), AcquireItemSource.FISH_BOWL_FORCE_UNLOCK.ToString(), fishBowl.Template.rarity.ToString());
            Server.INSTANCE.SendPacket(new CM_FORCED_OPEN_FISHBOWL_SLOT
            {
                slotId = slotId,
                timeLeftSec = timeLeft,
                byVideo = byVideo,
                byVideoSpeedUp = byVideoSpeedup
            });
        }

        /// <summary>
        /// LOCKED bowls use the template's full unlock time and UNLOCKING bowls use their remaining
        /// time; any other state leaves -1, which integer division turns into 0 minutes, so that
        /// case ends in the force-open branch.
        /// </summary>
        public void RequestSpeedUpUnlockFishBowl(sbyte slotId)
        {
            FishBowl fishBowl = fishBowls[slotId];
            int timeLeft = -1;

            switch (fishBowl.State)
            {
                case FishBowlSlotState.LOCKED:
                    timeLeft = fishBowl.TotalUnlockTimeInSec;
                    break;
                case FishBowlSlotState.UNLOCKING:
                    timeLeft = fishBowl.TimeLeftUntilUnlockInSec;
                    break;
            }
            Debug.LogFormat("Requesting to speed up unlock FishBowl slot {0}, at time {1}", slotId, timeLeft);

            // timeLeft / 60 is integer division, so 3599 s becomes 59 minutes. With a configured
            // amount of 30 minutes that sends a speed-up request, while 20 s gives 0 minutes and
            // is sent as a force open flagged as a video speed-up.
            int minutesLeft = Mathf.FloorToInt(timeLeft / 60);
            // speed up
            if (minutesLeft > MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BOWL_SPEED_UP_AMOUNT_MINS))
            {
                Server.INSTANCE.SendPacket(new CM_SPEED_UP_FISHBOWL_SLOT
                {
                    slotId = slotId
                });
            }
            // force
            else
            {
                Server.INSTANCE.SendPacket(new CM_FORCED_OPEN_FISHBOWL_SLOT
                {
                    slotId = slotId,
                    timeLeftSec = timeLeft,
                    byVideo = false,
                    byVideoSpeedUp = true
                });
            }
        }

        // This function will be called when clicking SLOT
        public void RequestOpenFishBowl(sbyte slotId)
        {
            Debug.LogFormat("Requesting to open FishBowl slot {0}", slotId);

            FishBowl fishBowl = fishBowls[slotId];

            Server.INSTANCE.SendPacket(new CM_OPEN_FISHBOWL_SLOT
            {
                slotId = slotId
            });
        }

        /// <summary>
        /// Cost is the minutes left times the configured per-minute cost, rounded up: 150 s left at
        /// 0.5 per minute gives 2.5 × 0.5 = 1.25, which becomes 2. States other than UNLOCKING are
        /// priced on the template's full unlock time.
        /// </summary>
        public int GetCostToForceOpen(FishBowl fishBowl)
        {
            if (fishBowl.State == FishBowlSlotState.UNLOCKING)
            {
                return Mathf.CeilToInt((float)(TimeSpan.FromSeconds(fishBowl.TimeLeftUntilUnlockInSec).TotalMinutes * MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.OPEN_FISH_BOWL_PER_MINUTE_COST)));
            }
            return Mathf.CeilToInt((float)(TimeSpan.FromSeconds(fishBowl.Template.totalUnlockTimeSec).TotalMinutes * MonoSingleton<ConfigService>.Instance.GetConfigFloat(ConfigNames.OPEN_FISH_BOWL_PER_MINUTE_COST)));
        }

        public int GetCostToForceOpen(sbyte slotId)
        {
            return GetCostToForceOpen(fishBowls[slotId]);
        }

        public FishBowlTemplate GetFishBowlTemplate(int templateId)
        {
            return fishBowlTemplates[templateId];
        }

        public FishBowl GetFishBowl(int slotId)
        {
            return fishBowls[slotId];
        }

        public int FishBowlCount()
        {
            // Counts every slot that is not EMPTY, including slots that are unlocking or unlocked.
            return fishBowls.Count(f => f.State != FishBowlSlotState.EMPTY);
        }

        /// <summary>
        /// Part, resource and tutorial fish types are treated as items; the plain NORMAL, RARE and
        /// EPIC fish card types and the currencies are not.
        /// </summary>
        public bool IsItem(FishBowlRewardType type)
        {
            return type == FishBowlRewardType.COMMON_FISH_PART
                || type == FishBowlRewardType.UNCOMMON_FISH_PART
                || type == FishBowlRewardType.RARE_FISH_PART
                || type == FishBowlRewardType.EPIC_FISH_PART
                || type == FishBowlRewardType.LEGENDARY_FISH_PART

                || type == FishBowlRewardType.COMMON_FISH_RESOURCE
                || type == FishBowlRewardType.UNCOMMON_FISH_RESOURCE
                || type == FishBowlRewardType.RARE_FISH_RESOURCE
                || type == FishBowlRewardType.EPIC_FISH_RESOURCE
                || type == FishBowlRewardType.LEGENDARY_FISH_RESOURCE

                || type == FishBowlRewardType.TUTORIAL_FISH_1
                || type == FishBowlRewardType.TUTORIAL_FISH_2
                || type == FishBowlRewardType.TUTORIAL_FISH_3;
        }

        public bool IsCurrency(FishBowlRewardType type)
        {
            return (type == FishBowlRewardType.GOLD || type == FishBowlRewardType.PREMIUM_CURRENCY);
        }

        /// <summary>
        /// The last slot (index 4) is used as the bonus bowl. The result is -1 when that bowl is
        /// COMMON or when no other LOCKED bowl is found. Otherwise the search runs through the
        /// rarities from COMMON up to MAGICAL_TANK and stops at the lowest one that has a match,
        /// taking the lowest slot index within it; for example, slot 0 RARE and slot 1 UNCOMMON
        /// with an EPIC bonus bowl yield slot 1.
        /// </summary>
        public sbyte GetLowestRaritySlotIdFromReward()
        {
            sbyte lowestRaritySlotId = -1;
            FishBowlRarity bonusFishBowlRarity = fishBowls[MAX_FISH_BOWLS - 1].Template.rarity;

            if (bonusFishBowlRarity == FishBowlRarity.COMMON)
            {
                return lowestRaritySlotId;
            }

            // Template is read on every slot in each search, including slots that are not LOCKED.
            FishBowl bowl = fishBowls.FirstOrDefault(x => (x.Template.rarity == FishBowlRarity.COMMON) && (x.State == FishBowlSlotState.LOCKED) && (x.SlotId != MAX_FISH_BOWLS - 1));
            if (bowl == null)
            {
                bowl = fishBowls.FirstOrDefault(x => (x.Template.rarity == FishBowlRarity.UNCOMMON) && (x.State == FishBowlSlotState.LOCKED) && (x.SlotId != MAX_FISH_BOWLS - 1));
            }
            if (bowl == null)
            {
                bowl = fishBowls.FirstOrDefault(x => (x.Template.rarity == FishBowlRarity.RARE) && (x.State == FishBowlSlotState.LOCKED) && (x.SlotId != MAX_FISH_BOWLS - 1));
            }
            if (bowl == null)
            {
                bowl = fishBowls.FirstOrDefault(x => (x.Template.rarity == FishBowlRarity.EPIC) && (x.State == FishBowlSlotState.LOCKED) && (x.SlotId != MAX_FISH_BOWLS - 1));
            }
            if (bowl == null)
            {
                bowl = fishBowls.FirstOrDefault(x => (x.Template.rarity == FishBowlRarity.GIANT_TANK) && (x.State == FishBowlSlotState.LOCKED) && (x.SlotId != MAX_FISH_BOWLS - 1));
            }
            if (bowl == null)
            {
                bowl = fishBowls.FirstOrDefault(x => (x.Template.rarity == FishBowlRarity.MAGICAL_TANK) && (x.State == FishBowlSlotState.LOCKED) && (x.SlotId != MAX_FISH_BOWLS - 1));
            }
            lowestRaritySlotId = (bowl == null) ? (sbyte)(-1) : bowl.SlotId;

            if (bowl == null)
            {
                return lowestRaritySlotId;
            }

            // The value found here feeds only the log line and the comparisons below; every path
            // from here returns the slot id found above.
            FishBowlRarity lowestFishBowlRarity = bowl.Template.rarity;
            Debug.LogFormat("LOWEST RARITY == {0} ID :: {1}", lowestFishBowlRarity, lowestRaritySlotId);

            if (lowestFishBowlRarity == FishBowlRarity.COMMON)
            {
                return lowestRaritySlotId;
            }

            if (bonusFishBowlRarity == FishBowlRarity.RARE && lowestFishBowlRarity == FishBowlRarity.UNCOMMON)
            {
                return lowestRaritySlotId;
            }

            if (bonusFishBowlRarity == FishBowlRarity.EPIC && (lowestFishBowlRarity == FishBowlRarity.UNCOMMON || lowestFishBowlRarity == FishBowlRarity.RARE))
            {
                return lowestRaritySlotId;
            }

            if (bonusFishBowlRarity == FishBowlRarity.GIANT_TANK && (lowestFishBowlRarity == FishBowlRarity.UNCOMMON || lowestFishBowlRarity == FishBowlRarity.RARE || lowestFishBowlRarity == FishBowlRarity.EPIC))
            {
                return lowestRaritySlotId;
            }
            if (bonusFishBowlRarity == FishBowlRarity.MAGICAL_TANK && (lowestFishBowlRarity == FishBowlRarity.UNCOMMON || lowestFishBowlRarity == FishBowlRarity.RARE || lowestFishBowlRarity == FishBowlRarity.EPIC || lowestFishBowlRarity == FishBowlRarity.GIANT_TANK))
            {
                return lowestRaritySlotId;
            }

            if (bonusFishBowlRarity == FishBowlRarity.SUPER_MAGICAL_TANK && (lowestFishBowlRarity == FishBowlRarity.UNCOMMON || lowestFishBowlRarity == FishBowlRarity.RARE || lowestFishBowlRarity == FishBowlRarity.EPIC || lowestFishBowlRarity == FishBowlRarity.GIANT_TANK || lowestFishBowlRarity == FishBowlRarity.MAGICAL_TANK))
            {
                return lowestRaritySlotId;
            }

            return lowestRaritySlotId;
        }
    }
}
