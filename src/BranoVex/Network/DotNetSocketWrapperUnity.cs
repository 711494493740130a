/*
 * Connect runs on its own thread and waits up to the connection timeout. Only after a successful
 * EndConnect does it start the receive thread, and then it reports the result. The closed flag is
 * shared by every thread: Shutdown, Disconnect and Close set it, and that stops the receive loop
 * and keeps its warning and disconnection event quiet. Sends are serialized by locking on the
 * socket, and the byte counters change through Interlocked because the receive thread and senders
 * update them concurrently.
 */
using System;
using System.Net;
using System.Threading;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using MilaDex.BranoVex.Network;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.Network
{
    /// <summary>
    /// A TCP socket for the master connection. A background thread receives; each chunk is added
    /// to the read state and handed to the packet received service, which takes out the whole
    /// frames. Callbacks run on that thread, except the disconnection, raised on the main thread.
    /// </summary>
    public class DotNetSocketWrapperUnity : Socket
    {
        private readonly System.Net.Sockets.Socket socket;
        private readonly PacketReceivedService packetReceivedService;
        /// <summary>
        /// Kept across every received chunk, so decompression state persists from one Receive to
        /// the next.
        /// </summary>
        private readonly SocketContext context = new SocketContext();
        /// <summary>
        /// Kept across chunks, so the bytes of a frame that is only partly received wait here for
        /// the rest.
        /// </summary>
        private readonly ReadStateObject readStateObject = new ReadStateObject();
        private long bytesSent;
        private long bytesReceived;
        /// <summary>
        /// volatile, so the receive thread and the main-thread task see a close made on another
        /// thread.
        /// </summary>
        private volatile bool closed;

        public DotNetSocketWrapperUnity(System.Net.Sockets.Socket socket, PacketReceivedService packetReceivedService)
        {
            this.socket = socket;
            this.packetReceivedService = packetReceivedService;
        }

        public event Action OnDisconnectedFromServer;

        public long BytesSent
        {
            get { return Interlocked.Read(ref bytesSent); }
        }

        public long BytesReceived
        {
            get { return Interlocked.Read(ref bytesReceived); }
        }

        public bool Connected
        {
            // Turns false as soon as closed is set, even before the underlying socket notices.
            get { return !closed && socket.Connected; }
        }

        public void BeginConnect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult)
        {
            // Keeps the blocking Connect off the caller's thread; the result callback then runs on
            // this new thread.
            new Thread(() => Connect(ipEndPoint, OnConnectedResult)) { IsBackground = true, Name = "SocketConnect" }.Start();
        }

        public void Connect(IPEndPoint ipEndPoint, Action<bool> onConnectedResult)
        {
            bool connected;
            try
            {
                var attempt = socket.BeginConnect(ipEndPoint, null, null);
                // WaitOne returns false on timeout, and a close during the wait also counts as
                // failure even if the connection got through.
                connected = attempt.AsyncWaitHandle.WaitOne(ConnectionSettings.CONNECTION_TIMEOUT) && !closed;
                if (connected)
                {
                    socket.EndConnect(attempt);
                }
                else
                {
                    socket.Close();
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Socket connect failed: " + e.Message);
                connected = false;
            }
            if (connected)
            {
                // Receiving starts before the callback runs, so packets may already be queued when
                // onConnectedResult is called.
                new Thread(ReceiveLoop) { IsBackground = true, Name = "SocketReceive" }.Start();
            }
            // Called on every path, the failure paths included.
            onConnectedResult(connected);
        }

        public void Connect(string url, Action<bool> onConnectedResult)
        {
            throw new NotSupportedException("A TCP socket connects to an end point, not to " + url);
        }

        private void ReceiveLoop()
        {
            // One reused chunk: Append copies the bytes out of it before the next Receive
            // overwrites it.
            var chunk = new byte[ConnectionSettings.BUFFER_SIZE];
            try
            {
                while (!closed)
                {
                    var read = socket.Receive(chunk);
                    // Receive returns 0 when the peer has closed the connection.
                    if (read <= 0)
                    {
                        break;
                    }
                    Interlocked.Add(ref bytesReceived, read);
                    Append(chunk, read);
                    // Runs on this receive thread: whole frames are queued, and the remainder
                    // stays in the read buffer.
                    packetReceivedService.HandleReceivedPacket(readStateObject, context);
                }
            }
            catch (Exception e)
            {
                // An exception after a local close is not logged.
                if (!closed)
                {
                    Debug.LogWarning("Socket receive ended: " + e.Message);
                }
            }
            if (!closed)
            {
                // Raised on the main thread, where the connection's own disconnection handling
                // runs; the socket counts as connected until then.
                MonoSingleton<UnityTaskManager>.Instance.AddTask(() =>
                {
                    // Checked again on the main thread, so a close made between scheduling and
                    // running suppresses the event.
                    if (!closed && OnDisconnectedFromServer != null)
                    {
                        OnDisconnectedFromServer();
                    }
                    closed = true;
                });
            }
        }

        /// <summary>
        /// Adds received bytes after the ones not yet handled, growing the buffer when a frame is
        /// larger than it.
        /// </summary>
        private void Append(byte[] bytes, int count)
        {
            var buffer = readStateObject.ReadBuffer;
            // The unhandled bytes run from 0 up to Limit, so Limit is also their count.
            var length = buffer.Limit;
            if (length + count > buffer.Capacity)
            {
                // Example: capacity 4096 holding 4000 bytes plus 200 new gives Max(8192, 4200) =
                // 8192.
                var larger = ByteBuffer.allocate(Math.Max(buffer.Capacity * 2, length + count));
                // Only the kept bytes are copied into the larger buffer.
                Array.Copy(buffer.array(), buffer.arrayOffset(), larger.array(), 0, length);
                readStateObject.ReadBuffer = buffer = larger;
            }
            Array.Copy(bytes, 0, buffer.array(), buffer.arrayOffset() + length, count);
            // Raising the limit makes the new bytes visible to HandleReceivedPacket.
            buffer.limit(length + count);
        }

        public void Shutdown()
        {
            closed = true;
            try
            {
                // An error from an already closed socket is ignored.
                socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
        }

        public void Disconnect(bool reuse = false)
        {
            // Set before closing, so the receive loop that the close wakes exits without a warning
            // or a disconnection event.
            closed = true;
            try
            {
                socket.Close();
            }
            catch (Exception)
            {
            }
        }

        public void Close()
        {
            Disconnect(false);
        }

        public void BeginSend(byte[] byteArray, int startIndex, int endIndex)
        {
            // Sends synchronously through Send, on the caller's thread.
            Send(byteArray, startIndex, endIndex);
        }

        public void Send(byte[] byteArray, int startIndex, int endIndex)
        {
            try
            {
                lock (socket)
                {
                    // endIndex is exclusive: startIndex 4 and endIndex 10 send 6 bytes.
                    socket.Send(byteArray, startIndex, endIndex - startIndex, System.Net.Sockets.SocketFlags.None);
                }
                // Counted only if Send did not throw.
                Interlocked.Add(ref bytesSent, endIndex - startIndex);
            }
            catch (Exception e)
            {
                // Logged and not rethrown, so the caller sees no error.
                Debug.LogWarning("Socket send failed: " + e.Message);
            }
        }
    }
}
