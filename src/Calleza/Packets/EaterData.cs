/*
 * Carries one eater's state on the wire, adding an owner id, a god-mode frame, abnormal states and
 * an evolution value to the movement data of its base class. Reading and writing handle these
 * fields in the same order and then pass the rest to the base, so the two methods must change
 * together. The display properties look the owner up in GameService on each access and fall back
 * to defaults when no joined-world record exists.
 */
using System;
using Calleza.Enums;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Util;

using UnityEngine;

namespace Calleza.Packets
{
	public class EaterData : EaterMovementUpdateData
	{
		public long OwnerId;
		public int GodModeTillFrame;
		public AbnormalStateType[] state;
		public sbyte evolution;

		private const string GUEST_NAME_FORMAT = "[Guest]{0}";
		private const sbyte DEFAULT_ID = 0;

		public EaterData(){}
		public sbyte FishId
		{
			get { return playerData != null ? playerData.fishId : DEFAULT_ID; }
		}

		public sbyte SkinId
		{
			get { return playerData != null ? playerData.skinId : DEFAULT_ID; }
		}

		public string Name
		{
			// With no player record, the owner id fills the guest format, so owner 42 reads as
			// "[Guest]42".
			get { return playerData != null ? playerData.name : string.Format(GUEST_NAME_FORMAT, OwnerId); }
		}

		public bool IsBot
		{
			get { return playerData != null ? playerData.isBot : false; }
		}

		private SM_PLAYER_JOINED_WORLD playerData
		{
			get { return Singleton<GameService>.Instance.GetPlayerData(OwnerId); }
		}
		
		
		protected override void ReadPacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			OwnerId = protocol.ReadLong(buffer);
			GodModeTillFrame = protocol.ReadInt(buffer);
			// A short count comes before the states, and a count of 0 gives an empty array.
			short stateElementCount = buffer.getShort();
			state = new AbnormalStateType[stateElementCount];
			for (int i = 0; i < state.Length; i++)
			{
				state[i] = (AbnormalStateType)protocol.ReadEnum(buffer, typeof(AbnormalStateType));
			}
			evolution = protocol.ReadSByte(buffer);

			base.ReadPacketData(protocol, buffer, pf);
		}
		
		protected override void WritePacketData (IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
		{
			protocol.WriteLong(buffer, OwnerId);
			protocol.WriteInt(buffer, GodModeTillFrame);
			protocol.WriteShort(buffer, state.Length);
			for (int i = 0; i < state.Length; i++)
			{
				protocol.WriteByte(buffer, (byte)state[i]);
			}
			protocol.WriteSByte(buffer, evolution);

			base.WritePacketData(protocol, buffer, pf);
		}
	}
}
