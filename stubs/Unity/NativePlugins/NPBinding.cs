// Stand-in for the native plug-in bridge NPBinding (headless stand-in): the utility part the game
// calls, with the store link opened through Application.OpenURL.
public static class NPBinding
{
    public static NPUtility Utility { get; } = new NPUtility();
}
