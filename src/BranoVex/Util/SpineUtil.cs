/*
 * Adds an extension that shows or hides a SkeletonGraphic by setting its colour's alpha to 0 or 1.
 */
using Spine.Unity;
using UnityEngine.UI;

namespace BranoVex.Util
{
    public static class SpineUtil
    {
        public static void Hide(this SkeletonGraphic graphic, bool hide)
        {
            // Color is a struct, so it is copied, changed and written back. Showing sets alpha to
            // 1, not to any earlier alpha.
            var color = graphic.color;
            color.a = hide ? 0 : 1;
            graphic.color = color;
        }
    }
}
