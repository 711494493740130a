// Stand-in for Unity's ResourceRequest (headless engine stand-in): done at once.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) : base(true)
        {
            this.asset = asset;
        }

        public Object asset { get; private set; }
    }
}
