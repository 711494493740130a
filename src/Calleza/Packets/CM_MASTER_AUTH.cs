/*
 * Carries the account, device and client details the server checks when a connection
 * authenticates.
 */
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Enums;

namespace Calleza.Packets
{
    /// <summary>
    /// Authenticates the connection with the token from the auth server; it is sent before the
    /// client is fully loaded.
    /// </summary>
    public class CM_MASTER_AUTH : MSPacket, PreloadingPacket
    {
        public long accountId;
        public string authToken;
        /// <summary>
        /// Written as one byte through a cast, so IOS goes out as 1, and read back through
        /// ReadEnum.
        /// </summary>
        public DeviceType deviceType;
        public bool resumingGame;
        public string adKey;
        public int clientVersion;
        /// <summary>
        /// Local wall-clock time in milliseconds since 1970, counted as if it were UTC.
        /// </summary>
        public long localTime;
        public string removedPushNotificationKey;
        /// <summary>
        /// A separate int from clientVersion; both are sent, clientVersion earlier and this one
        /// after removedPushNotificationKey.
        /// </summary>
        public int clientCommonVersion;
        public string source;

        protected override void ReadPacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            accountId = protocol.ReadLong(buffer);
            authToken = protocol.ReadString(buffer);
            deviceType = (DeviceType)protocol.ReadEnum(buffer, typeof(DeviceType));
            resumingGame = protocol.ReadBool(buffer);
            adKey = protocol.ReadString(buffer);
            clientVersion = protocol.ReadInt(buffer);
            localTime = protocol.ReadLong(buffer);
            removedPushNotificationKey = protocol.ReadString(buffer);
            clientCommonVersion = protocol.ReadInt(buffer);
            source = protocol.ReadString(buffer);
            base.ReadPacketData(protocol, buffer, pf);
        }

        protected override void WritePacketData(IProtocol protocol, ByteBuffer buffer, IPacketFactory pf)
        {
            protocol.WriteLong(buffer, accountId);
            protocol.WriteString(buffer, authToken);
            protocol.WriteByte(buffer, (byte)deviceType);
            protocol.WriteBool(buffer, resumingGame);
            protocol.WriteString(buffer, adKey);
            protocol.WriteInt(buffer, clientVersion);
            protocol.WriteLong(buffer, localTime);
            protocol.WriteString(buffer, removedPushNotificationKey);
            protocol.WriteInt(buffer, clientCommonVersion);
            protocol.WriteString(buffer, source);
            base.WritePacketData(protocol, buffer, pf);
        }
    }
}
