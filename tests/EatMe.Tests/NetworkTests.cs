/*
 * Exercises the client's packet layer from both ends. Every packet class is filled by reflection,
 * written with the shared protocol and factory, read back and compared field by field. A loopback
 * socket then feeds the client wrapper framed bytes cut at odd sizes, or deflated after the
 * compression switch, and a registered Listener collects what the shared service dispatches.
 * Protocol, Factory and Service are static and shared by all tests, so each test registers its
 * listener before sending and unregisters it at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BranoVex.Network;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using Calleza.Packets;
using Ionic.Zlib;
using Socket = System.Net.Sockets.Socket;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace EatMeTests
{
    public class NetworkTests
    {
        /// <summary>
        /// One protocol and factory both write and read here, so the id a packet is written with is
        /// the one CreatePacket looks up.
        /// </summary>
        private static readonly DefaultProtocol Protocol = new DefaultProtocol(PacketIdType.SHORT);
        private static readonly EatMePacketFactory Factory = new EatMePacketFactory { protocol = Protocol };

        private static readonly DefaultPacketReceivedService Service = CreateService();

        private static DefaultPacketReceivedService CreateService()
        {
            // A WebSocketWrapper component is added on a new GameObject only when none exists yet,
            // before the service is built.
            if (WebSocketWrapper.Instance == null)
            {
                new GameObject("WebSocketWrapper").AddComponent<WebSocketWrapper>();
            }
            return new DefaultPacketReceivedService(Factory);
        }

        private static IEnumerable<Type> PacketTypes()
        {
            // Only concrete Packet types with a public parameterless constructor, since Sample and
            // Activator.CreateInstance need that constructor; Sample also draws from this list for
            // abstract field types.
            return typeof(EatMePacketFactory).Assembly.GetTypes()
                .Where(t => typeof(Packet).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
        }

        /// <summary>Frame [short length including itself][short id][body], as ConnectionImpl writes.</summary>
        private static byte[] Frame(Packet packet)
        {
            var payload = Payload(packet);
            // The length counts its own two bytes: a 10-byte payload gives a frame of 12, written
            // big-endian as 0x00 0x0C; anything over 65535 bytes would not fit.
            var frame = new byte[payload.Length + 2];
            frame[0] = (byte)(frame.Length >> 8);
            frame[1] = (byte)frame.Length;
            Array.Copy(payload, 0, frame, 2, payload.Length);
            return frame;
        }

        private static byte[] Payload(Packet packet)
        {
            // 64 KB caps the payload a sample packet may produce.
            var buffer = ByteBuffer.allocate(64 * 1024);
            // The id comes from the factory's table and is set on the packet before it is written.
            packet.SetPacketId(Factory.GetPacketId(packet));
            Protocol.WritePacketId(buffer, packet.PacketId.Id);
            packet.WritePacket(Protocol, buffer, Factory);
            // flip sets Limit to the number of bytes written, which is then the payload length
            // copied out.
            buffer.flip();
            var bytes = new byte[buffer.Limit];
            Array.Copy(buffer.array(), bytes, bytes.Length);
            return bytes;
        }

        [Fact]
        public void EveryPacketReadsBackEqual()
        {
            foreach (var type in PacketTypes())
            {
                // Depth 0 gives arrays and lists their entries.
                var packet = (Packet)Sample(type, 0);
                // Payload has no length prefix, so the buffer starts at the packet id.
                var read = Factory.CreatePacket(ByteBuffer.wrap(Payload(packet)));
                Assert.IsType(type, read);
                AssertSame(packet, read, type.Name);
            }
        }

        private static object Sample(Type type, int depth)
        {
            // Strings carry their depth, e.g. "s1" for a field of the packet itself, so values
            // from different nesting levels differ.
            if (type == typeof(string)) return "s" + depth;
            if (type == typeof(bool)) return true;
            if (type.IsEnum)
            {
                var values = Enum.GetValues(type);
                // Enum.GetValues is sorted by underlying value, so this is the largest member; an
                // enum without members gets its default.
                return values.Length == 0 ? Activator.CreateInstance(type) : values.GetValue(values.Length - 1);
            }
            // A top-level field sits at depth 1 and gets 8, converted to the field's type, e.g.
            // byte 8 or float 8.0.
            if (type.IsPrimitive) return Convert.ChangeType(depth + 7, type);
            if (type.IsArray)
            {
                // Two elements at depths 0 and 1, empty from depth 2 on, which stops recursion for
                // types that nest themselves.
                var array = Array.CreateInstance(type.GetElementType(), depth < 2 ? 2 : 0);
                for (var i = 0; i < array.Length; i++) array.SetValue(Sample(type.GetElementType(), depth + 1), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                // One element below depth 2, empty lists deeper down.
                if (depth < 2) list.Add(Sample(type.GetGenericArguments()[0], depth + 1));
                return list;
            }
            if (type.IsAbstract || type.IsInterface)
            {
                // Abstract or interface fields get the first packet type assignable to them; First
                // throws if none is.
                type = PacketTypes().First(t => type.IsAssignableFrom(t));
            }
            var value = Activator.CreateInstance(type);
            // Only writable public instance fields are filled; readonly fields and properties keep
            // what the constructor set.
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsInitOnly))
            {
                field.SetValue(value, Sample(field.FieldType, depth + 1));
            }
            return value;
        }

        private static void AssertSame(object expected, object actual, string path)
        {
            // Leaves compare with Equals; null passes only when both sides are null.
            if (expected == null || actual == null || expected is string || expected.GetType().IsPrimitive || expected.GetType().IsEnum)
            {
                Assert.True(Equals(expected, actual), path + ": " + expected + " != " + actual);
                return;
            }
            // Arrays and List<T> both implement IList: counts must match, then elements compare in
            // order, the path growing as in "SM_X.items[1].name".
            var list = expected as IList;
            if (list != null)
            {
                var other = (IList)actual;
                Assert.True(list.Count == other.Count, path + " count");
                for (var i = 0; i < list.Count; i++) AssertSame(list[i], other[i], path + "[" + i + "]");
                return;
            }
            Assert.Equal(expected.GetType(), actual.GetType());
            foreach (var field in expected.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsInitOnly))
            {
                AssertSame(field.GetValue(expected), field.GetValue(actual), path + "." + field.Name);
            }
        }

        /// <summary>
        /// Methods marked PacketListener receive packets by parameter type; both append to one list
        /// in arrival order.
        /// </summary>
        private class Listener
        {
            public readonly List<Packet> Received = new List<Packet>();

            [PacketListener]
            private void OnPong(SM_PONG packet)
            {
                Received.Add(packet);
            }

            [PacketListener]
            private void OnFishInfoUpdate(SM_FISH_INFO_UPDATE packet)
            {
                Received.Add(packet);
            }
        }

        /// <summary>A server end on loopback that the client socket wrapper connects to.</summary>
        private static Socket Connect(out DotNetSocketWrapperUnity client)
        {
            // Port 0 lets the system pick a free port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            client = new DotNetSocketWrapperUnity(new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true }, Service);
            var connected = false;
            client.BeginConnect((IPEndPoint)listener.LocalEndpoint, ok => connected = ok);
            // AcceptSocket blocks until the client's connect arrives; the listener is stopped as
            // only this one connection is needed.
            var server = listener.AcceptSocket();
            listener.Stop();
            // BeginConnect reports through the callback; this waits up to 5000 ms for it.
            Assert.True(SpinWait.SpinUntil(() => connected, 5000));
            return server;
        }

        private static SM_PONG Pong(long time)
        {
            return new SM_PONG { serverTimeMs = time };
        }

        [Fact]
        public void FramesSplitAcrossAndJoinedWithinReadsComeOutWhole()
        {
            var listener = new Listener();
            Service.RegisterPacketListeners(listener);
            DotNetSocketWrapperUnity client;
            using (var server = Connect(out client))
            {
                // Five pong frames back to back, with times 1000 to 5000.
                var bytes = Enumerable.Range(1, 5).SelectMany(i => Frame(Pong(i * 1000L))).ToArray();
                // Pieces of 3, 11, 7... bytes: frames are cut across sends and several share one.
                var sizes = new[] { 3, 11, 7, 1, 19 };
                for (int at = 0, i = 0; at < bytes.Length; i++)
                {
                    // Sizes repeat in a cycle and the last piece is cut to what remains.
                    var size = Math.Min(sizes[i % sizes.Length], bytes.Length - at);
                    server.Send(bytes, at, size, SocketFlags.None);
                    at += size;
                    // The pause lets pieces arrive as separate reads rather than merging into one.
                    Thread.Sleep(5);
                }
                Assert.True(Engine.RunUntil(() => listener.Received.Count == 5, 5));
                // Order matters too: frames must be rebuilt in the order sent.
                Assert.Equal(new[] { 1000L, 2000L, 3000L, 4000L, 5000L }, listener.Received.Cast<SM_PONG>().Select(p => p.serverTimeMs));
                client.Close();
            }
            Service.UnregisterPacketListeners(listener);
        }

        [Fact]
        public void CompressedStreamInflatesToTheSamePackets()
        {
            var listener = new Listener();
            Service.RegisterPacketListeners(listener);
            DotNetSocketWrapperUnity client;
            using (var server = Connect(out client))
            {
                // The switch itself travels uncompressed; every later frame is deflated.
                server.Send(Frame(new SM_ENABLE_STREAM_COMPRESSION()));
                // One deflater serves all frames, so each frame's bytes depend on those before it,
                // as in one continuous stream; false asks for raw deflate without a zlib header.
                var deflater = new ZlibCodec(CompressionMode.Compress);
                deflater.InitializeDeflate(CompressionLevel.Default, false);
                // A packet that inflates past 16 KB comes first: the pongs after it still read back.
                foreach (var packet in new Packet[] { new SM_PURCHASE_RESULT { productId = new string('x', 20000) }, Pong(7), Pong(8), Pong(9) })
                {
                    // Only the payload is deflated; the two-byte length then counts the deflated
                    // bytes plus itself.
                    var deflated = Deflate(deflater, Payload(packet));
                    var frame = new byte[deflated.Length + 2];
                    frame[0] = (byte)(frame.Length >> 8);
                    frame[1] = (byte)frame.Length;
                    Array.Copy(deflated, 0, frame, 2, deflated.Length);
                    server.Send(frame);
                }
                // SM_PURCHASE_RESULT has no listener method, so only the three pongs are counted.
                Assert.True(Engine.RunUntil(() => listener.Received.Count == 3, 5));
                Assert.Equal(new[] { 7L, 8L, 9L }, listener.Received.Cast<SM_PONG>().Select(p => p.serverTimeMs));
                client.Close();
            }
            Service.UnregisterPacketListeners(listener);
        }

        /// <summary>Deflates with a sync flush and drops its 00 00 FF FF ending, as StreamDecompressor expects.</summary>
        private static byte[] Deflate(ZlibCodec deflater, byte[] data)
        {
            // 64 spare bytes leave room for deflate output longer than its input.
            var output = new byte[data.Length + 64];
            deflater.InputBuffer = data;
            deflater.NextIn = 0;
            deflater.AvailableBytesIn = data.Length;
            deflater.OutputBuffer = output;
            deflater.NextOut = 0;
            deflater.AvailableBytesOut = output.Length;
            // A sync flush ends on a byte boundary with an empty stored block, so the reader can
            // inflate everything sent so far; that block's last four bytes are dropped on return.
            deflater.Deflate(FlushType.Sync);
            return output.Take(deflater.NextOut - 4).ToArray();
        }

        [Fact]
        public void ListenersGetTheirExactTypeAndAllGetOnePacket()
        {
            var first = new Listener();
            var second = new Listener();
            Service.RegisterPacketListeners(first);
            Service.RegisterPacketListeners(second);
            // Skips sockets: two frames go straight into the read buffer, whose limit is set to
            // their total length.
            var rso = new ReadStateObject();
            var frames = Frame((Packet)Sample(typeof(SM_FISH_INFO), 0)).Concat(Frame((Packet)Sample(typeof(SM_FISH_INFO_UPDATE), 0))).ToArray();
            Array.Copy(frames, rso.ReadBuffer.array(), frames.Length);
            rso.ReadBuffer.limit(frames.Length);
            Service.HandleReceivedPacket(rso, new MilaDex.BranoVex.Network.SocketContext());
            // HandleReceivedPacket parses the frames; ExecuteReceivedPacketTask then delivers what
            // was queued.
            Service.ExecuteReceivedPacketTask();
            // The SM_FISH_INFO frame reaches neither listener, and the update reaches each exactly
            // once.
            Assert.IsType<SM_FISH_INFO_UPDATE>(Assert.Single(first.Received));
            Assert.IsType<SM_FISH_INFO_UPDATE>(Assert.Single(second.Received));
            Service.UnregisterPacketListeners(first);
            Service.UnregisterPacketListeners(second);
        }
    }
}
