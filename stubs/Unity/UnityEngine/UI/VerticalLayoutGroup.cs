// Stand-in for Unity's UnityEngine.UI.VerticalLayoutGroup (headless engine stand-in): settings are kept, no layout is computed.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
