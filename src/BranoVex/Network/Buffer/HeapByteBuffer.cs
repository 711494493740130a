namespace BranoVex.Network.Buffer
{
    /// <summary>
    /// A ByteBuffer over a byte array: the whole array is the capacity, and reading or writing
    /// starts at offset and stops at offset + length.
    /// </summary>
    public class HeapByteBuffer : ByteBuffer
    {
        public HeapByteBuffer(byte[] array, int offset, int length)
            : base(array, 0, offset, offset + length, array.Length)
        {
        }
    }
}
