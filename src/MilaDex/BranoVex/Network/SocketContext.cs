/*
 * Holds a stream decompressor, a fresh one per context instance.
 */
using BranoVex.Network.Compression;
using DateTime = System.DateTime;

namespace MilaDex.BranoVex.Network
{
	public class SocketContext
    {
		public StreamDecompressor Decompressor = new StreamDecompressor ();
    }
}
