// Stand-in for Unity's YieldInstruction (headless engine stand-in).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
