/*
 * Client message carrying a PWF_STATE value and a host id ahead of the MSPacket body; the reader
 * and the writer use the same field order.
 */
using Calleza.Enums;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
	public class CM_PWF_SET_STATE : MSPacket
	{
		public Calleza.Enums.PWF_STATE state;
		public long hostId;

		public CM_PWF_SET_STATE()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// The state travels as one byte, matching the (byte) cast in WritePacketData, so
			// PWF_STATE values above 255 cannot round-trip.
			this.state = (PWF_STATE)protocol.ReadEnum(buffer, typeof(PWF_STATE));
			this.hostId = protocol.ReadLong(buffer);

			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteByte(buffer, (byte)this.state);
			protocol.WriteLong(buffer, this.hostId);

			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
