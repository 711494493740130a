// Stand-in for Unity's Profiler (headless engine stand-in; Unity 5's UnityEngine.Profiler): nothing is profiled, settings are kept.
namespace UnityEngine
{
    public static class Profiler
    {
        public static int maxNumberOfSamplesPerFrame { get; set; }
    }
}
