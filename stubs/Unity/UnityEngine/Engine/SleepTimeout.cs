// Stand-in for Unity's SleepTimeout (headless engine stand-in): the special values of Screen.sleepTimeout.
namespace UnityEngine
{
    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
