/*
 * Sends the starting picture of a world: a nested WorldData block, the current frame, then four
 * lists of food, coins, eggs and sea weed. Each nested item, WorldData included, follows a length
 * short and is decoded by the packet factory. The reader then jumps to the item's declared end.
 * Read and write follow the same order, so a field added on one side has to be added at the same
 * place on the other.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// The world a player has just joined: its constants, the frame it is at, and the food, coins,
    /// eggs and sea weed already in it. The eaters already swimming follow as SM_EATER_SPAWNED, after
    /// their players' SM_PLAYER_JOINED_WORLD.
    /// </summary>
    public class SM_WORLD_INFO : Packet
    {
        public WorldData WorldData;
        public int frame;
        public FoodData[] food;
        public CoinData[] coins;
        public FishEggData[] fishEggs;
        public SeaWeedData[] seaWeeds;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // WorldData is framed like a list item, with a length short before it, but it has no
            // count because a single block is sent.
            int worldDataLen = protocol.ReadShort(buffer);
            int worldDataStart = buffer.Position;
            // If the factory returns another type, the cast throws InvalidCastException; a null
            // result leaves WorldData null.
            WorldData = (WorldData)pf.CreatePacket(buffer, null);
            // Skipping to worldDataStart plus worldDataLen puts frame in the right place even if
            // WorldData's reader consumed fewer bytes: with length 30 starting at 2, frame is read
            // from 32.
            buffer.position(worldDataStart + worldDataLen);
            frame = protocol.ReadInt(buffer);
            // Four lists follow in the order food, coins, eggs, sea weed. A count of zero leaves
            // an empty array and moves straight to the next count, while a negative count throws
            // OverflowException.
            food = new FoodData[buffer.getShort()];
            for (int i = 0; i < food.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                food[i] = (FoodData)pf.CreatePacket(buffer, null);
                // Each item's length short fixes where the next one starts, independent of how
                // much the factory read.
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
            seaWeeds = new SeaWeedData[buffer.getShort()];
            for (int i = 0; i < seaWeeds.Length; i++)
            {
                int len = protocol.ReadShort(buffer);
                int start = buffer.Position;
                seaWeeds[i] = (SeaWeedData)pf.CreatePacket(buffer, null);
                buffer.position(start + len);
            }
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // WorldData and every array must be non-null before writing, because the code
            // dereferences each one.
            protocol.WriteShort(buffer, 0);
            WorldData.SetPacketId(pf.GetPacketId(WorldData));
            WorldData.WritePacketBody(protocol, buffer, pf);
            protocol.WriteInt(buffer, frame);
            // Counts go out from int lengths and are read back as shorts, so each list must hold
            // at most 32767 items.
            protocol.WriteShort(buffer, food.Length);
            for (int i = 0; i < food.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                food[i].SetPacketId(pf.GetPacketId(food[i]));
                food[i].WritePacketBody(protocol, buffer, pf);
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
            protocol.WriteShort(buffer, seaWeeds.Length);
            for (int i = 0; i < seaWeeds.Length; i++)
            {
                protocol.WriteShort(buffer, 0);
                seaWeeds[i].SetPacketId(pf.GetPacketId(seaWeeds[i]));
                seaWeeds[i].WritePacketBody(protocol, buffer, pf);
            }
        }
    }
}
