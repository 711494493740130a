/*
 * One row of the inactive-friends grid. It shows a friend's name and last-activity text, offers a
 * remind button only to friends in the INACTIVE state, and reports the row's player id when that
 * button is clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardInactiveFriendItemView : MonoBehaviour
    {
        public Image background;
        public Text lastActivityText;
        public Text playerName;
        public Text waitingText;
        public Text remindText;
        public Button remindBtn;
        public Color[] bgColors;

        private long playerId;

        public event Action<long> OnRemindClickedEvent;

        void Awake()
        {
            remindBtn.onClick.AddListener(OnClicked);
            waitingText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("waiting");
            remindText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("remind");
        }

        void OnClicked()
        {
            if (OnRemindClickedEvent != null) OnRemindClickedEvent(playerId);
        }

        public void UpdateItem(LobbyLeaderboardFriendsItem item)
        {
            // The id is stored so the argument-less click handler can report which friend to
            // remind.
            playerId = item.playerId;
            playerName.text = item.playerName;
            lastActivityText.text = item.GetLastActivityTimeString();
            remindBtn.gameObject.SetActive(item.state == LobbyLeaderboardFriendsState.INACTIVE);

            // Rows alternate colors by position: even sibling indexes use bgColors[0] and odd ones
            // bgColors[1], so at least two colors are needed.
            background.color = bgColors[transform.GetSiblingIndex() % 2];
        }
    }
}
