namespace BranoVex.Network.Packets
{
    /// <summary>
    /// Marks a packet whose body ConnectionImpl encrypts with the RSA cipher before sending.
    /// </summary>
    public interface EncryptedPacket
    {
    }
}
