// Stand-in for Unity's LoadSceneMode (headless engine stand-in): whether a loaded scene replaces the others or is added.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
