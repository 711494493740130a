// Stand-in for Unity's WaitForFixedUpdate (headless engine stand-in): resumes the next frame.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
