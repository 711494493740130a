// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI (headless engine stand-in): UI text that keeps
// its text, color and size; nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
