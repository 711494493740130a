/*
 * Implicit codes from Region at 0 through Path at 4; Region is the default.
 */
namespace Spine
{
    public enum AttachmentType
    {
        Region,
        Boundingbox,
        Mesh,
        Linkedmesh,
        Path
    }
}
