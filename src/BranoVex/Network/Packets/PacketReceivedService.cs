using MilaDex.BranoVex.Network;

namespace BranoVex.Network.Packets
{
    /// <summary>
    /// Service for handling received socket packets on the client end.
    /// </summary>
    public interface PacketReceivedService
    {
        long PacketsReceived { get; }

        /// <summary>
        /// Receives packet data with the socket it arrived on.
        /// </summary>
        void HandleReceivedPacket(ReadStateObject readStateObject, SocketContext socketContext);

        /// <summary>
        /// Runs the handling of packets already received.
        /// </summary>
        void ExecuteReceivedPacketTask();

        /// <summary>
        /// Register and unregister must be called with the same instance.
        /// </summary>
        void RegisterPacketListeners(object objectInstance);

        void UnregisterPacketListeners(object objectInstance);
    }
}
