// Stand-in for Unity's UnityEngine.UI.Shadow (headless engine stand-in): an effect that enabled
// turns on and off; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
    }
}
