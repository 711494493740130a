using UnityEngine;

namespace BranoVex.Config
{
    /// <summary>
    /// The build's configuration asset (Resources/Config/CallezaTollBoxConfig): where the client
    /// authenticates and how it connects, and the version it reports to the servers.
    /// </summary>
    public class BranoVexConfig : ScriptableObject
    {
        public NetworkConfig NetworkConfig;
        public AuthConfig AuthConfig;
    }
}
