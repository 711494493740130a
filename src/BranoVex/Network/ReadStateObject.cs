using BranoVex.Network.Buffer;

namespace BranoVex.Network
{
    /// <summary>
    /// Bytes received and not yet handled: ReadBuffer holds them from position 0 up to its limit,
    /// and State tells whether a frame was left half read.
    /// </summary>
    public class ReadStateObject
    {
        public ReadStateObject()
        {
            ReadBuffer = ByteBuffer.allocate(ConnectionSettings.BUFFER_SIZE);
            ReadBuffer.limit(0);
            State = ReadState.Start;
        }

        public ByteBuffer ReadBuffer { get; set; }

        public ReadState State { get; set; }
    }
}
