// Part of the stand-in for the game's servers: the master server's connections, over TCP and over
// WebSocket, with the game's framing and the deflated server-to-client stream.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Packets;
using Ionic.Zlib;
using NetWebSocket = System.Net.WebSockets.WebSocket;

namespace GameServer
{
    /// <summary>
    /// Turns packets into payloads and back with the client's own protocol and id table: a
    /// payload is [u16 packet id][body], big-endian.
    /// </summary>
    public static class Wire
    {
        /// <summary>The client inflates at most this much per payload.</summary>
        public const int MaxInflatedPayload = 16 * 1024;

        public static readonly IProtocol Protocol = new DefaultProtocol(PacketIdType.SHORT);
        public static readonly EatMePacketFactory Factory = new EatMePacketFactory { protocol = Protocol };

        public static byte[] Encode(Packet packet)
        {
            var buffer = ByteBuffer.allocate(64 * 1024);
            packet.SetPacketId(Factory.GetPacketId(packet));
            Protocol.WritePacketId(buffer, packet.PacketId.Id);
            packet.WritePacket(Protocol, buffer, Factory);
            var bytes = new byte[buffer.Position];
            Array.Copy(buffer.array(), bytes, bytes.Length);
            return bytes;
        }

        /// <summary>Reads one payload; warns when the packet's reader leaves bytes over.</summary>
        public static Packet Decode(byte[] payload, int offset, int count)
        {
            var bytes = new byte[count];
            Array.Copy(payload, offset, bytes, 0, count);
            var buffer = ByteBuffer.wrap(bytes);
            var packet = Factory.CreatePacket(buffer);
            if (buffer.remaining() != 0)
            {
                Log.Warn(packet.GetType().Name + ": " + buffer.remaining() + " bytes left unread");
            }
            return packet;
        }
    }

    /// <summary>
    /// One raw-deflate stream for a connection's whole life. Each payload is compressed with a
    /// sync flush and the flush's empty block trailer (00 00 FF FF) is cut off, since the client
    /// adds it back (StreamDecompressor).
    /// </summary>
    public class StreamCompressor
    {
        private readonly ZlibCodec codec = new ZlibCodec();
        private readonly byte[] output = new byte[80 * 1024];

        public StreamCompressor()
        {
            codec.InitializeDeflate(Ionic.Zlib.CompressionLevel.Default, false);
        }

        public byte[] Compress(byte[] payload)
        {
            codec.InputBuffer = payload;
            codec.NextIn = 0;
            codec.AvailableBytesIn = payload.Length;
            codec.OutputBuffer = output;
            codec.NextOut = 0;
            codec.AvailableBytesOut = output.Length;
            var rc = codec.Deflate(FlushType.Sync);
            if (rc != ZlibConstants.Z_OK || codec.AvailableBytesIn != 0 || codec.AvailableBytesOut == 0)
            {
                throw new IOException("deflate failed: " + rc + " " + codec.Message);
            }
            var length = codec.NextOut;
            if (length >= 4 && output[length - 4] == 0 && output[length - 3] == 0 && output[length - 2] == 0xFF && output[length - 1] == 0xFF)
            {
                length -= 4;
            }
            var result = new byte[length];
            Array.Copy(output, result, length);
            return result;
        }
    }

    /// <summary>
    /// A client of the master server. Sends may come from any thread; they are serialized here,
    /// so the deflate stream and the frame order stay whole.
    /// </summary>
    public abstract class Connection
    {
        private static int nextId;
        private readonly object sendLock = new object();
        private StreamCompressor compressor;
        private volatile bool closed;

        public readonly int Id = Interlocked.Increment(ref nextId);
        /// <summary>The account that authenticated on this connection; null before.</summary>
        public Account Account;
        /// <summary>The client version its CM_MASTER_AUTH carried.</summary>
        public int ClientVersion;

        public bool Closed { get { return closed; } }
        public abstract string Kind { get; }

        public override string ToString()
        {
            return Kind + "#" + Id + (Account != null ? "/" + Account.Id : string.Empty);
        }

        public void Send(Packet packet)
        {
            lock (sendLock)
            {
                SendLocked(packet);
            }
        }

        /// <summary>
        /// Answers CM_ENABLE_STREAM_COMPRESSION: the acknowledgement goes out plain and every
        /// later payload deflated.
        /// </summary>
        public void EnableCompression(Packet acknowledgement)
        {
            lock (sendLock)
            {
                if (compressor != null)
                {
                    return;
                }
                SendLocked(acknowledgement);
                compressor = new StreamCompressor();
            }
        }

        private void SendLocked(Packet packet)
        {
            if (closed)
            {
                return;
            }
            var payload = Wire.Encode(packet);
            if (Log.Verbose)
            {
                Log.Packet("-> " + this + " " + Log.Describe(packet) + " (" + payload.Length + " bytes)");
            }
            if (payload.Length >= Wire.MaxInflatedPayload)
            {
                Log.Error(packet.GetType().Name + " is " + payload.Length + " bytes; the client takes under " + Wire.MaxInflatedPayload);
            }
            if (compressor != null)
            {
                payload = compressor.Compress(payload);
            }
            try
            {
                WritePayload(payload);
            }
            catch (Exception e)
            {
                Log.Packet("send to " + this + " failed: " + e.Message);
                Close();
            }
        }

        public void Close()
        {
            if (closed)
            {
                return;
            }
            closed = true;
            try
            {
                CloseTransport();
            }
            catch (Exception)
            {
            }
        }

