using System;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.Config
{
    /// <summary>
    /// The auth server address of every server the build can connect to, and the one in use.
    /// ConnectionType can be changed at run time (ChangeServerService); the next login then goes
    /// to that server.
    /// </summary>
    [Serializable]
    public class NetworkConfig
    {
        public ServerConnectionType ConnectionType;
        /// <summary>
        /// Asks the master server to deflate what it sends (CM_ENABLE_STREAM_COMPRESSION).
        /// </summary>
        public bool StreamCompression;
        public ServerAuthURL[] AuthURLs;

        /// <summary>
        /// The auth URL of a server; None stands for the server in use. A server with no URL
        /// configured gives an empty string.
        /// </summary>
        public string GetAuthURL(ServerConnectionType type)
        {
            if (type == ServerConnectionType.None)
            {
                type = ConnectionType;
            }

            if (AuthURLs != null)
            {
                foreach (ServerAuthURL authURL in AuthURLs)
                {
                    if (authURL.ConnectionType == type)
                    {
                        return authURL.URL;
                    }
                }
            }

            Debug.LogErrorFormat("No auth url configured for server {0}", type);
            return string.Empty;
        }
    }
}
