using System.Net.Sockets;

namespace BranoVex.Network
{
    /// <summary>
    /// Object that handles generating socket services that we will be periodically using.
    /// </summary>
    public interface SocketProvider
    {
        /// <summary>
        /// Generic creates a socket service.
        /// </summary>

        Socket GetSocket();

        /// <summary>
        /// Creates a <see cref="AddressFamily.InterNetwork"/> by checking the system architecture.
        /// </summary>
        /// <param name="addressFamily">The type of address you would like to get your socket service info from.</param>
        Socket GetSocket(AddressFamily addressFamily);
    }
}
