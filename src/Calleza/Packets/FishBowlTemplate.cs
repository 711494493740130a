/*
 * Holds one fish bowl template received over the network and answers display questions about its
 * rewards. ReadPacketData fills the fields in wire order: template id, unlock time in seconds,
 * rarity, a reward count, each reward as a length-prefixed nested packet, and finally the extra
 * draw count. WritePacketData emits the fields in the same order. GetRewardImageType picks a chest
 * image for a bowl with several rewards and otherwise maps the first reward's type through
 * GetSingleProductType.
 */
using System;
using System.Linq;

using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Util;
using EatMe.FishBowl;

using Calleza.Enums;

namespace Calleza.Packets
{
    public class FishBowlTemplate : Packet
    {
        public short templateId;
        public int totalUnlockTimeSec;
        public FishBowlRarity rarity;
        public FishBowlReward[] rewards;
        public sbyte extraDraws;

        public FishBowlTemplate()
        {
        }

        /// <summary>
        /// isSingleItem forces the single-reward mapping even when several rewards exist; with two
        /// rewards and the default false the result is CHEST.
        /// </summary>
        public ProductType GetRewardImageType(bool isSingleItem = false)
        {
            return (rewards.Length > 1 && !isSingleItem) ? ProductType.CHEST : GetSingleProductType();
        }

        private ProductType GetSingleProductType()
        {
            FishBowlRewardType rewardType;
            if (rewards.Length > 0)
            {
                rewardType = rewards[0].type;
                switch (rewardType)
                {
                    case FishBowlRewardType.GOLD:
                        return ProductType.CHIPS;
                    case FishBowlRewardType.PREMIUM_CURRENCY:
                        return ProductType.PREMIUM_CURRENCY;
                    case FishBowlRewardType.TOURNAMENT_TICKET:
                        return ProductType.ITEM;
                    case FishBowlRewardType.TUTORIAL_FISH_1:
                    case FishBowlRewardType.TUTORIAL_FISH_2:
                    case FishBowlRewardType.TUTORIAL_FISH_3:
                        return ProductType.CHEST;
                    // Any other type counts as an item only when FishBowlService recognises it;
                    // otherwise control falls through to the NO_ADS return below, as it does for
                    // an empty reward list.
                    default:
                        if (Singleton<FishBowlService>.Instance.IsItem(rewardType))
                        {
                            return ProductType.ITEM;
                        }
                        break;
                }
            }

            UnityEngine.Debug.LogError("==== rewards length is zero, returning NO_ADS instead ====");
            return ProductType.NO_ADS;
        }

        public int TournamentTicketCount()
        {
            return rewards.Count(r => r.type == FishBowlRewardType.TOURNAMENT_TICKET);
        }

        public bool NeedToShowPopup()
        {
            return rewards.Length > 1;
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            templateId = protocol.ReadShort(buffer);
            totalUnlockTimeSec = protocol.ReadInt(buffer);
            rarity = (FishBowlRarity)protocol.ReadEnum(buffer, typeof(FishBowlRarity));
            rewards = new FishBowlReward[buffer.getShort()];
            for (int i = 0; i < rewards.Length; i++)
            {
                // Each reward is preceded by its byte length. After the nested packet is created,
                // the position is moved to start plus that length, so the next reward is read from
                // its own offset whatever CreatePacket consumed.
                int len = protocol.ReadShort(buffer);

                int start = buffer.Position;
                rewards[i] = (FishBowlReward)pf.CreatePacket(buffer, null);

                buffer.position(start + len);
            }
            extraDraws = protocol.ReadSByte(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, templateId);
            protocol.WriteInt(buffer, totalUnlockTimeSec);
            protocol.WriteByte(buffer, (byte)rarity);
            protocol.WriteShort(buffer, rewards.Length);
            for (int i = 0; i < rewards.Length; i++)
            {
                protocol.WriteShort(buffer, 0);


                rewards[i].SetPacketId(pf.GetPacketId(rewards[i]));
                rewards[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteSByte(buffer, extraDraws);
        }
    }
}
