// Stand-in for Unity's UnityEngine.UI.LayoutRebuilder (headless engine stand-in): no layout is
// computed, so rebuilding does nothing.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
