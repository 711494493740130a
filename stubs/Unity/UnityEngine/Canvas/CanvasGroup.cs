// Stand-in for Unity's UnityEngine.CanvasGroup (headless engine stand-in): alpha (kept within 0..1),
// interactable and blocksRaycasts; Selectables under a group that is not interactable are not
// interactable either.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        private float groupAlpha = 1f;

        public float alpha
        {
            get { return groupAlpha; }
            set { groupAlpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }
}
