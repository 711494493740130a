/// <summary>
/// The Open Graph stories the game publishes, one per action on an object: starting a game and
/// unlocking a fish.
/// </summary>
public enum OpenGraphStoryType
{
    START_GAME,
    UNLOCK_FISH
}
