using System;

namespace BranoVex.Network.Packets
{
    /// <summary>
    /// Marks a method, public or not, with one parameter of a packet type: the packet received
    /// service calls it with each packet of exactly that type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PacketListenerAttribute : Attribute
    {
    }
}
