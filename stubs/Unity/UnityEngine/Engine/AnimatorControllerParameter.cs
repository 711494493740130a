// Stand-in for Unity's AnimatorControllerParameter (headless engine stand-in): one named Animator
// parameter with its type and default values.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name { get; set; }

        public int nameHash { get { return Animator.StringToHash(name); } }

        public AnimatorControllerParameterType type { get; set; }

        public float defaultFloat { get; set; }

        public int defaultInt { get; set; }

        public bool defaultBool { get; set; }
    }
}
