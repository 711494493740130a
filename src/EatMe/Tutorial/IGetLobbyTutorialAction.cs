/*
 * Lets a view return the tutorial action for a given tutorial state.
 */
namespace EatMe.Tutorial
{
    public interface IGetLobbyTutorialAction
    {
        LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state);
    }
}
