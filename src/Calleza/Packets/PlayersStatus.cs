/*
 * Client messages listing player ids from three social services. CM_PLAYERS_STATUS writes each
 * list as a short count followed by that many strings. The lists go in the fixed order Facebook,
 * Google Play, Game Center, followed by the MSPacket body. CM_PLAYERS_STATUS_EX puts one
 * service-name string before all of that by handling it first and then calling the base.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using System;

namespace Calleza.Packets
{
    public class CM_PLAYERS_STATUS : MSPacket
    {
        public string[] facebookUserIds;
        public string[] googlePlayUserIds;
        public string[] gameCenterUserIds;

        public CM_PLAYERS_STATUS() : base()
        {
        }

		protected override void ReadPacketData (BranoVex.Network.IProtocol protocol, ByteBuffer buffer, BranoVex.Network.Packets.IPacketFactory pf)
        {
            // The count is read directly from the buffer as a short. A count of 0 gives an empty
            // array and skips the loop, while a negative count makes the array allocation throw.
            this.facebookUserIds = new string[(int)(buffer.getShort())];
            for (int i = 0; i < this.facebookUserIds.Length; ++i)
            {
                this.facebookUserIds[i] = protocol.ReadString(buffer);
            }
            this.googlePlayUserIds = new string[(int)(buffer.getShort())];
            for (int i = 0; i < this.googlePlayUserIds.Length; ++i)
            {
                this.googlePlayUserIds[i] = protocol.ReadString(buffer);
            }
            this.gameCenterUserIds = new string[(int)(buffer.getShort())];
            for (int i = 0; i < this.gameCenterUserIds.Length; ++i)
            {
                this.gameCenterUserIds[i] = protocol.ReadString(buffer);
            }

            base.ReadPacketData(protocol, buffer, pf);
        }

		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // All three arrays must be non-null here, even if empty, because .Length is read on
            // each.
            protocol.WriteShort(buffer, this.facebookUserIds.Length);
            for (int i = 0; i < this.facebookUserIds.Length; ++i)
            {
                protocol.WriteString(buffer, this.facebookUserIds[i]);
            }
            protocol.WriteShort(buffer, this.googlePlayUserIds.Length);
            for (int i = 0; i < this.googlePlayUserIds.Length; ++i)
            {
                protocol.WriteString(buffer, this.googlePlayUserIds[i]);
            }
            protocol.WriteShort(buffer, this.gameCenterUserIds.Length);
            for (int i = 0; i < this.gameCenterUserIds.Length; ++i)
            {
                protocol.WriteString(buffer, this.gameCenterUserIds[i]);
            }

            base.WritePacketData(protocol, buffer, pf);
        }
    }
    /// <summary>
    /// Example: with one Facebook id, no Google Play ids and two Game Center ids, the stream is
    /// name, 1, id, 0, 2, id, id, then the MSPacket part.
    /// </summary>
    public class CM_PLAYERS_STATUS_EX : CM_PLAYERS_STATUS
    {
        public String mySocialServiceName;

        public CM_PLAYERS_STATUS_EX() : base()
        {
        }

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            // Read first because WritePacketData writes it before the base lists.
            this.mySocialServiceName = protocol.ReadString(buffer);

            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteString(buffer, this.mySocialServiceName);

            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
