/*
 * Defines the message types of a network protocol. Each class writes its fields into a byte buffer
 * in WritePacketData and reads them back in the same order in ReadPacketData, so the two methods
 * of a class must stay in step field for field. Classes built on MSPacket, PublicPlayerInfoBasePD
 * or PlayerStatsBasePD handle their own fields first and then hand over to the base class. The
 * rest extend Packet directly. A nested packet, alone or in an array, sits behind a short length
 * slot and is created through the IPacketFactory, which also supplies the id stamped on a nested
 * packet before its body is written.
 */
namespace Calleza.Packets
{
	using System;

	using UnityEngine;

	using SmartLocalization;
	using BranoVex.JTUtils;
	using BranoVex.Network;
	using BranoVex.Network.Packets;
	using Calleza.Enums;

	/// <summary>
	/// Carries a list of per-player status records, each a nested PlayerStatusPD with its own
	/// length slot.
	/// </summary>
	public class SM_PLAYERS_STATUS : BranoVex.Network.Packets.Packet
	{
		public PlayerStatusPD[] statuses;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			// The element count is read as a short straight from the buffer and sets the array
			// size. A count of zero gives an empty array and skips the loop. A negative count
			// makes the array allocation throw OverflowException.
			this.statuses	=	new PlayerStatusPD[buffer.getShort()];
			for(int i = 0; i < this.statuses.Length; i++)
			{
				// The length slot marks where this record ends. For example, if reading the slot
				// leaves Position at 12 and the slot holds 30, packetEnd is 42.
				int packetLength	=	protocol.ReadShort(buffer);
				int packetEnd		=	buffer.Position + packetLength;
				this.statuses[i]	=	(PlayerStatusPD)pf.CreatePacket(buffer, null);

				// Jumping to the recorded end keeps the next record aligned however many bytes the
				// nested reader consumed. In the 12 + 30 example, reading resumes at 42 even if
				// the nested read stopped at 40.
				buffer.position( packetEnd );
			}
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			// The count goes out first because the reader sizes its array from it before touching
			// any element.
			protocol.WriteShort(buffer, this.statuses.Length);

			for(int i = 0; i < this.statuses.Length; i++)
			{
				// This short fills the position the reader treats as the record length, and the
				// element's id and body follow it.
				protocol.WriteShort(buffer, 0);
				// The element is stamped with the id the factory maps to its type before its body
				// is written.
				this.statuses[i].SetPacketId( pf.GetPacketId(this.statuses[i]) );
				this.statuses[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}

	/// <summary>
	/// Announces a game start for a player, with a same-server flag and a region value.
	/// </summary>
	public class SM_PWF_START_GAME : BranoVex.Network.Packets.Packet
	{
		public long playerId;
		public bool sameServer;
		public Calleza.Enums.EMAwsRegion region;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.playerId	=	protocol.ReadLong(buffer);
			this.sameServer	=	protocol.ReadBool(buffer);
			// The enum is read through ReadEnum with its type but written as a single byte. Both
			// sides must agree on that width.
			this.region	=	(Calleza.Enums.EMAwsRegion)protocol.ReadEnum(buffer, typeof( Calleza.Enums.EMAwsRegion) );
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.playerId);
			protocol.WriteBool(buffer, this.sameServer);
			// The byte cast runs in the default unchecked context, so only the low eight bits of
			// the region value are written.
			protocol.WriteByte(buffer, (byte)this.region);
		}
	}

