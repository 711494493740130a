// Stand-in for Unity's UnityEngine.RenderMode (headless engine stand-in): how a Canvas would be drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }
}
