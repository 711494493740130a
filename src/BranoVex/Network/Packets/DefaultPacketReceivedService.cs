/*
 * Receive threads call HandleReceivedPacket, which splits out each payload, decompresses it,
 * builds its packet and queues it. A repeating main-thread task, or an EventForcePacketExecution,
 * drains the queue and calls the registered listeners by reflection. The queue is concurrent
 * because the producer and the consumer run on different threads. The listener table is locked,
 * and dispatch copies each list under the lock and calls the listeners outside it, so a listener
 * may register or unregister while it is being called.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using BranoVex.EventDispatcher;
using BranoVex.Network.Buffer;
using BranoVex.Network.Event;
using BranoVex.Util.TaskManager;
using Calleza.Packets;
using MilaDex.BranoVex.Network;
using UnityEngine;

namespace BranoVex.Network.Packets
{
    /// <summary>
    /// Turns received bytes into packets and hands each one, on the main thread, to the
    /// [PacketListener] methods whose parameter is exactly its type. Over TCP the bytes are frames
    /// [short length including itself][payload]; over WebSocket each message is one payload. A
    /// payload is [packet id][body], deflated once the server acknowledges stream compression.
    /// </summary>
    public class DefaultPacketReceivedService : PacketReceivedService
    {
        /// <summary>
        /// Byte size of the frame length, which counts these bytes itself.
        /// </summary>
        private const int LENGTH_PREFIX = 2;

        private readonly IPacketFactory packetFactory;
        private readonly ConcurrentQueue<Packet> receivedPackets = new ConcurrentQueue<Packet>();
        /// <summary>
        /// Keyed by exact parameter type, so listeners taking a base type of the packet are not
        /// called.
        /// </summary>
        private readonly Dictionary<Type, List<KeyValuePair<object, MethodInfo>>> listeners = new Dictionary<Type, List<KeyValuePair<object, MethodInfo>>>();
        private long packetsReceived;

        public DefaultPacketReceivedService(IPacketFactory packetFactory)
        {
            this.packetFactory = packetFactory;
            UnityTaskManager.Instance.AddRepetableTask(() =>
            {
                ExecuteReceivedPacketTask();
                return true;
            }, 0);
            GlobalEventDispatcher.GED.AddEventListener(this);
        }

        public long PacketsReceived
        {
            get { return Interlocked.Read(ref packetsReceived); }
        }

        public void HandleReceivedPacket(ReadStateObject readStateObject, SocketContext socketContext)
        {
            var buffer = readStateObject.ReadBuffer;
            if (Application.platform == RuntimePlatform.WebGLPlayer || WebSocketWrapper.Instance.EnableWebSocket)
            {
                ReadPayload(buffer, socketContext);
                return;
            }

            // The unhandled bytes always start at 0, as Append and the compaction below keep them.
            buffer.position(0);
            while (buffer.remaining() >= LENGTH_PREFIX)
            {
                var start = buffer.Position;
                var length = (ushort)buffer.getShort();
                // A length under 3 cannot hold the prefix plus a one-byte id, and a short
                // remainder means the frame is still arriving; either way parsing stops with the
                // position set back, so the bytes are kept. Example: length 14 needs 12 remaining,
                // so with 10 remaining it waits.
                if (length < LENGTH_PREFIX + 1 || buffer.remaining() < length - LENGTH_PREFIX)
                {
                    buffer.position(start);
                    break;
                }
                var end = start + length;
                var limit = buffer.Limit;
                // Capping the limit at the frame end keeps ReadPayload from reading into the next
                // frame.
                buffer.limit(end);
                ReadPayload(buffer, socketContext);
                buffer.limit(limit);
                // Moves to the frame end whatever ReadPayload consumed.
                buffer.position(end);
            }

            // The bytes of a frame not yet whole move to the front and wait for the rest.
            var left = buffer.remaining();
            // Array.Copy handles the overlapping ranges. Example: with 100 bytes of which 80 were
            // parsed, the last 20 move to index 0 and the limit becomes 20.
            Array.Copy(buffer.array(), buffer.arrayOffset() + buffer.Position, buffer.array(), buffer.arrayOffset(), left);
            buffer.position(0);
            buffer.limit(left);
            readStateObject.State = left > 0 ? ReadState.Continue : ReadState.Start;
        }

        private void ReadPayload(ByteBuffer payload, SocketContext socketContext)
        {
            var data = socketContext.Decompressor.decompress(payload);
            var packet = packetFactory.CreatePacket(data);
            // Counts payloads, whether or not a listener later takes them.
            Interlocked.Increment(ref packetsReceived);
            // The enabling packet is itself decoded before enable() is called; only the payloads
            // after it pass through the enabled decompressor.
            if (packet is SM_ENABLE_STREAM_COMPRESSION)
            {
                socketContext.Decompressor.enable();
            }
            receivedPackets.Enqueue(packet);
        }

        public void ExecuteReceivedPacketTask()
        {
            Packet packet;
            // Runs until the queue is empty, including packets the receive thread adds meanwhile.
            while (receivedPackets.TryDequeue(out packet))
            {
                List<KeyValuePair<object, MethodInfo>> list;
                lock (listeners)
                {
                    if (!listeners.TryGetValue(packet.GetType(), out list))
                    {
                        // A packet that no listener takes is dropped.
                        continue;
                    }
                    // The copy lets listeners register or unregister during dispatch without
                    // disturbing this loop.
                    list = new List<KeyValuePair<object, MethodInfo>>(list);
                }
                foreach (var listener in list)
                {
                    try
                    {
                        // Every listener gets the packet; one that throws is logged, and the rest
                        // still run.
                        listener.Value.Invoke(listener.Key, new object[] { packet });
                    }
                    catch (TargetInvocationException e)
                    {
                        UnityEngine.Debug.LogException(e.InnerException);
                    }
                }
            }
        }

        [EventListener]
        private void OnForcePacketExecution(EventForcePacketExecution evt)
        {
            // Drains the queue now instead of waiting for the repeating task.
            ExecuteReceivedPacketTask();
        }

        public void RegisterPacketListeners(object objectInstance)
        {
            lock (listeners)
            {
                // Walks the base classes too, since DeclaredOnly alone would miss inherited
                // private listeners.
                for (var type = objectInstance.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var parameters = method.GetParameters();
                        // A method that has the attribute but not exactly one parameter is
                        // skipped.
                        if (!method.IsDefined(typeof(PacketListenerAttribute), false) || parameters.Length != 1)
                        {
                            continue;
                        }
                        List<KeyValuePair<object, MethodInfo>> list;
                        if (!listeners.TryGetValue(parameters[0].ParameterType, out list))
                        {
                            list = new List<KeyValuePair<object, MethodInfo>>();
                            listeners[parameters[0].ParameterType] = list;
                        }
                        var entry = new KeyValuePair<object, MethodInfo>(objectInstance, method);
                        // KeyValuePair equality compares both the instance and the method, so
                        // registering the same object twice adds nothing.
                        if (!list.Contains(entry))
                        {
                            list.Add(entry);
                        }
                    }
                }
            }
        }

        public void UnregisterPacketListeners(object objectInstance)
        {
            lock (listeners)
            {
                foreach (var list in listeners.Values)
                {
                    // Matches by reference; lists left empty stay in the table.
                    list.RemoveAll(entry => ReferenceEquals(entry.Key, objectInstance));
                }
            }
        }
    }
}
