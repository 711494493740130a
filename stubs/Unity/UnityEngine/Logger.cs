// Stand-in for Unity's Logger (headless engine stand-in): logEnabled switches Debug's output.
namespace UnityEngine
{
    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }
}
