/*
 * Bottom bar badge contract: show friend and social notifications, update the online count and
 * text, and react to a bar button click.
 */
using EatMe.Lobby;

namespace EatMe.UI.Lobby_2_0
{
    public interface ILobbyBottomBarNotificationView
    {
        void ShowFriendNotification(bool _enabled);
        void ShowSocialNotification(bool _enabled);
        void UpdateFriendsOnlineCount(int count);
        void UpdateSocialNotificationText(string text);
        void OnBottomBarButtonClicked(LobbyBottomButtonState state);
    }
}
