/*
 * Client message with no fields: both overrides only defer to MSPacket, so its body is exactly
 * what the base reads and writes, and the packet type is the only information it adds.
 */
using Calleza.Enums;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
namespace Calleza.Packets
{
	public class CM_PWF_START_GAME : MSPacket
	{
		public CM_PWF_START_GAME()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.ReadPacketData(protocol, buffer, pf);
		}

		protected override void WritePacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
