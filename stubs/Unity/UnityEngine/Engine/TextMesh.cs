// Stand-in for Unity's TextMesh (headless engine stand-in): the 3D text's string is kept as set; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        private string shownText = "";

        public string text
        {
            get { return shownText; }
            set { shownText = value; }
        }
    }
}
