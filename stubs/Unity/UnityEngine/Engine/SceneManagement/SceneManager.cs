// Stand-in for Unity's SceneManager (headless engine stand-in): there are no scene files, so
// loading a scene loads (and unloads) nothing: the load is logged, the scene becomes the active one when loaded
// singly, and LoadSceneAsync hands back an operation that is already done.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static Scene active = new Scene("Main", 0);

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Load(new Scene("Scene" + sceneBuildIndex, sceneBuildIndex), mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Load(new Scene(sceneName, -1), mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneBuildIndex, mode);
            return new AsyncOperation();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneName, mode);
            return new AsyncOperation();
        }

        private static void Load(Scene scene, LoadSceneMode mode)
        {
            Debug.Log("SceneManager: loaded scene " + scene.name + " (" + mode + "); the stand-in has no scene files, it holds nothing");
            if (mode == LoadSceneMode.Single)
                active = scene;
        }
    }
}
