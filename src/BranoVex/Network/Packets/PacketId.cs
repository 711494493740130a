namespace BranoVex.Network.Packets
{
    /// <summary>
    /// Wraps a packet's numeric id; the id cannot change after construction.
    /// </summary>
    public class PacketId
    {
        public PacketId(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }
}
