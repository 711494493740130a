/*
 * Creates sockets that hand received data to the PacketReceivedService given at construction:
 * either a new TCP stream socket with Nagle's algorithm disabled for the requested address family,
 * or the shared WebSocketWrapper.
 */
using System.Net.Sockets;
using BranoVex.Network.Packets;

namespace BranoVex.Network
{
    public class UnitySocketProvider : SocketProvider
    {
        private readonly PacketReceivedService packetReceivedService;

        public UnitySocketProvider(PacketReceivedService packetReceivedService)
        {
            this.packetReceivedService = packetReceivedService;
        }

        public Socket GetSocket(AddressFamily addressFamily)
        {
            return new DotNetSocketWrapperUnity(new System.Net.Sockets.Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp)
            {
                NoDelay = true
            }, packetReceivedService);
        }

        public Socket GetSocket()
        {
            var webSocket = WebSocketWrapper.Instance;
            // Initialize is called again on the shared instance on every request.
            webSocket.Initialize(packetReceivedService);
            return webSocket;
        }
    }
}
