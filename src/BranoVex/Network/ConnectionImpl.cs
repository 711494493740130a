/*
 * Socket-based Connection that connects to a server, tracks whether a connect is in progress, and
 * frames, encrypts and sends packets. Each connect attempt gets a fresh Socket from socketProvider
 * and reports back through OnConnectedResult, which clears connecting and raises the base
 * OnConnected. Disconnect shuts the socket down and, only if it had been connected, queues
 * OnDisconnected on UnityTaskManager. StartSendPacket builds each packet in the one shared
 * writeBuffer; outside WebGL, and when websockets are disabled, it reserves a WriteShort header
 * that is later overwritten with the final byte count.
 */
using System;
using System.Net;
using EatMe.Scripts.Util;
using BranoVex.Network.Buffer;
using BranoVex.Network.Packets;
using BranoVex.Util.TaskManager;
using UnityEngine;
using Debug = BranoVex.Util.Debug;
using Toolbox.Util;

namespace BranoVex.Network
{
    public class ConnectionImpl : Connection
    {
        private readonly SocketProvider socketProvider;
        private readonly IProtocol protocol;
        private readonly IPacketFactory packetFactory;
        private Socket socket;
        private bool connecting;
        protected IPAddress IpAddress;
        protected string Hostname;
        protected int Port;

        /// <summary>
        /// Every StartSendPacket call shares this buffer: it is filled, flipped, copied out and
        /// then cleared, so two sends must not run at once.
        /// </summary>
        private ByteBuffer writeBuffer = ByteBuffer.allocate(ConnectionSettings.BUFFER_SIZE);

        public ConnectionImpl(IProtocol protocol, IPacketFactory packetFactory, SocketProvider socketProvider, string connectionName)
        {
            this.socketProvider = socketProvider;
            this.protocol = protocol;
            this.packetFactory = packetFactory;
            ConnectionName = connectionName;
        }

        public string ConnectionName { get; private set; }
        public override long BytesReceived => socket == null ? 0 : socket.BytesReceived;
        public override long BytesSent => socket?.BytesSent ?? 0;

        /// <summary>
        /// This becomes true on the first Connect(hostname, port, ipAddress) call, whatever the
        /// outcome; the URL overload does not set Hostname.
        /// </summary>
        public bool HasConnectedBefore => Hostname != null;

        /// <summary>
        /// The endpoint is stored before the attempt so that ConnectToLastEndPoint and the
        /// direct-IP fallback can reuse it.
        /// </summary>
        public override void Connect(string hostname, int port, IPAddress ipAddress)
        {
            Hostname = hostname;
            Port = port;
            IpAddress = ipAddress;
            Debug.Log("Attempting to connect to: " + hostname + " to " + ConnectionName);
            Connect(hostname, port, OnConnectedResult);
        }

        /// <summary>
        /// On WebGL the WebSocketWrapper URL is used and the stored Hostname is ignored; elsewhere
        /// a missing Hostname logs an error and no attempt is made.
        /// </summary>
        public override void ConnectToLastEndPoint()
        {
            if( Application.platform == RuntimePlatform.WebGLPlayer )
            {
                Connect( WebSocketWrapper.Instance.Url );
            }
            else
            {
                if (Hostname == null)
                {
                    Debug.LogError("Hostname is not defined but reconnection was requested");
                    return;
                }

                Debug.Log("Trying to reconnect to " + Hostname + " to: " + ConnectionName);
                Connect(Hostname, Port, OnConnectedResult);
            }
        }

        public void Connect( string url )
        {
            if( !Connected )
            {
                connecting = true;
                try
                {
                    socket = socketProvider.GetSocket();
                    // The disconnect callback is queued as a UnityTaskManager task, where the
                    // hostname path calls Disconnect directly.
                    socket.OnDisconnectedFromServer += () => UnityTaskManager.Instance.AddTask( Disconnect );
                    socket.Connect( url, OnConnectedResult );
                }
                catch( System.Exception e )
                {
                    Debug.LogError( "ConnectionImpl Connect Error: " + e + " to: " + ConnectionName );
                    connecting = false;
                    OnConnectedResult( false );
                }
            }
            else
            {
                Debug.LogWarning( "Attempting to connect to server when already connected!  to: " + ConnectionName );
            }
        }

        /// <summary>
        /// Uses the first resolved address. If resolving or connecting throws, it retries with the
        /// stored IpAddress. onConnected gets the attempt's result, or false at once when both
        /// attempts throw.
        /// </summary>
        private void Connect(string hostName, int port, Action<bool> onConnected)
        {
            if (!Connected)
            {
                connecting = true;
                try
                {
                    // Dns.GetHostEntry blocks until resolution finishes; an empty AddressList
                    // makes the index throw, which also falls through to the direct-IP fallback.
                    var result = Dns.GetHostEntry(hostName);
                    socket = socketProvider.GetSocket(result.AddressList[0].AddressFamily);
                    socket.OnDisconnectedFromServer += Disconnect;
                    socket.BeginConnect(new IPEndPoint(result.AddressList[0], port), onConnected);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning($"Failed to connect with host entry, trying direct IP Address! {IpAddress} Error: {e.Message}");
                    try
                    {
                        // Any socket created by the failed first try is shut down before it is
                        // replaced; a null IpAddress throws here and reaches the inner catch,
                        // which reports false.
                        ShutdownSocket();
                        socket = null;
                        socket = socketProvider.GetSocket(IpAddress.AddressFamily);
                        socket.OnDisconnectedFromServer += Disconnect;
                        socket.BeginConnect(new IPEndPoint(IpAddress, port), onConnected);
                    }
                    catch (System.Exception x)
                    {
                        Debug.LogError("ConnectionImpl Connect Error: " + x + " to: " + ConnectionName);
                        connecting = false;
                        onConnected(false);
                    }
                }
            }
            else
            {
                Debug.LogWarning("Attempting to connect to server when already connected!  to: " + ConnectionName);
            }
        }

