/*
 * A field-less event; DefaultPacketReceivedService runs its queued packets on receiving it.
 */
using BranoVex.EventDispatcher;

namespace BranoVex.Network.Event
{
    public struct EventForcePacketExecution : DispatchedEvent
    {
    }
}
