namespace BranoVex.Network
{
    /// <summary>
    /// Marks a packet that Connection sends as soon as it is connected, before the client is
    /// fully loaded (the handshake and pings).
    /// </summary>
    public interface PreloadingPacket
    {
    }
}
