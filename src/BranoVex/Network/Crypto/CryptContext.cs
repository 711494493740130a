/*
 * Holds the RSA providers for whole-packet encryption and an optional StreamCryptor; encrypt and
 * decrypt do nothing while StreamCryptor is null.
 */
using System;
using System.Security.Cryptography;
using Object = System.Object;
using BranoVex.Network.Buffer;

namespace BranoVex.Network.Crypto
{
	public class CryptContext
	{

		public RSACryptoServiceProvider encryptCipher = null;
		public RSACryptoServiceProvider decryptCipher = null;
		public StreamCryptor StreamCryptor = null;

        public void encryptPacket(ByteBuffer byteBuffer)
        {
            doCiphering(byteBuffer, encryptCipher.Encrypt);
        }

        public void decryptPacket(ByteBuffer byteBuffer)
        {
            doCiphering(byteBuffer, decryptCipher.Decrypt);
        }

        public void decrypt(ByteBuffer byteBuffer)
		{
			if (StreamCryptor != null)
			{
			    StreamCryptor.decrypt(byteBuffer);
			}
		}

		public void encrypt(ByteBuffer byteBuffer)
		{
			if (StreamCryptor != null)
			{
			    StreamCryptor.encrypt(byteBuffer);
			}
		}

	    /// <summary>
	    /// The bytes from position to limit are ciphered with fOAEP false and written back at the
	    /// same position. Limit is first raised to capacity so a longer output fits, then set to
	    /// the end of the output, and reset restores the position. For example, position 2 with a
	    /// 128-byte result gives limit 130.
	    /// </summary>
	    private void doCiphering(ByteBuffer byteBuffer, Func<byte[], bool, byte[]> cipherFunc)
        {
            var byteArray = byteBuffer.array();
            var offset = byteBuffer.arrayOffset() + byteBuffer.Position;
            var length = byteBuffer.remaining();
            var buffer = new byte[length];
            System.Buffer.BlockCopy(byteArray, offset, buffer, 0, buffer.Length);

            var encryptedBytes = cipherFunc.Invoke(buffer, false);
            byteBuffer.mark().Limit = byteBuffer.Capacity;
            byteBuffer
                .put(encryptedBytes)
                .Limit = byteBuffer.Position;
            byteBuffer.reset();
        }

    }
}
