using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Compression;
using BranoVex.Network.Packets;
using Calleza.Enums;
using Calleza.Packets;

namespace EatMeTests
{
    /// <summary>
    /// A second player played by a test: signs in over HTTP and speaks the master protocol over its
    /// own socket with src's packet classes, id table and decompressor.
    /// </summary>
    public sealed class ProtocolPeer : IDisposable
    {
        private static readonly HttpClient Http = new HttpClient();
        private static readonly IProtocol Protocol = new DefaultProtocol(PacketIdType.SHORT);
        private static readonly EatMePacketFactory Factory = new EatMePacketFactory { protocol = Protocol };
        private readonly StreamDecompressor decompressor = new StreamDecompressor();
        private readonly TcpClient tcp = new TcpClient();
        private NetworkStream stream;

        public long AccountId { get; private set; }
        public string Token { get; private set; }

        /// <summary>The JSON reply of a guest sign-in for a device id.</summary>
        public static JsonElement GuestAuth(string deviceId, int clientVersion = 1)
        {
            var url = "http://127.0.0.1:" + TestEnvironment.AuthPort + "/auth?device_id=" + deviceId + "&client_version=" + clientVersion
                + "&client_source=test&old_device_id=" + deviceId;
            return JsonDocument.Parse(Http.GetStringAsync(url).Result).RootElement;
        }

        /// <summary>Signs in as a new guest and connects to the master; Login then runs the handshake.</summary>
        public static ProtocolPeer Guest()
        {
            var reply = GuestAuth("peer-" + Guid.NewGuid().ToString("N"));
            var peer = new ProtocolPeer
            {
                AccountId = long.Parse(reply.GetProperty("account_id").GetString()),
                Token = reply.GetProperty("auth_token").GetString()
            };
            peer.Connect(int.Parse(reply.GetProperty("master_server_port").GetString()));
            return peer;
        }

        public void Connect(int port)
        {
            tcp.Connect("127.0.0.1", port);
            tcp.ReceiveTimeout = 10000;
            stream = tcp.GetStream();
        }

        /// <summary>The handshake as the client runs it; returns every packet up to the game state
        /// or a refusing auth response.</summary>
        public List<Packet> Login()
        {
            Expect<SM_MASTER_SERVER_INIT>();
            Send(new CM_ENABLE_STREAM_COMPRESSION());
            Send(new CM_MASTER_AUTH
            {
                accountId = AccountId, authToken = Token, deviceType = DeviceType.ANDROID, adKey = "",
                clientVersion = 1, localTime = DateTimeOffset.Now.ToUnixTimeMilliseconds(), removedPushNotificationKey = "",
                clientCommonVersion = 1, source = "test"
            });
            Expect<SM_ENABLE_STREAM_COMPRESSION>();
            var received = new List<Packet>();
            while (true)
            {
                var packet = Receive();
                received.Add(packet);
                var auth = packet as SM_MASTER_AUTH_RESPONSE;
                if (packet == null || packet is SM_GAME_STATE || (auth != null && auth.authResponse != MasterAuthResponse.SUCCESS))
                    return received;
            }
        }

        public void Send(Packet packet)
        {
            var buffer = ByteBuffer.allocate(16 * 1024);
            Protocol.WriteShort(buffer, 0);
            packet.SetPacketId(Factory.GetPacketId(packet));
            Protocol.WritePacketId(buffer, packet.PacketId.Id);
            packet.WritePacket(Protocol, buffer, Factory);
            buffer.flip();
            Protocol.WriteShort(buffer, buffer.Limit);
            stream.Write(buffer.array(), 0, buffer.Limit);
        }

        /// <summary>The next packet, or null once the server closed the connection.</summary>
        public Packet Receive()
        {
            var header = new byte[2];
            if (!ReadFully(header))
                return null;
            var payload = new byte[((header[0] << 8) | header[1]) - 2];
            if (!ReadFully(payload))
                return null;
            var packet = Factory.CreatePacket(decompressor.decompress(ByteBuffer.wrap(payload)));
            if (packet is SM_ENABLE_STREAM_COMPRESSION)
                decompressor.enable();
            return packet;
        }

        /// <summary>Skips other packets up to the first of type T.</summary>
        public T Expect<T>() where T : Packet
        {
            while (true)
            {
                var packet = Receive();
                if (packet == null)
                    throw new IOException("closed while waiting for " + typeof(T).Name);
                if (packet is T)
                    return (T)packet;
            }
        }

        /// <summary>Skips other packets up to the first of type T that matches.</summary>
        public T Expect<T>(Func<T, bool> match) where T : Packet
        {
            while (true)
            {
                var packet = Expect<T>();
                if (match(packet))
                    return packet;
            }
        }

        private bool ReadFully(byte[] bytes)
        {
            for (var read = 0; read < bytes.Length;)
            {
                int n;
                try
                {
                    n = stream.Read(bytes, read, bytes.Length - read);
                }
                catch (IOException)
                {
                    return false;
                }
                if (n <= 0)
                    return false;
                read += n;
            }
            return true;
        }

        public void Dispose()
        {
            tcp.Close();
        }
    }
}
