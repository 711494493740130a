/*
 * Holds the two lobby badges: the online-friends badge with its count, and the social badge with
 * its text. Awake hides both badges and sets the count to 0. The last count is cached, so the
 * friend badge can be restored after a page change.
 */
using UnityEngine;
using TMPro;
using EatMe.Lobby;
using BranoVex.Util;
using EatMe.Tutorial;

namespace EatMe.UI.Lobby_2_0
{
    public class LobbyBottomBarNotificationView : MonoBehaviour, ILobbyBottomBarNotificationView
    {
        public TextMeshProUGUI  FriendCountText;
        public UnityEngine.UI.Text             SocialNotificationText;

        /// <summary>
        /// The displayed count is capped at this value; 150 friends online shows "99".
        /// </summary>
        private int              MaxNotification = 99;

        private int onlineFriends;

        public GameObject       FriendNotificationGroup;
        public GameObject       SocialNotificationGroup;

        private void Awake()
        {
            ShowFriendNotification(false);
            ShowSocialNotification(false);
            UpdateFriendsOnlineCount(0);
        }

        public void ShowFriendNotification(bool _enabled)
        {
            FriendNotificationGroup.SetActive(_enabled);
        }

        public void ShowSocialNotification(bool _enabled)
        {
            SocialNotificationGroup.SetActive(_enabled);
        }

        public void UpdateFriendsOnlineCount(int count)
        {
            onlineFriends = count;
            FriendCountText.text = Mathf.Min(count, MaxNotification).ToString();
        }

        public void OnBottomBarButtonClicked(LobbyBottomButtonState state)
        {
            switch (state)
            {
                // Hide and Friends clear both badges. Every other state restores the friend badge
                // when the tutorial is complete and friends are online, and leaves the social
                // badge unchanged.
                case LobbyBottomButtonState.Hide:
                case LobbyBottomButtonState.Friends:
                    ShowFriendNotification(false);
                    ShowSocialNotification(false);
                    break;
                default:
                    ShowFriendNotification(Singleton<TutorialStateService>.Instance.IsLobbyTutorialCompleted && onlineFriends > 0);
                    break;
            }
        }

        public void UpdateSocialNotificationText(string text)
        {
            SocialNotificationText.text = text;
        }
    }
}
