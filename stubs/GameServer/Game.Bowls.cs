// Part of the stand-in for the game's servers: the fish bowl slots. One bowl unlocks at a time,
// timed by its template; a video takes the settings' speed-up minutes off; a bowl opens when its
// time is up, or at once for premium currency by the minutes left (free under the settings' free
// minutes) or for a video; its rewards are drawn from its template and credited.
using System;
using System.Linq;
using Calleza.Enums;
using Calleza.Packets;

namespace GameServer
{
    public partial class Game
    {
        /// <summary>The slot a match's extra (video) bowl goes in; the lobby shows the ones before it.</summary>
        public const int ExtraBowlSlot = 4;

        private BowlSlot SlotOf(Account account, sbyte slotId)
        {
            return slotId >= 0 && slotId < account.Slots.Length ? account.Slots[slotId] : null;
        }

        [PacketHandler]
        private void OnUnlockFishBowlSlot(Connection connection, CM_UNLOCK_FISHBOWL_SLOT packet)
        {
            var account = connection.Account;
            var slot = SlotOf(account, packet.slotId);
            var result = FishBowlUnlockResult.SUCCESS;
            if (slot == null || slot.State != FishBowlSlotState.LOCKED)
            {
                result = FishBowlUnlockResult.INVALID;
            }
            else if (account.Slots.Any(s => s.State == FishBowlSlotState.UNLOCKING && s.UnlockEndMs > NowMs()))
            {
                result = FishBowlUnlockResult.OUT_OF_UNLOCKABLE_SLOTS;
            }
            else
            {
                slot.State = FishBowlSlotState.UNLOCKING;
                slot.UnlockEndMs = NowMs() + Data.Bowl(slot.TemplateId).totalUnlockTimeSec * 1000L;
            }
            AnswerSlot(connection, packet.slotId, new SM_UNLOCK_FISHBOWL_SLOT { slotId = packet.slotId, result = result });
        }

        /// <summary>Sent after a video: takes the settings' speed-up minutes off an unlocking bowl.</summary>
        [PacketHandler]
        private void OnSpeedUpFishBowlSlot(Connection connection, CM_SPEED_UP_FISHBOWL_SLOT packet)
        {
            var slot = SlotOf(connection.Account, packet.slotId);
            var result = FishBowlSpeedUpResult.INVALID;
            if (slot != null && BowlSlot(connection.Account, packet.slotId).maySpeedUpByVideo)
            {
                slot.UnlockEndMs -= Data.settings.SpeedUpFishBowlByVideoMinutes * 60000L;
                result = FishBowlSpeedUpResult.SUCCESS;
            }
            AnswerSlot(connection, packet.slotId, new SM_SPEED_UP_FISHBOWL_SLOT { slotId = packet.slotId, result = result });
        }

        /// <summary>Opens a bowl whose unlock time is up.</summary>
        [PacketHandler]
        private void OnOpenFishBowlSlot(Connection connection, CM_OPEN_FISHBOWL_SLOT packet)
        {
            var slot = SlotOf(connection.Account, packet.slotId);
            var unlocked = slot != null && slot.State == FishBowlSlotState.UNLOCKING && slot.UnlockEndMs <= NowMs();
            OpenSlot(connection, packet.slotId, unlocked ? FishBowlOpenResult.SUCCESS : FishBowlOpenResult.INVALID);
        }

