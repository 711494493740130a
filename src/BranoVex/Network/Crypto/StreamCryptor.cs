using BranoVex.Network.Buffer;

namespace BranoVex.Network.Crypto
{
    /// <summary>
    /// Object responsible for decryption and encryption of socket packets.
    /// </summary>
    public interface StreamCryptor
    {
        /// <summary>
        /// Decrypts a buffer.
        /// </summary>
        /// <param name="buf">The buffer to be decrypted</param>
        
        void decrypt(ByteBuffer buf);

        /// <summary>
        /// Encrpyts a buffer.
        /// </summary>
        /// <param name="buf">The buffer to be encrypted</param>
        
        void encrypt(ByteBuffer buf);
    }
}
