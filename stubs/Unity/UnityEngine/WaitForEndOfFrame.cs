// Stand-in for Unity's WaitForEndOfFrame (headless engine stand-in).
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
