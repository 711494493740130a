/*
 * Leaderboard tab strip. It relays clicks on the global, friends, weekly and daily toggle buttons
 * as this view's own events. When told which leaderboard type is selected, it marks that button
 * active and tweens the highlight image to the button's height. SetActive shows or hides the whole
 * strip through a CanvasGroup without disabling the object.
 */
using BranoVex.Util;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Leaderboard
{
    public class LobbyLeaderboardButtonPanelView : MonoBehaviour
    {
        public Image buttonsTap;
        public ToggleButton globalBtn;
        public ToggleButton friendBtn;
        public ToggleButton weeklyBtn;
        public ToggleButton dailyBtn;
        public Text globalText;
        public Text friendText;
        public Text weeklyText;
        public Text dailyText;

        public CanvasGroup canvasGroup;

        private ToggleButton[] toggleButtons;

        public event Action OnGlobalClickedEvent;

        public event Action OnFriendClickedEvent;

        public event Action OnWeeklyClickedEvent;

        public event Action OnDailyClickedEvent;


        void Awake()
        {
            globalBtn.OnClickedEvent += OnGlobalClicked;
            friendBtn.OnClickedEvent += OnFriendClicked;
            weeklyBtn.OnClickedEvent += OnWeeklyClicked;
            dailyBtn.OnClickedEvent += OnDailyClicked;
            // This array order is the mapping MoveButtonsTap uses: the button at index i is
            // selected when (int)type equals i, so it must follow the numeric order of
            // ClientLeaderboardType.
            toggleButtons = new ToggleButton[] { globalBtn, weeklyBtn, dailyBtn, friendBtn };

            Localization();
        }

        void Localization()
        {
            globalText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Global");
            friendText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Friends");
            weeklyBtn.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Weekly");
            dailyText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Daily");
        }

        void OnGlobalClicked()
        {
            if (OnGlobalClickedEvent != null) OnGlobalClickedEvent();
        }

        void OnFriendClicked()
        {
            if (OnFriendClickedEvent != null) OnFriendClickedEvent();
        }

        void OnWeeklyClicked()
        {
            if (OnWeeklyClickedEvent != null) OnWeeklyClickedEvent();
        }

        void OnDailyClicked()
        {
            if (OnDailyClickedEvent != null) OnDailyClickedEvent();
        }

        public void MoveButtonsTap(ClientLeaderboardType type)
        {
            for (var i = 0; i < toggleButtons.Length; i++)
            {
                // Every button is set on or off, so only the button whose index matches ends
                // active; a type outside the array range leaves all of them off and the highlight
                // unmoved.
                var flag = (int)type == i;
                toggleButtons[i].SetToggleActive(flag);

                if (flag)
                {
                    var endY = (toggleButtons[i].transform as RectTransform).anchoredPosition.y;
                    // Only the local y is tweened, over 0.5 s with an overshooting ease, so the
                    // highlight slides vertically to line up with the selected button.
                    iTween.MoveTo(buttonsTap.gameObject, iTween.Hash("islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", .5f, "y", endY));
                }
            }
        }

        public void SetActive(bool flag)
        {
            // Zero alpha, no interaction and no raycast blocking hide the strip while it stays
            // enabled and keeps its Awake subscriptions.
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.interactable = flag;
            canvasGroup.blocksRaycasts = flag;
        }
    }
}
