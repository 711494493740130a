/*
 * Serializes one frame's world changes as a frame number followed by nine lists. Each list is
 * written as a short count, then one nested packet per item, each behind a length short.
 * ReadPacketData and WritePacketData walk the lists in the same fixed order: eaters, coins, eggs,
 * eaten eaters, eaten food, new food, eaten coins, eaten eggs and new sea weed. The packet factory
 * decodes the items themselves; this class only frames them and keeps the buffer aligned between
 * them.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// What changed in the match world during one frame: where every eater, coin and egg moves
    /// (with each eater's food count), who ate or bit whom, the food, coins and eggs taken, the food
    /// that grew back and the sea weed that sprang up. In eatenFood, eatenCoins and eatenFishEggs
    /// itemId is the food, coin or egg id; an egg with eaterId -1 burst or faded without hitting
    /// anyone.
    /// </summary>
    public class SM_WORLD_FRAME_UPDATE : Packet
    {
        public int frame;
        /// <summary>
        /// All nine arrays must be non-null before writing, since each Length is read; an empty
        /// array writes a zero count.
        /// </summary>
        public EaterMovementUpdateData[] eaters;
        public CoinData[] coins;
        public FishEggData[] fishEggs;
        public EaterEatData[] eatenEaters;
        public ItemEatenData[] eatenFood;
        public FoodData[] newFood;
        public ItemEatenData[] eatenCoins;
        public ItemEatenData[] eatenFishEggs;
        public SeaWeedData[] newSeaWeeds;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            frame = protocol.ReadInt(buffer);
            // The count is read straight from the buffer as a short. A negative count throws
            // OverflowException at allocation, and zero skips the loop, so the next list's count
            // follows directly.
            eaters = new EaterMovementUpdateData[buffer.getShort()];
            for (int i = 0; i < eaters.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                // The explicit cast throws InvalidCastException when the factory returns another
                // packet type, and lets a null result through into the array.
                eaters[i] = (EaterMovementUpdateData)pf.CreatePacket(buffer, null);
                // Jumping to start plus len, rather than trusting the factory, keeps the lists
                // aligned: if len is 20 and start is 100, the next item begins at 120 even when
                // the factory read only 16 bytes.
                buffer.position(start + len);
            }
            coins = new CoinData[buffer.getShort()];
            for (int i = 0; i < coins.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                coins[i] = (CoinData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
            fishEggs = new FishEggData[buffer.getShort()];
            for (int i = 0; i < fishEggs.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                fishEggs[i] = (FishEggData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
            eatenEaters = new EaterEatData[buffer.getShort()];
            for (int i = 0; i < eatenEaters.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                eatenEaters[i] = (EaterEatData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
            // eatenFood, eatenCoins and eatenFishEggs all decode as ItemEatenData, so only their
            // place in this sequence tells food, coin and egg entries apart. Swapping two of these
            // blocks would still parse but would mislabel every entry.
            eatenFood = new ItemEatenData[buffer.getShort()];
            for (int i = 0; i < eatenFood.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                eatenFood[i] = (ItemEatenData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
            newFood = new FoodData[buffer.getShort()];
            for (int i = 0; i < newFood.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                newFood[i] = (FoodData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
            eatenCoins = new ItemEatenData[buffer.getShort()];
            for (int i = 0; i < eatenCoins.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                eatenCoins[i] = (ItemEatenData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
            eatenFishEggs = new ItemEatenData[buffer.getShort()];
            for (int i = 0; i < eatenFishEggs.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                eatenFishEggs[i] = (ItemEatenData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
            // The sea weed list is the last thing read, so any bytes after it are left unconsumed
            // by this method.
            newSeaWeeds = new SeaWeedData[buffer.getShort()];
            for (int i = 0; i < newSeaWeeds.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                newSeaWeeds[i] = (SeaWeedData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
        }

        /// <summary>
        /// Must emit the fields in exactly the order ReadPacketData consumes them; reordering only
        /// one side shifts every following list onto the wrong type.
        /// </summary>
        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteInt(buffer, frame);
            // Each count is written from an int Length but read back as a short, so a list longer
            // than 32767 items cannot be described.
            protocol.WriteShort(buffer, eaters.Length);
            for (int i = 0; i < eaters.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                eaters[i].SetPacketId(pf.GetPacketId(eaters[i]));
                eaters[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteShort(buffer, coins.Length);
            for (int i = 0; i < coins.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                coins[i].SetPacketId(pf.GetPacketId(coins[i]));
                coins[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteShort(buffer, fishEggs.Length);
            for (int i = 0; i < fishEggs.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                fishEggs[i].SetPacketId(pf.GetPacketId(fishEggs[i]));
                fishEggs[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteShort(buffer, eatenEaters.Length);
            for (int i = 0; i < eatenEaters.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                eatenEaters[i].SetPacketId(pf.GetPacketId(eatenEaters[i]));
                eatenEaters[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteShort(buffer, eatenFood.Length);
            for (int i = 0; i < eatenFood.Length; i++)
            {
                // Eaten food uses the same item type as eaten coins and eggs, so an entry placed
                // in the wrong array goes out under the wrong heading without any error.
                protocol.WriteShort(buffer, 0);
                eatenFood[i].SetPacketId(pf.GetPacketId(eatenFood[i]));
                eatenFood[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteShort(buffer, newFood.Length);
            for (int i = 0; i < newFood.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                newFood[i].SetPacketId(pf.GetPacketId(newFood[i]));
                newFood[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteShort(buffer, eatenCoins.Length);
            for (int i = 0; i < eatenCoins.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                eatenCoins[i].SetPacketId(pf.GetPacketId(eatenCoins[i]));
                eatenCoins[i].WritePacketBody(protocol, buffer, pf);
            }
            protocol.WriteShort(buffer, eatenFishEggs.Length);
            for (int i = 0; i < eatenFishEggs.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                eatenFishEggs[i].SetPacketId(pf.GetPacketId(eatenFishEggs[i]));
                eatenFishEggs[i].WritePacketBody(protocol, buffer, pf);
            }
            // New sea weed is written last, mirroring the read order.
            protocol.WriteShort(buffer, newSeaWeeds.Length);
            for (int i = 0; i < newSeaWeeds.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                newSeaWeeds[i].SetPacketId(pf.GetPacketId(newSeaWeeds[i]));
                newSeaWeeds[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
