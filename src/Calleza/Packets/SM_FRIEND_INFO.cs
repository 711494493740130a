/*
 * Friend data sent to the client. FriendPD holds one friend: a nested public-info packet and a
 * nested stats packet, each framed by a short length slot. These are followed by activity, a
 * game-end countdown, a gift timestamp, PWF state and host id, and then its FriendDataBasePD
 * fields. SM_FRIEND_INFO sends a short-counted list of FriendPD entries followed by a first-packet
 * flag. SM_NEW_FRIEND_DATA sends one framed FriendPD followed by a notification flag.
 */
using System;
using BranoVex.Network;
using BranoVex.Network.Packets;
using BranoVex.Network.Buffer;
using Calleza.Enums;

namespace Calleza.Packets
{
	/// <summary>
	/// Both senders below write FriendPD with its own factory packet id, and read it back only
	/// through pf.CreatePacket inside a length frame.
	/// </summary>
	public class FriendPD: FriendDataBasePD {
		
		public EMPublicPlayerInfoPD publicInfo;
		public EatMePlayerStatsPD stats;
		public FriendActivity activity;
		public short gameEndSecLeft;
		public int mayGiveGiftTimestampSec;
        public PWF_STATE pwfState;
        public Int64 pwfHostId;
		
		public FriendPD () {
		
		
		}
		
		protected override void ReadPacketData (BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// After the info packet is parsed, the buffer jumps to start + length, so the stats
			// length slot is read from the right place even if the info parser stops early or
			// late.
			int pkDataLen4 = protocol.ReadShort(buffer);
			int pkDataStartPos4 = buffer.Position;
			this.publicInfo = (EMPublicPlayerInfoPD)pf.CreatePacket(buffer, null);
			buffer.position(pkDataStartPos4 + pkDataLen4);
				int pkDataLen5 = protocol.ReadShort(buffer);
			int pkDataStartPos5 = buffer.Position;
			this.stats = (EatMePlayerStatsPD)pf.CreatePacket(buffer, null);
			buffer.position(pkDataStartPos5 + pkDataLen5);
				// Activity and pwfState each travel as one byte, matching the (byte) casts in
				// WritePacketData.
				this.activity = (FriendActivity)protocol.ReadEnum(buffer, typeof(FriendActivity));
			this.gameEndSecLeft = protocol.ReadShort(buffer);
			this.mayGiveGiftTimestampSec = protocol.ReadInt(buffer);

            this.pwfState = (PWF_STATE)protocol.ReadEnum(buffer, typeof(PWF_STATE));
            this.pwfHostId = protocol.ReadLong(buffer);
            
			// The FriendDataBasePD fields come after everything above, mirroring the write order.
			base.ReadPacketData(protocol, buffer, pf);
		}
		
		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			// Length slot for publicInfo, which ReadPacketData uses to skip past it; publicInfo
			// and stats must both be non-null.
			protocol.WriteShort(buffer, (short)0);
			this.publicInfo.SetPacketId(pf.GetPacketId(this.publicInfo));
			this.publicInfo.WritePacketBody(protocol, buffer, pf);
			protocol.WriteShort(buffer, (short)0);
			this.stats.SetPacketId(pf.GetPacketId(this.stats));
			this.stats.WritePacketBody(protocol, buffer, pf);
				protocol.WriteByte(buffer, (byte)this.activity);
			protocol.WriteShort(buffer, this.gameEndSecLeft);
			protocol.WriteInt(buffer, this.mayGiveGiftTimestampSec);

            protocol.WriteByte(buffer, (byte)this.pwfState);
            protocol.WriteLong(buffer, this.pwfHostId);
            
			base.WritePacketData(protocol, buffer, pf);
		}
	}

	public class SM_FRIEND_INFO : Packet
	{
        public FriendPD[] friendsList;
        public bool firstPacket;

        public SM_FRIEND_INFO()
		{
		}

		protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
            // A count of 0 gives an empty list. The flag is read only after every entry, so each
            // entry's length must be right for firstPacket to be found.
            this.friendsList = new FriendPD[(int)(buffer.getShort())];
            for (int i = 0; i < friendsList.Length; ++i)
            {
                int pkDataLen = protocol.ReadShort(buffer);
                int pkDataStartPos = buffer.Position;
                this.friendsList[i] = (FriendPD)pf.CreatePacket(buffer, null);
                buffer.position(pkDataStartPos + pkDataLen);
            }

            this.firstPacket = protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
            protocol.WriteShort(buffer, this.friendsList.Length);
            for (int i = 0; i < this.friendsList.Length; ++i)
            {
                protocol.WriteShort(buffer, (short)0);
                this.friendsList[i].SetPacketId(pf.GetPacketId(this.friendsList[i]));
                this.friendsList[i].WritePacketBody(protocol, buffer, pf);
            }

            protocol.WriteBool(buffer, this.firstPacket);
		}
	}

    public class SM_NEW_FRIEND_DATA : Packet
    {
        public FriendPD friendData;
        public bool supressNotification;

        public SM_NEW_FRIEND_DATA()
        {
        }

        protected override void ReadPacketData(BranoVex.Network.IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            int pkDataLen = protocol.ReadShort(buffer);
            int pkDataStartPos = buffer.Position;
            this.friendData = (FriendPD)pf.CreatePacket(buffer, null);
            buffer.position(pkDataStartPos + pkDataLen);

            // Read after the framed friend entry, once the buffer sits at start + length.
            this.supressNotification = protocol.ReadBool(buffer);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteShort(buffer, (short)0);
            this.friendData.SetPacketId(pf.GetPacketId(this.friendData));
            this.friendData.WritePacketBody(protocol, buffer, pf);

            protocol.WriteBool(buffer, this.supressNotification);
        }
    }
}