        protected abstract void WritePayload(byte[] payload);

        protected abstract void CloseTransport();
    }

    /// <summary>TCP: both directions framed as [u16 length including these 2 bytes][payload].</summary>
    public class TcpConnection : Connection
    {
        private readonly TcpClient client;
        private readonly NetworkStream stream;

        public TcpConnection(TcpClient client)
        {
            this.client = client;
            client.NoDelay = true;
            client.SendTimeout = 10000;
            stream = client.GetStream();
        }

        public override string Kind { get { return "tcp"; } }

        public void Run(Game game)
        {
            var header = new byte[2];
            try
            {
                game.Opened(this);
                while (!Closed)
                {
                    if (!ReadFully(header, 2))
                    {
                        break;
                    }
                    var length = (header[0] << 8) | header[1];
                    if (length < 4)
                    {
                        Log.Warn(this + ": bad frame length " + length);
                        break;
                    }
                    var payload = new byte[length - 2];
                    if (!ReadFully(payload, payload.Length))
                    {
                        break;
                    }
                    game.Received(this, payload, payload.Length);
                }
            }
            catch (Exception e)
            {
                if (!Closed)
                {
                    Log.Packet(this + " read ended: " + e.Message);
                }
            }
            Close();
            game.Closed(this);
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            var read = 0;
            while (read < count)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        protected override void WritePayload(byte[] payload)
        {
            var frame = new byte[payload.Length + 2];
            var length = frame.Length;
            if (length > ushort.MaxValue)
            {
                throw new IOException("frame of " + length + " bytes does not fit its length prefix");
            }
            frame[0] = (byte)(length >> 8);
            frame[1] = (byte)length;
            Array.Copy(payload, 0, frame, 2, payload.Length);
            stream.Write(frame, 0, frame.Length);
        }

        protected override void CloseTransport()
        {
            client.Close();
        }
    }

    /// <summary>WebSocket: each binary message is one payload, both directions.</summary>
    public class WsConnection : Connection
    {
        private readonly NetWebSocket socket;

        public WsConnection(NetWebSocket socket)
        {
            this.socket = socket;
        }

        public override string Kind { get { return "ws"; } }

        public void Run(Game game)
        {
            var chunk = new byte[16 * 1024];
            var message = new MemoryStream();
            try
            {
                game.Opened(this);
                while (!Closed && socket.State == WebSocketState.Open)
                {
                    var result = socket.ReceiveAsync(new ArraySegment<byte>(chunk), CancellationToken.None).GetAwaiter().GetResult();
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }
                    message.Write(chunk, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }
                    var payload = message.ToArray();
                    message.SetLength(0);
                    if (result.MessageType == WebSocketMessageType.Binary && payload.Length >= 2)
                    {
                        game.Received(this, payload, payload.Length);
                    }
                }
            }
            catch (Exception e)
            {
                if (!Closed)
                {
                    Log.Packet(this + " read ended: " + e.Message);
                }
            }
            Close();
            game.Closed(this);
        }

        protected override void WritePayload(byte[] payload)
        {
            socket.SendAsync(new ArraySegment<byte>(payload), WebSocketMessageType.Binary, true, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Closes as a WebSocket server does: a close the client started is answered with the
        /// server's close (AcceptWs then ends the TCP connection), so the client hears its socket
        /// closed at once; unanswered, it heard it only seconds later.
        /// </summary>
        protected override void CloseTransport()
        {
            if (socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseReceived)
            {
                socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).Wait(1000);
            }
            socket.Abort();
        }
    }

    /// <summary>Accepts master connections: TCP on one port, WebSocket (ws://127.0.0.1:port/) on another.</summary>
    public class MasterServer
    {
        private readonly Game game;
        private readonly TcpListener tcp;
        private readonly HttpListener ws = new HttpListener();

        public MasterServer(Game game, Options options)
        {
            this.game = game;
            tcp = new TcpListener(IPAddress.Loopback, options.MasterPort);
            ws.Prefixes.Add("http://127.0.0.1:" + options.WsPort + "/");
        }

        public void Start()
        {
            StartTcp();
            ws.Start();
            new Thread(AcceptWs) { IsBackground = true, Name = "MasterWs" }.Start();
        }

        /// <summary>Takes TCP connections (again, after StopTcp).</summary>
        public void StartTcp()
        {
            tcp.Start();
            new Thread(AcceptTcp) { IsBackground = true, Name = "MasterTcp" }.Start();
        }

        /// <summary>Takes no new TCP connections until StartTcp: the master is unreachable.</summary>
        public void StopTcp()
        {
            tcp.Stop();
        }

        private void AcceptTcp()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = tcp.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                var connection = new TcpConnection(client);
                new Thread(() => connection.Run(game)) { IsBackground = true, Name = connection.ToString() }.Start();
            }
        }

        private void AcceptWs()
        {
            while (ws.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = ws.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => AcceptWs(context)) { IsBackground = true, Name = "ws" }.Start();
            }
        }

        private void AcceptWs(HttpListenerContext context)
        {
            if (!context.Request.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                context.Response.Close();
                return;
            }
            NetWebSocket socket;
            try
            {
                socket = context.AcceptWebSocketAsync(null).GetAwaiter().GetResult().WebSocket;
            }
            catch (Exception e)
            {
                Log.Warn("WebSocket upgrade failed: " + e.Message);
                return;
            }
            new WsConnection(socket).Run(game);
            // HttpListener keeps the connection open after the WebSocket is aborted; ended here.
            context.Response.Abort();
        }
    }
}
