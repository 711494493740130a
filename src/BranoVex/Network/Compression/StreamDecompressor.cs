using Ionic.Zlib;
using BranoVex.Network.Buffer;

namespace BranoVex.Network.Compression
{
	public class StreamDecompressor
	{

        /// <summary>
        /// Fed to the inflater after each message so that output pending at the sync point is
        /// emitted.
        /// </summary>
        private static byte[] SYNC_FLUSH = new byte[]{0x0, 0x0, 0xFF, 0xFF};
        private static int outputSize = 16 * 1024;

        private byte[] outBuf;
        private ZlibCodec compressor;

		public void enable()
		{
		    if (compressor == null)
		    {
		        outBuf = new byte[outputSize];
		        compressor = new ZlibCodec();
		        // The codec is kept across calls, so inflate state from earlier messages carries
		        // over to later ones.
		        compressor.InitializeInflate(false);
		    }
		}

        public void disable()
	    {
	        if (compressor != null)
	        {
	            outBuf = null;
                compressor = null;
	        }
	    }

		/// <summary>
		/// Returns the input unchanged while disabled. Otherwise the result wraps the shared
		/// outBuf, so the next call overwrites it. At most outputSize (16 KB) bytes come back per
		/// call.
		/// </summary>
		public ByteBuffer decompress(ByteBuffer compressed)
	    {
	        if (compressor == null)
	        {
                return compressed;
	        }

	        compressor.InputBuffer = compressed.array();
            compressor.AvailableBytesIn = compressed.remaining();
            compressor.NextIn = compressed.arrayOffset() + compressed.Position;
            compressor.OutputBuffer = outBuf;
            int resultLength = 0;
            compressor.AvailableBytesOut = outputSize;
            compressor.NextOut = 0;
            compressor.Inflate(FlushType.Sync);
            resultLength = outputSize - compressor.AvailableBytesOut;
            compressor.InputBuffer = SYNC_FLUSH;
            compressor.AvailableBytesIn = SYNC_FLUSH.Length;
            compressor.NextIn = 0;
            compressor.AvailableBytesOut = outputSize - resultLength;
            compressor.NextOut = resultLength;
            compressor.Inflate(FlushType.Sync);
            resultLength = outputSize - compressor.AvailableBytesOut;
            ByteBuffer buf = ByteBuffer.wrap(outBuf);
            buf.limit(resultLength);
            return buf;
        }
    }
}
