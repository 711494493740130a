// Stand-in for Unity's Scene (headless engine stand-in): a scene by name and build index; the
// stand-in has no scene files, so a scene holds nothing of its own.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;
        private readonly int index;

        internal Scene(string name, int buildIndex)
        {
            sceneName = name;
            index = buildIndex;
        }

        public string name { get { return sceneName; } }

        public int buildIndex { get { return index; } }

        public bool isLoaded { get { return sceneName != null; } }

        public bool IsValid() { return sceneName != null; }
    }
}
