/*
 * Inflates messages from a raw deflate stream (InitializeInflate(false) expects no zlib header)
 * and keeps one ZlibCodec, with its history, across calls. enable creates the codec and output
 * buffer, and disable drops them; while no codec exists, decompress returns its input unchanged.
 * Each call inflates the message bytes and then the SYNC_FLUSH bytes into outBuf, and inflateAll
 * doubles outBuf whenever the output fills it.
 */
using Ionic.Zlib;
using BranoVex.Network.Buffer;

namespace BranoVex.Network.Compression
{
	public class StreamDecompressor
	{

        private static byte[] SYNC_FLUSH = new byte[]{0x0, 0x0, 0xFF, 0xFF};
        private static int outputSize = 16 * 1024;

        private byte[] outBuf;
        private ZlibCodec inflater;

		public void enable()
		{
		    // Repeated enable calls keep the existing codec and its stream state.
		    if (inflater == null)
		    {
		        outBuf = new byte[outputSize];
		        inflater = new ZlibCodec();
		        inflater.InitializeInflate(false);
		    }
		}

        public void disable()
	    {
	        if (inflater != null)
	        {
	            outBuf = null;
                inflater = null;
	        }
	    }

		/// <summary>
		/// Returns the input unchanged while disabled. Otherwise the result wraps the shared
		/// outBuf, so the next call overwrites it. outBuf starts at outputSize (16 KB) and grows
		/// when a message inflates to more than it holds.
		/// </summary>
		public ByteBuffer decompress(ByteBuffer compressed)
	    {
	        if (inflater == null)
	        {
                return compressed;
	        }

	        inflater.InputBuffer = compressed.array();
            inflater.AvailableBytesIn = compressed.remaining();
            // Only the bytes from Position to limit in the backing array are read; the position of
            // compressed itself is not moved.
            inflater.NextIn = compressed.arrayOffset() + compressed.Position;
            inflater.OutputBuffer = outBuf;
            int resultLength = 0;
            inflater.AvailableBytesOut = outBuf.Length;
            inflater.NextOut = 0;
            inflateAll();
            resultLength = outBuf.Length - inflater.AvailableBytesOut;
            inflater.InputBuffer = SYNC_FLUSH;
            inflater.AvailableBytesIn = SYNC_FLUSH.Length;
            inflater.NextIn = 0;
            inflater.AvailableBytesOut = outBuf.Length - resultLength;
            // The SYNC_FLUSH pass appends after the first output: if the buffer is 16384 bytes and
            // 1000 were produced, it writes from index 1000 into the 15384 bytes left.
            inflater.NextOut = resultLength;
            inflateAll();
            resultLength = outBuf.Length - inflater.AvailableBytesOut;
            ByteBuffer buf = ByteBuffer.wrap(outBuf);
            buf.limit(resultLength);
            return buf;
        }

        private void inflateAll()
        {
            inflater.Inflate(FlushType.Sync);
            // A full buffer means output may be pending: 16384 grows to 32768 and inflation
            // resumes at index 16384 with 16384 bytes free, repeating until a pass leaves space.
            while (inflater.AvailableBytesOut == 0)
            {
                byte[] bigger = new byte[outBuf.Length * 2];
                System.Array.Copy(outBuf, bigger, outBuf.Length);
                inflater.OutputBuffer = bigger;
                inflater.NextOut = outBuf.Length;
                inflater.AvailableBytesOut = bigger.Length - outBuf.Length;
                outBuf = bigger;
                inflater.Inflate(FlushType.Sync);
            }
        }
    }
}
