namespace EatMe.Scripts.GameState
{
    /// <summary>
    /// Scenes by build index. The first scene (index 0) holds the lobby and the services; the
    /// match world is loaded on top of it.
    /// </summary>
    public enum Scenes
    {
        GameScene = 1,
    }
}
