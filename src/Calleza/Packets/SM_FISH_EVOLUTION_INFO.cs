using System.Linq;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Util;
using Calleza.Enums;
using EatMe.Character;
using EatMe.FishCollection;
using EatMe.GameData;

namespace Calleza.Packets
{
    /// <summary>
    /// One evolution of a fish: its state, breeding end time, the items it costs and its in-game
    /// data. Each unlock cost is an SM_ITEM_INFO whose itemId is an item template id (item id * 10
    /// + rarity) and whose amount is the count needed. The client fills in the rest with Init.
    /// </summary>
    public class SM_FISH_EVOLUTION_INFO : Packet
    {
        public sbyte evolution;
        public FishEvolutionState fishState;
        /// <summary>
        /// Milliseconds since 1970 (UTC) at which breeding finishes.
        /// </summary>
        public long fishFinishedBreedingTimeMs;
        public SM_ITEM_INFO[] unlockCosts;
        public FishData data;

        public FishType FishType { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        /// <summary>
        /// One status per unlock cost, in the same order. Empty until Init.
        /// </summary>
        public ItemRequiredStatus[] ItemsRequiredStatus { get; private set; }

        public SM_FISH_EVOLUTION_INFO()
        {
            ItemsRequiredStatus = new ItemRequiredStatus[0];
        }

        /// <summary>
        /// Client-side set-up once the owning fish is known: names it and builds the item
        /// requirements from unlockCosts.
        /// </summary>
        public void Init(FishType fishType, string name, string description)
        {
            FishType = fishType;
            Name = name;
            Description = description;
            ItemsRequiredStatus = unlockCosts == null
                ? new ItemRequiredStatus[0]
                : unlockCosts.Select(cost => new ItemRequiredStatus(cost.itemId, cost.amount)).ToArray();
        }

        /// <summary>
        /// Breeding time left, never negative; 0 for an evolution that is not breeding.
        /// </summary>
        public long TimeRemainingMs
        {
            get
            {
                if (fishState != FishEvolutionState.BREEDING)
                {
                    return 0;
                }
                return System.Math.Max(0L, fishFinishedBreedingTimeMs - DateUtil.CurrentEpocTimeMillis());
            }
        }

        /// <summary>
        /// Locked with every item collected, so breeding can start.
        /// </summary>
        public bool IsReadyToHatch
        {
            get { return fishState == FishEvolutionState.LOCKED && HasCollectedAllItems(); }
        }

        /// <summary>
        /// Breeding has finished and the fish waits to be collected.
        /// </summary>
        public bool IsReadyToCollect
        {
            get { return fishState == FishEvolutionState.BREEDING && TimeRemainingMs <= 0; }
        }

        public bool HasCollectedAllItems()
        {
            return ItemsRequiredStatus.All(item => item.IsCollected);
        }

        /// <summary>
        /// An evolution past LOCKED, or one with at least one part found or nothing left to find.
        /// </summary>
        public bool HasFoundAnyParts()
        {
            return fishState != FishEvolutionState.LOCKED
                || ItemsRequiredStatus.Any(item => item.ItemCollectedCount > 0)
                || HasCollectedAllItems();
        }

        /// <summary>
        /// cost is the premium currency that finishing breeding now takes.
        /// </summary>
        public bool HasEnoughToSpeedupBreeding(out int cost)
        {
            cost = Singleton<FishCollectionService>.Instance.GetCostToSpeedupBreeding(TimeRemainingMs);
            return Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency(cost);
        }

        public int GetTotalItemsNeeded()
        {
            return ItemsRequiredStatus.Sum(item => item.ItemRequiredAmount);
        }

        /// <summary>
        /// Items collected towards this evolution; surplus of an item does not count.
        /// </summary>
        public int GetTotalItemsCollected()
        {
            return ItemsRequiredStatus.Sum(item => item.ItemCollectedCount);
        }

        /// <summary>
        /// The same total as it was before the last item updates.
        /// </summary>
        public int GetPrevTotalItemsCollected()
        {
            return ItemsRequiredStatus.Sum(item => item.PrevItemCollectedCount);
        }

        /// <summary>
        /// 0 to 100; an evolution that needs nothing counts as complete.
        /// </summary>
        public float GetCollectedProgressPercentage()
        {
            int needed = GetTotalItemsNeeded();
            return needed == 0 ? 100f : GetTotalItemsCollected() * 100f / needed;
        }

        public bool RequiresItem(int itemTemplateId)
        {
            return ItemsRequiredStatus.Any(item => item.TemplateId == itemTemplateId);
        }

        /// <summary>
        /// Null when this evolution does not need the item.
        /// </summary>
        public ItemRequiredStatus GetItemRequireStatus(int itemTemplateId)
        {
            return ItemsRequiredStatus.FirstOrDefault(item => item.TemplateId == itemTemplateId);
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            evolution = protocol.ReadSByte(buffer);
            fishState = (FishEvolutionState)protocol.ReadEnum(buffer, typeof(FishEvolutionState));
            fishFinishedBreedingTimeMs = protocol.ReadLong(buffer);
            unlockCosts = new SM_ITEM_INFO[buffer.getShort()];
            for (int i = 0; i < unlockCosts.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                unlockCosts[i] = (SM_ITEM_INFO)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
            int dataLen = protocol.ReadShort(buffer);
            int dataStart = buffer.Position;
            data = (FishData)pf.CreatePacket(buffer, null);
            buffer.position(dataStart + dataLen);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteSByte(buffer, evolution);
            protocol.WriteByte(buffer, (byte)fishState);
            protocol.WriteLong(buffer, fishFinishedBreedingTimeMs);
            protocol.WriteShort(buffer, unlockCosts.Length);
            for (int i = 0; i < unlockCosts.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                unlockCosts[i].SetPacketId(pf.GetPacketId(unlockCosts[i]));
                unlockCosts[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteShort(buffer, 0);
            data.SetPacketId(pf.GetPacketId(data));
            data.WritePacketBody(protocol, buffer, pf);
        }
    }
}
