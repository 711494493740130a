namespace BranoVex.Network.Packets
{
    /// <summary>
    /// A packet for a table server; the client sends none (Server.SendPacket only warns).
    /// </summary>
    public abstract class TSPacket : Packet
    {
    }
}
