// Stand-in for the Tapjoy SDK's TJActionRequest (headless stand-in): a reward or purchase request
// of a placement, which the game marks completed.
using UnityEngine;

namespace TapjoyUnity
{
    public class TJActionRequest
    {
        internal TJActionRequest(string requestId)
        {
            RequestId = requestId;
        }

        internal string RequestId { get; private set; }

        internal bool IsCompleted { get; private set; }

        public void Completed()
        {
            IsCompleted = true;
            Debug.Log("[Tapjoy stand-in] action request " + RequestId + " completed");
        }
    }
}
