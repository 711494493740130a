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
		/// outBuf, so the next call overwrites it. outBuf starts at outputSize (16 KB) and grows
		/// when a message inflates to more than it holds.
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
            compressor.AvailableBytesOut = outBuf.Length;
            compressor.NextOut = 0;
            inflateAll();
            resultLength = outBuf.Length - compressor.AvailableBytesOut;
            compressor.InputBuffer = SYNC_FLUSH;
            compressor.AvailableBytesIn = SYNC_FLUSH.Length;
            compressor.NextIn = 0;
            compressor.AvailableBytesOut = outBuf.Length - resultLength;
            compressor.NextOut = resultLength;
            inflateAll();
            resultLength = outBuf.Length - compressor.AvailableBytesOut;
            ByteBuffer buf = ByteBuffer.wrap(outBuf);
            buf.limit(resultLength);
            return buf;
        }

        private void inflateAll()
        {
            compressor.Inflate(FlushType.Sync);
            while (compressor.AvailableBytesOut == 0)
            {
                byte[] bigger = new byte[outBuf.Length * 2];
                System.Array.Copy(outBuf, bigger, outBuf.Length);
                compressor.OutputBuffer = bigger;
                compressor.NextOut = outBuf.Length;
                compressor.AvailableBytesOut = bigger.Length - outBuf.Length;
                outBuf = bigger;
                compressor.Inflate(FlushType.Sync);
            }
        }
    }
}
