// Stand-in for Unity's UnityEngine.UI.MaskableGraphic (headless engine stand-in): a Graphic that a mask could clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
