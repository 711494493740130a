// Stand-in for Unity's UnityEngine.Canvas (headless engine stand-in): render settings are kept, nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }
}
