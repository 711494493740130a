/*
 * A network packet holding a friend's id, social id, display name and online flag, exposed
 * read-only through IPotentialFriendData. Activity reports NONE unless a subclass overrides it.
 */
using EatMe.FriendList;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;

namespace Calleza.Packets
{
	public class FriendDataBasePD: Packet, IPotentialFriendData
	{
		public long id;
		public string facebookId;
		public string displayName;
		public bool online;

		public long Id { get { return id; } }
		public string DisplayName {	get	{ return displayName; }	}
		public virtual Enums.FriendActivity Activity { get { return Enums.FriendActivity.NONE; } }

		/// <summary>
		/// Fields are read as long, string, string, bool, the same order WritePacketData writes
		/// them; changing one side alone would misalign every following field.
		/// </summary>
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			id = protocol.ReadLong (buffer);
			facebookId = protocol.ReadString (buffer);
			displayName = protocol.ReadString (buffer);
			online = protocol.ReadBool (buffer);
		}

		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong (buffer, id);
			protocol.WriteString (buffer, facebookId);
			protocol.WriteString (buffer, displayName);
			protocol.WriteBool (buffer, online);
		}
	}
}
