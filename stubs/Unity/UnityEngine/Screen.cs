// Stand-in for Unity's Screen (headless engine stand-in): a fixed landscape screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920;

        public static int height { get; set; } = 1080;

        public static float dpi { get { return 96f; } }

        public static int sleepTimeout { get; set; }

        public static bool fullScreen { get; set; }
    }
}
