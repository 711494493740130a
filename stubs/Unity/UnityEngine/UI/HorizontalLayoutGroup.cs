// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup (headless engine stand-in): settings are kept, no layout is computed.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
