using System;
using System.Collections.Generic;
using System.Linq;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Crypto;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
    /// <summary>
    /// The id table of the game's protocol: every packet class of this assembly, packets and
    /// nested packet data alike, numbered from 1 in the order of their full names, so the client
    /// and the server that share this assembly share the table.
    /// </summary>
    public class EatMePacketFactory : IPacketFactory
    {
        private static readonly Type[] PacketTypes = typeof(EatMePacketFactory).Assembly.GetTypes()
            .Where(t => typeof(Packet).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
            .OrderBy(t => t.FullName, StringComparer.Ordinal)
            .ToArray();

        private static readonly Dictionary<Type, PacketId> PacketIds = PacketTypes
            .Select((type, index) => new KeyValuePair<Type, PacketId>(type, new PacketId(index + 1)))
            .ToDictionary(pair => pair.Key, pair => pair.Value);

        public IProtocol protocol;

        /// <summary>
        /// Reads the id at the buffer's position, then the packet's fields.
        /// </summary>
        public Packet CreatePacket(ByteBuffer readBuffer, CryptContext cryptContext = null)
        {
            var id = protocol.ReadPacketId(readBuffer);
            if (id < 1 || id > PacketTypes.Length)
            {
                throw new ArgumentException("Unknown packet id " + id);
            }
            var packet = (Packet)Activator.CreateInstance(PacketTypes[id - 1]);
            packet.SetPacketId(PacketIds[packet.GetType()]);
            if (cryptContext != null && cryptContext.decryptCipher != null && packet is EncryptedPacket)
            {
                cryptContext.decryptPacket(readBuffer);
            }
            packet.ReadPacket(protocol, readBuffer, this);
            return packet;
        }

        public PacketId GetPacketId(Packet packet)
        {
            return PacketIds[packet.GetType()];
        }
    }
}