        /// <summary>
        /// Opens a locked or unlocking bowl at once: by a video that covers the time left
        /// (byVideoSpeedUp), by a video where the slot allows it (byVideo), or for premium currency
        /// by the minutes left.
        /// </summary>
        [PacketHandler]
        private void OnForcedOpenFishBowlSlot(Connection connection, CM_FORCED_OPEN_FISHBOWL_SLOT packet)
        {
            var account = connection.Account;
            var slot = SlotOf(account, packet.slotId);
            if (slot == null || slot.State == FishBowlSlotState.EMPTY)
            {
                OpenSlot(connection, packet.slotId, FishBowlOpenResult.INVALID);
                return;
            }
            var state = BowlSlot(account, packet.slotId);
            var minutesLeft = state.stateChangeTimeLeftSec / 60.0;
            var result = FishBowlOpenResult.SUCCESS;
            if (packet.byVideoSpeedUp)
            {
                if (!state.maySpeedUpByVideo || (int)minutesLeft > Data.settings.SpeedUpFishBowlByVideoMinutes)
                    result = FishBowlOpenResult.INVALID;
            }
            else if (packet.byVideo)
            {
                if (!state.mayOpenByVideo)
                    result = FishBowlOpenResult.OUT_OF_VIDEO_OPENS;
            }
            else if (slot.State == FishBowlSlotState.LOCKED || (int)minutesLeft > Data.settings.FreeFishBowlOpenMinutes)
            {
                var cost = (long)Math.Ceiling(minutesLeft * Data.settings.OpenFishBowlPerMinuteCost);
                if (account.PremiumCurrency < cost)
                {
                    result = FishBowlOpenResult.NOT_ENOUGH_CONCURENCY;
                }
                else
                {
                    account.PremiumCurrency -= cost;
                    connection.Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.PremiumCurrency });
                }
            }
            OpenSlot(connection, packet.slotId, result);
        }

        /// <summary>
        /// After a match: the extra bowl goes into the given slot and that slot's locked bowl into
        /// the extra slot.
        /// </summary>
        [PacketHandler]
        private void OnSwapExtraFishBowl(Connection connection, CM_SWAP_EXTRA_FISHBOWL packet)
        {
            var slots = connection.Account.Slots;
            var slot = SlotOf(connection.Account, packet.slotId);
            if (slot == null || packet.slotId == ExtraBowlSlot || slot.State != FishBowlSlotState.LOCKED || slots[ExtraBowlSlot].State != FishBowlSlotState.LOCKED)
            {
                Log.Warn(connection + ": CM_SWAP_EXTRA_FISHBOWL with slot " + packet.slotId + " refused");
                return;
            }
            slots[packet.slotId] = slots[ExtraBowlSlot];
            slots[ExtraBowlSlot] = slot;
            connection.Send(BowlSlot(connection.Account, packet.slotId));
            connection.Send(BowlSlot(connection.Account, ExtraBowlSlot));
        }

        /// <summary>The answer, then the slot's state (none for a slot id out of range).</summary>
        private void AnswerSlot(Connection connection, sbyte slotId, BranoVex.Network.Packets.Packet answer)
        {
            connection.Send(answer);
            if (SlotOf(connection.Account, slotId) != null)
            {
                connection.Send(BowlSlot(connection.Account, slotId));
            }
        }

        /// <summary>On SUCCESS empties the slot and credits the bowl's rewards (sent before the answer, which the client reads against the new counts).</summary>
        private void OpenSlot(Connection connection, sbyte slotId, FishBowlOpenResult result)
        {
            var account = connection.Account;
            var slot = SlotOf(account, slotId);
            var answer = new SM_OPEN_FISHBOWL_SLOT { slotId = slotId, result = result, rewards = new FishBowlOpenReward[0] };
            if (slot != null)
            {
                answer.fishbowlTemplateId = slot.TemplateId;
            }
            if (result == FishBowlOpenResult.SUCCESS)
            {
                answer.rewards = OpenBowl(connection, Data.Bowl(slot.TemplateId));
                account.TotalOpenedBowls++;
                slot.State = FishBowlSlotState.EMPTY;
                slot.TemplateId = -1;
            }
            AnswerSlot(connection, slotId, answer);
        }

        /// <summary>
        /// Draws a bowl's rewards: each of its template's rewards once, between half its max and
        /// its max, and one more fish item for each extra draw. Coins, premium currency and items
        /// are credited and their new counts sent.
        /// </summary>
        public FishBowlOpenReward[] OpenBowl(Connection connection, FishBowlTemplate template)
        {
            var account = connection.Account;
            var items = template.rewards.Where(r => BowlItem(r.type) >= 0).ToArray();
            var draws = template.rewards.Concat(Enumerable.Range(0, items.Length > 0 ? template.extraDraws : 0)
                .Select(i => items[Random.Shared.Next(items.Length)]));
            var rewards = draws.Select(r => new FishBowlOpenReward
            {
                type = r.type,
                value = Random.Shared.Next((r.max + 1) / 2, r.max + 1),
                extraValue = BowlItem(r.type),
            }).Where(r => r.value > 0 && (r.type == FishBowlRewardType.GOLD || r.type == FishBowlRewardType.PREMIUM_CURRENCY || r.extraValue >= 0)).ToArray();
            foreach (var reward in rewards)
            {
                if (reward.type == FishBowlRewardType.GOLD)
                {
                    account.Coins += reward.value;
                    connection.Send(new SM_CHIPS_UPDATED { chips = account.Coins });
                }
                else if (reward.type == FishBowlRewardType.PREMIUM_CURRENCY)
                {
                    account.PremiumCurrency += reward.value;
                    connection.Send(new SM_PREMIUM_CURRENCY_UPDATED { premiumCurrency = account.PremiumCurrency });
                }
                else
                {
                    var id = (short)reward.extraValue;
                    short count;
                    account.Items.TryGetValue(id, out count);
                    account.Items[id] = (short)(count + reward.value);
                    connection.Send(new SM_ITEM_INFO { itemId = id, amount = account.Items[id] });
                }
            }
            return rewards;
        }

        /// <summary>
        /// A fish part or resource reward's item: one of the items the fish evolutions need
        /// (item id * 10 + rarity; parts below 100, resources from 100) of the reward's rarity and
        /// kind, else of its rarity; -1 for other rewards or when the game's data has none.
        /// </summary>
        private int BowlItem(FishBowlRewardType type)
        {
            int rarity;
            if (type >= FishBowlRewardType.COMMON_FISH_PART && type <= FishBowlRewardType.EPIC_FISH_RESOURCE)
                rarity = (type - FishBowlRewardType.COMMON_FISH_PART) / 2;
            else if (type == FishBowlRewardType.LEGENDARY_FISH_PART || type == FishBowlRewardType.LEGENDARY_FISH_RESOURCE)
                rarity = (int)Rarity.LEGENDARY;
            else
                return -1;
            var part = type == FishBowlRewardType.LEGENDARY_FISH_PART || (type < FishBowlRewardType.LEGENDARY_FISH_PART && (type - FishBowlRewardType.COMMON_FISH_PART) % 2 == 0);
            var ofRarity = Data.fish.SelectMany(f => f.evolutions).SelectMany(e => e.unlockCosts).Select(c => (int)c.itemId)
                .Where(id => id % 10 == rarity).Distinct().ToArray();
            var ofKind = ofRarity.Where(id => (id < 100) == part).ToArray();
            var pick = ofKind.Length > 0 ? ofKind : ofRarity;
            return pick.Length > 0 ? pick[Random.Shared.Next(pick.Length)] : -1;
        }
    }
}
