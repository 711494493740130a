using System;

namespace BranoVex.Config
{
    /// <summary>
    /// The auth URL of one server, scheme included (http://host:port/path).
    /// </summary>
    [Serializable]
    public class ServerAuthURL
    {
        public ServerConnectionType ConnectionType;
        public string URL;
    }
}