	/// <summary>
	/// Reports a player's state change along with a second player id.
	/// </summary>
	public class SM_PWF_STATE_UPDATE : BranoVex.Network.Packets.Packet
	{
		public long playerId;
		public Calleza.Enums.PWF_STATE state;
		public long friendId;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.playerId	=	protocol.ReadLong(buffer);
			// The read order playerId, state, friendId must match the write order exactly, because
			// nothing in the stream labels the fields.
			this.state	=	(Calleza.Enums.PWF_STATE)protocol.ReadEnum(buffer, typeof( Calleza.Enums.PWF_STATE) );
			this.friendId	=	protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.playerId);
			// The state is written as one byte, the same width the region uses in
			// SM_PWF_START_GAME.
			protocol.WriteByte(buffer, (byte)this.state);
			protocol.WriteLong(buffer, this.friendId);
		}
	}

	/// <summary>
	/// Has no fields of its own, so its body is whatever MSPacket reads and writes.
	/// </summary>
	public class CM_CLAIM_GIFT_ITEM : Calleza.Packets.MSPacket
	{
		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{			
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{			
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Sends the target player id ahead of the MSPacket base fields.
	/// </summary>
	public class CM_GIVE_GIFT : Calleza.Packets.MSPacket
	{
		public long playerId;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			// The id is taken before the base read because the writer puts it before the base
			// fields. Swapping the order on one side only would shift every later field.
			this.playerId	=	protocol.ReadLong(buffer);
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.playerId);
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Holds a list of FishBowlOpenReward packets, framed the same way as the records in
	/// SM_PLAYERS_STATUS.
	/// </summary>
	public class GiftReward : BranoVex.Network.Packets.Packet
	{
		public FishBowlOpenReward[] rewards;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			// An empty list reads as a zero count and leaves rewards as an empty array rather than
			// null.
			this.rewards	=	new FishBowlOpenReward[buffer.getShort()];
			for(int i = 0; i < this.rewards.Length; i++)
			{
				int packetLength	=	protocol.ReadShort(buffer);
				int packetEnd		=	buffer.Position + packetLength;
				this.rewards[i]	=	(FishBowlOpenReward)pf.CreatePacket(buffer, null);

				// Skipping to the framed end keeps the following reward, or whatever field comes
				// after this GiftReward, aligned.
				buffer.position( packetEnd );
			}
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, this.rewards.Length);

			for(int i = 0; i < this.rewards.Length; i++)
			{
				// Fills the length position for this reward; the reward's id and body follow.
				protocol.WriteShort(buffer, 0);
				this.rewards[i].SetPacketId( pf.GetPacketId(this.rewards[i]) );
				this.rewards[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}

	/// <summary>
	/// Reports the outcome of a gift claim as a result value plus a list of GiftReward entries.
	/// Each entry nests its own list, so the body has two levels of length-framed packets before
	/// the MSPacket base fields.
	/// </summary>
	public class SM_CLAIM_GIFT_RESPONSE : MSPacket
	{
		public Calleza.Enums.GiftResult result;
		public GiftReward[] rewards;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.result	=	(Calleza.Enums.GiftResult)protocol.ReadEnum(buffer, typeof( Calleza.Enums.GiftResult) );
			// The count follows directly after the result. As elsewhere, zero gives an empty array
			// and a negative value throws.
			this.rewards	=	new GiftReward[buffer.getShort()];
			for(int i = 0; i < this.rewards.Length; i++)
			{
				int packetLength	=	protocol.ReadShort(buffer);
				int packetEnd		=	buffer.Position + packetLength;
				this.rewards[i]	=	(GiftReward)pf.CreatePacket(buffer, null);

				buffer.position( packetEnd );
			}

			// The base fields come after the whole nested list, so the base read starts wherever
			// the last skip at the loop's end left Position.
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			// The result goes first as one byte, matching the ReadEnum call that starts the read
			// side.
			protocol.WriteByte(buffer, (byte)this.result);
			protocol.WriteShort(buffer, this.rewards.Length);

			for(int i = 0; i < this.rewards.Length; i++)
			{
				protocol.WriteShort(buffer, 0);
				this.rewards[i].SetPacketId( pf.GetPacketId(this.rewards[i]) );
				this.rewards[i].WritePacketBody(protocol, buffer, pf);
			}

			// The base fields are written last, in the same place the reader expects them.
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Answers a gift sent to a player with that player's id and a result value.
	/// </summary>
	public class SM_GIVE_GIFT_RESPONSE : BranoVex.Network.Packets.Packet
	{
		public long playerId;
		public Calleza.Enums.GiftResult result;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.playerId	=	protocol.ReadLong(buffer);
			// The result uses the same enum type as SM_CLAIM_GIFT_RESPONSE and is also written as
			// one byte.
			this.result	=	(Calleza.Enums.GiftResult)protocol.ReadEnum(buffer, typeof( Calleza.Enums.GiftResult) );
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.playerId);
			protocol.WriteByte(buffer, (byte)this.result);
		}
	}

	/// <summary>
	/// Pushes a player's karma total as a 32-bit value keyed by player id.
	/// </summary>
	public class SM_KARMA_UPDATE : BranoVex.Network.Packets.Packet
	{
		public long playerId;
		public int karma;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.playerId	=	protocol.ReadLong(buffer);
			this.karma	=	protocol.ReadInt(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.playerId);
			protocol.WriteInt(buffer, this.karma);
		}
	}

	/// <summary>
	/// Sends a single signed byte, so the count must lie between -128 and 127.
	/// </summary>
	public class SM_SELF_GIFT_COUNT : BranoVex.Network.Packets.Packet
	{
		public sbyte count;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.count	=	protocol.ReadSByte(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte(buffer, this.count);
		}
	}

	/// <summary>
	/// Describes one item by id and amount, both 16-bit signed values, so each must lie between
	/// -32768 and 32767.
	/// </summary>
	public class SM_ITEM_INFO : BranoVex.Network.Packets.Packet
	{
		public short itemId;
		public short amount;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.itemId	=	protocol.ReadShort(buffer);
			this.amount	=	protocol.ReadShort(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, this.itemId);
			protocol.WriteShort(buffer, this.amount);
		}
	}

	/// <summary>
	/// Describes one leaderboard reward band. It holds three signed-byte keys, a start and end
	/// position, a nested FishBowlTemplate with its own length slot, and a trailing awards byte.
	/// </summary>
	public class LeaderboardRewardInfo : BranoVex.Network.Packets.Packet
	{
		public sbyte groupId;
		public sbyte rankingType;
		public sbyte tier;
		public int posStart;
		public int posEnd;
		public FishBowlTemplate reward;
		public sbyte awards;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.groupId	=	protocol.ReadSByte(buffer);
			this.rankingType	=	protocol.ReadSByte(buffer);
			this.tier	=	protocol.ReadSByte(buffer);
			this.posStart	=	protocol.ReadInt(buffer);
			this.posEnd	=	protocol.ReadInt(buffer);
			// The template's length slot comes after the two position ints, so its offset shifts
			// if any earlier field changes width.
			int reward_len	=	protocol.ReadShort(buffer);
			int reward_pEnd	=	buffer.Position + reward_len;
			this.reward	=	(FishBowlTemplate)pf.CreatePacket(buffer, null);

			// The awards byte is read only after jumping to the template's framed end. It is
			// therefore taken from the byte right after the frame, not from wherever the template
			// reader stopped.
			buffer.position( reward_pEnd );
			this.awards	=	protocol.ReadSByte(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte(buffer, this.groupId);
			protocol.WriteSByte(buffer, this.rankingType);
			protocol.WriteSByte(buffer, this.tier);
			protocol.WriteInt(buffer, this.posStart);
			protocol.WriteInt(buffer, this.posEnd);
			// Fills the template's length position. The awards byte is written after the template
			// body so both sides keep the same order.
			protocol.WriteShort(buffer, 0);
			this.reward.SetPacketId( pf.GetPacketId(this.reward) );
			this.reward.WritePacketBody(protocol, buffer, pf);

			protocol.WriteSByte(buffer, this.awards);
		}
	}

	/// <summary>
	/// Wraps a list of LeaderboardRewardInfo bands, each framed by its own length slot.
	/// </summary>
	public class SM_LEADERBOARDS_REWARDS : BranoVex.Network.Packets.Packet
	{
		public LeaderboardRewardInfo[] rewards;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.rewards	=	new LeaderboardRewardInfo[buffer.getShort()];
			for(int i = 0; i < this.rewards.Length; i++)
			{
				int packetLength	=	protocol.ReadShort(buffer);
				int packetEnd		=	buffer.Position + packetLength;
				// Each band is itself a frame holding another framed template. Two skips therefore
				// keep the stream aligned: the inner one at the band's awards field and this one
				// at the band's end.
				this.rewards[i]	=	(LeaderboardRewardInfo)pf.CreatePacket(buffer, null);

				buffer.position( packetEnd );
			}
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteShort(buffer, this.rewards.Length);

			for(int i = 0; i < this.rewards.Length; i++)
			{
				// Fills the length position for one band; its id and body follow.
				protocol.WriteShort(buffer, 0);
				this.rewards[i].SetPacketId( pf.GetPacketId(this.rewards[i]) );
				this.rewards[i].WritePacketBody(protocol, buffer, pf);
			}
		}
	}

	/// <summary>
	/// Reports tournament registration, a season end timestamp as a long, an awards byte and a flag
	/// for a matching server failure.
	/// </summary>
	public class SM_TOURNAMENT_INFO : BranoVex.Network.Packets.Packet
	{
		public bool registered;
		public long tournamentSeasonEndTimestamp;
		public sbyte awards;
		public bool matchingServerFailure;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			// The two bool fields sit at the ends of the body, around the long and the byte, and
			// must stay in that order on both sides.
			this.registered	=	protocol.ReadBool(buffer);
			this.tournamentSeasonEndTimestamp	=	protocol.ReadLong(buffer);
			this.awards	=	protocol.ReadSByte(buffer);
			this.matchingServerFailure	=	protocol.ReadBool(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteBool(buffer, this.registered);
			protocol.WriteLong(buffer, this.tournamentSeasonEndTimestamp);
			protocol.WriteSByte(buffer, this.awards);
			protocol.WriteBool(buffer, this.matchingServerFailure);
		}
	}

	/// <summary>
	/// Claims an offline reward by its long id before the MSPacket base fields.
	/// </summary>
	public class CM_CLAIM_OFFLINE_REWARD : Calleza.Packets.MSPacket
	{
		public long id;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.id	=	protocol.ReadLong(buffer);
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.id);
			base.WritePacketData(protocol,buffer,pf);
		}
	}
	/// <summary>
	/// Delivers an offline reward. It holds an id, a type value, a list of string arguments and a
	/// nested FishBowlTemplate framed by a length slot.
	/// </summary>
	public class SM_OFFLINE_REWARD : BranoVex.Network.Packets.Packet
	{
		public long id;
		public Calleza.Enums.OfflineRewardType rewardType;
		public string[] args;
		public FishBowlTemplate reward;


		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.id	=	protocol.ReadLong(buffer);
			this.rewardType	=	(Calleza.Enums.OfflineRewardType)protocol.ReadEnum(buffer, typeof( Calleza.Enums.OfflineRewardType) );
			// The argument count is read as a short from the buffer. The strings follow one after
			// another with no per-string framing, so each ReadString must consume exactly what
			// WriteString produced.
			this.args	=	new String[buffer.getShort()];
			for(int i = 0; i < this.args.Length; i++)
			{
				this.args[i]	=	protocol.ReadString(buffer);

			}
			// The template's length slot follows the last string, so its offset depends on the
			// encoded length of every argument.
			int reward_len	=	protocol.ReadShort(buffer);
			int reward_pEnd	=	buffer.Position + reward_len;
			this.reward	=	(FishBowlTemplate)pf.CreatePacket(buffer, null);

			// Jumping to the template's framed end leaves Position at the end of this packet's
			// body.
			buffer.position( reward_pEnd );
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.id);
			protocol.WriteByte(buffer, (byte)this.rewardType);
			protocol.WriteShort(buffer, this.args.Length);

			for(int i = 0; i < this.args.Length; i++)
			{
				protocol.WriteString(buffer, this.args[i]);

			}
			// Fills the template's length position; the template's id and body follow.
			protocol.WriteShort(buffer, 0);
			this.reward.SetPacketId( pf.GetPacketId(this.reward) );
			this.reward.WritePacketBody(protocol, buffer, pf);
		}
	}

	/// <summary>
	/// Has no fields of its own and also implements PreloadingPacket. Its body is only the MSPacket
	/// base fields.
	/// </summary>
	public class CM_PING : Calleza.Packets.MSPacket, BranoVex.Network.PreloadingPacket
	{
		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{			
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{			
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Answers a ping with the server time as one long, named in milliseconds.
	/// </summary>
	public class SM_PONG : BranoVex.Network.Packets.Packet
	{
		public long serverTimeMs;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.serverTimeMs	=	protocol.ReadLong(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.serverTimeMs);
		}
	}

	/// <summary>
	/// A field-less MSPacket whose meaning lies in its type alone.
	/// </summary>
	public class CM_LAST_GAME_RESULT_RECEIVED : Calleza.Packets.MSPacket
	{
		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{			
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{			
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Requests a profile by a long id, written ahead of the base fields.
	/// </summary>
	public class CM_PROFILE_REQUEST : Calleza.Packets.MSPacket
	{
		public long uniqueId;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.uniqueId	=	protocol.ReadLong(buffer);
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, this.uniqueId);
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Sends a new player name as one protocol string before the base fields.
	/// </summary>
	public class CM_SET_PLAYER_NAME : Calleza.Packets.MSPacket
	{
		public String name;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.name	=	protocol.ReadString(buffer);
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, this.name);
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Sends a 32-bit count ahead of the MSPacket base fields.
	/// </summary>
	public class CM_TAPJOY_GIVEAWAY : Calleza.Packets.MSPacket
	{
		public int count;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.count	=	protocol.ReadInt(buffer);
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.count);
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Sends a Facebook id string ahead of the base fields, mirroring the facebookId field that
	/// PlayerStatusPD reads.
	/// </summary>
	public class CM_UPDATE_FACEBOOK_ID : Calleza.Packets.MSPacket
	{
		public String facebookId;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.facebookId	=	protocol.ReadString(buffer);
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, this.facebookId);
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Another field-less MSPacket that only forwards to the base class.
	/// </summary>
	public class CM_WATCHED_VIDEO : Calleza.Packets.MSPacket
	{
		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{			
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{			
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Adds nothing to PrivatePlayerInfoBasePD, so it reads and writes exactly the base layout.
	/// </summary>
	public class EMPrivatePlayerInfoPD : PrivatePlayerInfoBasePD
	{
		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{			
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{			
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Extends the public player info with fish selection, collected fishes, a skin id and karma.
	/// All of these come before the base fields.
	/// </summary>
	public class EMPublicPlayerInfoPD : PublicPlayerInfoBasePD
	{
		public sbyte selectedFish;
		public sbyte[] collectedFishes;
		public sbyte fishSkinId;
		public int karma;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.selectedFish	=	protocol.ReadSByte(buffer);
			// Collected fishes use a short count followed by one signed byte each, with no length
			// slots because the elements are plain values. A count of 3, for example, is followed
			// by three single-byte reads.
			this.collectedFishes	=	new sbyte[buffer.getShort()];
			for(int i = 0; i < this.collectedFishes.Length; i++)
			{
				this.collectedFishes[i]	=	protocol.ReadSByte(buffer);

			}
			this.fishSkinId	=	protocol.ReadSByte(buffer);
			// Karma is read as an int here, the same width SM_KARMA_UPDATE uses for it.
			this.karma	=	protocol.ReadInt(buffer);
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteSByte(buffer, this.selectedFish);
			// The count written here sets how many single-byte reads the other side performs, so
			// it must equal the number of bytes the loop writes.
			protocol.WriteShort(buffer, this.collectedFishes.Length);

			for(int i = 0; i < this.collectedFishes.Length; i++)
			{
				protocol.WriteSByte(buffer, this.collectedFishes[i]);

			}
			protocol.WriteSByte(buffer, this.fishSkinId);
			protocol.WriteInt(buffer, this.karma);
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Adds ten 32-bit counters ahead of the PlayerStatsBasePD fields. Nothing labels them in the
	/// stream, so both methods must list them in the same order.
	/// </summary>
	public class EatMePlayerStatsPD : PlayerStatsBasePD
	{
		public int lastGameScore;
		public int bestScore;
		public int trophies;
		public int bestTrophies;
		public int topOneCnt;
		public int tierOneWins;
		public int tierTwoWins;
		public int tierThreeWins;
		public int tierFourWins;
		public int tierFiveWins;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.lastGameScore	=	protocol.ReadInt(buffer);
			this.bestScore	=	protocol.ReadInt(buffer);
			this.trophies	=	protocol.ReadInt(buffer);
			this.bestTrophies	=	protocol.ReadInt(buffer);
			this.topOneCnt	=	protocol.ReadInt(buffer);
			this.tierOneWins	=	protocol.ReadInt(buffer);
			this.tierTwoWins	=	protocol.ReadInt(buffer);
			this.tierThreeWins	=	protocol.ReadInt(buffer);
			this.tierFourWins	=	protocol.ReadInt(buffer);
			this.tierFiveWins	=	protocol.ReadInt(buffer);
			// The base stats are read only after all ten counters, matching the write side, which
			// also ends with the base call.
			base.ReadPacketData(protocol,buffer,pf);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteInt(buffer, this.lastGameScore);
			protocol.WriteInt(buffer, this.bestScore);
			protocol.WriteInt(buffer, this.trophies);
			protocol.WriteInt(buffer, this.bestTrophies);
			protocol.WriteInt(buffer, this.topOneCnt);
			protocol.WriteInt(buffer, this.tierOneWins);
			protocol.WriteInt(buffer, this.tierTwoWins);
			protocol.WriteInt(buffer, this.tierThreeWins);
			protocol.WriteInt(buffer, this.tierFourWins);
			protocol.WriteInt(buffer, this.tierFiveWins);
			base.WritePacketData(protocol,buffer,pf);
		}
	}

	/// <summary>
	/// Holds one player's status: three platform id strings, a player id, an online flag and a
	/// nested EatMePlayerStatsPD framed by a length slot.
	/// </summary>
	public class PlayerStatusPD : BranoVex.Network.Packets.Packet
	{
		public String facebookId;
		public String googlePlayId;
		public String gameCenterId;
		public long playerId;
		public bool online;
		public EatMePlayerStatsPD stats;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.facebookId	=	protocol.ReadString(buffer);
			this.googlePlayId	=	protocol.ReadString(buffer);
			this.gameCenterId	=	protocol.ReadString(buffer);
			this.playerId	=	protocol.ReadLong(buffer);
			this.online	=	protocol.ReadBool(buffer);
			// The stats frame starts after the three strings, so its offset varies with their
			// encoded lengths.
			int stats_len	=	protocol.ReadShort(buffer);
			int stats_pEnd	=	buffer.Position + stats_len;
			this.stats	=	(EatMePlayerStatsPD)pf.CreatePacket(buffer, null);

			// Jumping to the stats end leaves Position at the end of this record. The
			// SM_PLAYERS_STATUS loop then applies its own record end.
			buffer.position( stats_pEnd );
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, this.facebookId);
			protocol.WriteString(buffer, this.googlePlayId);
			protocol.WriteString(buffer, this.gameCenterId);
			protocol.WriteLong(buffer, this.playerId);
			protocol.WriteBool(buffer, this.online);
			// Fills the stats length position. The stats packet's id and body follow as the last
			// part of the record.
			protocol.WriteShort(buffer, 0);
			this.stats.SetPacketId( pf.GetPacketId(this.stats) );
			this.stats.WritePacketBody(protocol, buffer, pf);
		}
	}

	/// <summary>
	/// Has an empty body in both directions, so the message is carried by its type alone.
	/// </summary>
	public class SM_FB_CONNECT_REWARD : BranoVex.Network.Packets.Packet
	{

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
		}
	}

	/// <summary>
	/// Sends the name of a friend as a single protocol string.
	/// </summary>
	public class SM_FRIEND_JOINED : BranoVex.Network.Packets.Packet
	{
		public String friendName;

		protected override void ReadPacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			this.friendName	=	protocol.ReadString(buffer);
		}

		protected override void WritePacketData(IProtocol protocol, BranoVex.Network.Buffer.ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteString(buffer, this.friendName);
		}
	}
}