        /// <summary>
        /// Every connect attempt ends here; connecting is cleared before OnConnected is raised, so
        /// handlers see Connecting as false.
        /// </summary>
        private void OnConnectedResult(bool success)
        {
            connecting = false;
            OnConnected?.Invoke(success);
        }

        public override bool Connected => socket != null && socket.Connected;
        public override bool Connecting => connecting;

        /// <summary>
        /// While connected, it shuts the socket down and notifies; while connecting, it shuts down
        /// without notifying; otherwise it only resets socket and connecting. base.Disconnect runs
        /// first, so later non-preloading sends are queued.
        /// </summary>
        public override void Disconnect()
        {
            base.Disconnect();
            var wasConnected = false;
            if (Connected)
            {
                Debug.Log("Disconnecting Socket  to: " + ConnectionName);
                ShutdownSocket();
                wasConnected = true;
            }
            else if (connecting)
            {
                Debug.Log("Closing Socket that was connecting  to: " + ConnectionName);
                ShutdownSocket();
            }
            socket = null;
            connecting = false;

            if (wasConnected && OnDisconnected != null)
            {
                // OnDisconnected runs later as a UnityTaskManager task, not inside this call.
                MonoSingleton<UnityTaskManager>.Instance.AddTask(() =>
                {
                    OnDisconnected.Invoke();
                });
            }
        }

        /// <summary>
        /// The socket field stays assigned; callers set it to null themselves.
        /// </summary>
        public void ShutdownSocket()
        {
            if (socket == null)
            {
                return;
            }

            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                socket.Close();
            }
            else
            {
                socket.Shutdown();
                socket.Disconnect(false);
            }
        }

        protected override void StartSendPacket(Packet packet)
        {

            // The id is taken from packetFactory on every send, before anything is written.
            packet.SetPacketId(packetFactory.GetPacketId(packet));
            if( Application.platform != RuntimePlatform.WebGLPlayer && !WebSocketWrapper.Instance.EnableWebSocket )
            {
               // This is a placeholder for the length header, overwritten once the final size is
               // known.
               protocol.WriteShort(writeBuffer, 0);
            }

            protocol.WritePacketId(writeBuffer, packet.PacketId.Id);

            packet.WritePacket(protocol, writeBuffer, packetFactory);

            writeBuffer.flip();
            if (packet is EncryptedPacket)
            {
                if (Application.platform != RuntimePlatform.WebGLPlayer && !WebSocketWrapper.Instance.EnableWebSocket)
                {
                    // On the framed path, encryption starts at GetPacketIdLenght(), leaving the
                    // bytes before it unencrypted; on WebGL or websockets it starts at position 0
                    // after flip.
                    writeBuffer.position(protocol.GetPacketIdLenght());
                }
                
                Debug.LogError( $"Encrypting: {packet}" );
                Server.CryptContext.encryptPacket(writeBuffer);
                if( Application.platform != RuntimePlatform.WebGLPlayer && !WebSocketWrapper.Instance.EnableWebSocket )
                {
                   writeBuffer.position(0);
                }
            }
            
            if( Application.platform != RuntimePlatform.WebGLPlayer && !WebSocketWrapper.Instance.EnableWebSocket )
            {
                // This writes the current Limit at position 0, after any RSA step has changed it;
                // because flip set Limit to all bytes written, the count includes the header
                // itself.
                protocol.WriteShort(writeBuffer, writeBuffer.Limit);
            }
            
            // Stream encryption does nothing unless CryptContext has a StreamCryptor.
            Server.CryptContext.encrypt(writeBuffer);
            if( Application.platform != RuntimePlatform.WebGLPlayer && !WebSocketWrapper.Instance.EnableWebSocket )
            {
                writeBuffer.position(0);
            }

            // The bytes are copied out so the asynchronous BeginSend holds its own array while
            // writeBuffer is cleared and reused.
            var bytesToWrite = new byte[writeBuffer.Limit];
            Array.Copy( writeBuffer.array(), bytesToWrite, writeBuffer.Limit );
            
            // A packet sent while disconnected is still built and passed through encryption, then
            // dropped with a warning.
            if (!Connected)
            {
                Debug.LogWarning($"Trying to send {packet} with not connected Socket  to: " + ConnectionName);
            }
            else if( PlatformHelper.IsOSXWebPlayer() )
            {
                // Send synchronously on the OSX web player.
                socket.Send( bytesToWrite, 0, writeBuffer.Limit );
            }
            else
            {
                socket.BeginSend( bytesToWrite, 0, writeBuffer.Limit);
            }
            writeBuffer.clear();
        }
    }
}
