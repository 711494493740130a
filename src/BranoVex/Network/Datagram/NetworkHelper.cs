/*
 * Reports whether Unity sees the device as reachable by either carrier data or local network.
 */
using UnityEngine;

namespace BranoVex.Network.Datagram
{
    public static class NetworkHelper
    {
        public static bool HasInternetReachability
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }
    }
}
