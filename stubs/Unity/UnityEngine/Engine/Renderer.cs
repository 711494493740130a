// Stand-in for Unity's Renderer (headless engine stand-in): nothing is drawn; enabled and sorting
// are kept as set.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool isEnabled = true;
        private int order;
        private string layerName = "Default";

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public int sortingOrder
        {
            get { return order; }
            set { order = value; }
        }

        public string sortingLayerName
        {
            get { return layerName; }
            set { layerName = value ?? "Default"; }
        }
    }
}
