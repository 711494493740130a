using BranoVex.EventDispatcher;
using BranoVex.Network.Event;
using BranoVex.Network.Packets;

namespace BranoVex.Network
{
    /// <summary>
    /// The connection to the master server. Giving up on reconnection is broadcast as
    /// EventMasterServerReconnectionGaveUp.
    /// </summary>
    public class MasterServerConnection : ReconnectableConnection
    {
        public MasterServerConnection(IProtocol protocol, IPacketFactory packetFactory, SocketProvider socketProvider)
            : base(protocol, packetFactory, socketProvider, "MasterServer")
        {
            OnReconnectionGaveUp += () => GlobalEventDispatcher.GED.BroadcastEvent(new EventMasterServerReconnectionGaveUp());
            GlobalEventDispatcher.GED.AddEventListener(this);
        }

        /// <summary>
        /// Forgets the last end point, so nothing reconnects to it once the auth data it came with
        /// is cleared.
        /// </summary>
        public void Clear()
        {
            Hostname = null;
            Port = 0;
            IpAddress = null;
        }
    }
}
