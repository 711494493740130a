using System;
using System.Net;

namespace BranoVex.Network
{
    /// <summary>
    /// Interface representing the required implementation for any <see cref="Socket"/> service.
    /// </summary>
    public interface Socket
    {
        /// <summary>
        /// <para>Event emitter to notify any subscribed objects that the socket service has been successfully disconnected.</para>
        /// </summary>
        event Action OnDisconnectedFromServer;        
        
        #region Public properties

        /// <summary>
        ///     Values of the bytes that have been sent using the <see cref="Socket"/>.
        /// </summary>
        long BytesSent { get; }

        /// <summary>
        ///     Values of the bytes that have been received using the <see cref="Socket"/>.
        /// </summary>
        long BytesReceived { get; }
        
        /// <summary>
        /// Property determining whether or not we are currently connected to a server.
        /// </summary>
        bool Connected { get; }

        #endregion

        /// <summary>
        /// <para>Makes a connection attempt with the specified address information.</para>
        /// </summary>
        /// <param name="ipEndPoint">Description to connect to</param>
        /// <param name="OnConnectedResult">Call back issues after a connection attempt.</param>

        void BeginConnect(IPEndPoint ipEndPoint, Action<bool> OnConnectedResult);

        /// <summary>
        /// <para>Makes a connection attempt with the specified address information.</para>
        /// </summary>
        /// <param name="ipEndPoint">Description to connect to</param>
        /// <param name="onConnectedResult">Call back issues after a connection attempt.</param>

        void Connect(IPEndPoint ipEndPoint, Action<bool> onConnectedResult);

        /// <summary>
        /// <para>Makes a connection attempt with the specified address information.</para>
        /// </summary>
        /// <param name="url">Domain name address</param>
        /// <param name="onConnectedResult">Call back issues after a connection attempt.</param>

        void Connect(String url, Action<bool> onConnectedResult);

        /// <summary>
        /// <para>Closes the socket and releases all associated resources.</para>
        /// </summary>

        void Shutdown();
        /// <summary>
        /// <para>Closes the socket connection and allows reuse of the socket.</para>
        /// </summary>
        /// <param name="reuse">Indicates whether the connection should be reused.</param>

        void Disconnect(bool reuse = false);
        /// <summary>
        /// <para>Releases all resources associated with the socket.</para>
        /// </summary>
        void Close();

        /// <summary>
        /// <para>Sends the specified range of bytes of the Byte-type array to the connected socket.</para>
        /// </summary>
        /// <param name="byteArray">Data to send.</param>
        /// <param name="startIndex">The start of the data to sent.</param>
        /// <param name="endIndex">Size of bytes to send beginning from the start index.</param>

        void BeginSend(byte[] byteArray, int startIndex, int endIndex);

        /// <summary>
        /// <para>Sends the specified range of bytes of the Byte-type array to the connected socket.</para>
        /// </summary>
        /// <param name="byteArray">Data to send.</param>
        /// <param name="startIndex">The start of the data to sent.</param>
        /// <param name="endIndex">Size of bytes to send beginning from the start index.</param>
        void Send(byte[] byteArray, int startIndex, int endIndex);
    }
}
