namespace BranoVex.Network
{
    /// <summary>
    /// <para><see cref="ConnectionSettings"/> contains settings for <see cref="Socket"/> services that provides socket forcing certain requirements.</para>
    /// </summary>
    public static class ConnectionSettings
    {
        /// <summary>
        /// Max allocated buffer space for <see cref="Socket"/> services.
        /// </summary>
        public const int BUFFER_SIZE = 1024 * 16;
        /// <summary>
        /// Max time limit for connection operations. Value in milliseconds.
        /// </summary>
        public const int CONNECTION_TIMEOUT = 5000;
    }
}
