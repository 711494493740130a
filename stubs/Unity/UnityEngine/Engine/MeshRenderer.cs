// Stand-in for Unity's MeshRenderer (headless engine stand-in): the renderer a skeleton or mesh
// object carries; nothing is drawn.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
