/*
 * Shows the tournament join panel: a grid of reward images built from FishBowlTemplate data, a
 * countdown clock and a join button. UpdateJoinPanelView swaps in a new 1000 ms repeating timer,
 * sets the button state and fills the grid through the GridView base, which calls UpdateItem for
 * each reward. Each timer tick lowers timeRemainInSec and checks the button again, so joining is
 * turned off automatically once too little time remains, and a tooltip explains why at that
 * moment. Button clicks only raise OnRequestJoinTournamentEvent; the listener decides what joining
 * does.
 */
using System;
using EatMe.UI;
using EatMe.UI.Bubble;
using Calleza.Packets;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using EatMe.Config;
using EatMe.Tutorial;
using BranoVex.Util;
using EatMe.Util;

namespace EatMe.Tournament
{
    public class TournamentJoinPanelView : GridView<RewardImageView, FishBowlTemplate>
    {
        private const string REGISTER_AGAIN_TOOLTIP_KEY = "tournament_register_again_tooltip";
        private const string JOIN_DISABLED_TOOLTIP_KEY = "tournament_join_disabled_tooltip";

        public Text titleText;
        public Text seasonEndInText;
        public Text seasonRunsText;
        public Text joinText;
        public Button joinButton;
        public AnimatedClockView clockView;
        public CanvasGroup canvasGroup;

        public BubbleMsgViewData bubbleData;

        public event Action OnRequestJoinTournamentEvent;

        private RepeatableTask updateTimerTask;
        private int timeRemainInSec;

        protected override void Awake()
        {
            // The GridView base must finish its own setup before the button and labels are wired.
            base.Awake();

            joinButton.onClick.AddListener(OnRequestJoinTournament);
            Localization();
        }

        void Localization()
        {
            titleText.text = LanguageManager.Instance.GetTextValue("tournament_join_title");
            joinText.text = LanguageManager.Instance.GetTextValue("tournament_join");
            seasonEndInText.text = LanguageManager.Instance.GetTextValue("tournament_season_end");
            seasonRunsText.text = LanguageManager.Instance.GetTextValue("tournament_season_run");
        }

        void OnRequestJoinTournament()
        {
            if (OnRequestJoinTournamentEvent != null)
            {
                OnRequestJoinTournamentEvent();
            }
        }

        void UpdateJoinButton()
        {
            // The same config value is compared with remaining seconds and is divided by 60 only
            // for the number shown in the tooltip. With 600, joining turns off below 600 seconds
            // and the tooltip shows 10.
            int joinDisabledMinsInt = MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.TOURNAMENT_JOIN_DISABLED_MINS);
            int joinDisabledMinutes = joinDisabledMinsInt / 60;

            var isInteractable = timeRemainInSec >= MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.TOURNAMENT_JOIN_DISABLED_MINS);

            // Acts only when the state flips, so the disabled tooltip appears once at the
            // transition rather than on every tick.
            if (joinButton.interactable != isInteractable)
            {
                joinButton.interactable = isInteractable;

                if (!isInteractable)
                {
                    string joinDisabledTooltipTxt = string.Format(LanguageManager.Instance.GetTextValue(JOIN_DISABLED_TOOLTIP_KEY), joinDisabledMinutes);
                    Singleton<TooltipService>.Instance.ShowTooltip(new LobbyTutorialAction(bubbleData, joinDisabledTooltipTxt));
                }
            }
        }

        /// <summary>
        /// Cancelling first keeps repeated calls from stacking timers that would each decrement
        /// timeRemainInSec.
        /// </summary>
        public void UpdateJoinPanelView(int remainTimeInSec, FishBowlTemplate[] rewards)
        {
            if (updateTimerTask != null)
            {
                updateTimerTask.Cancel();
                updateTimerTask = null;
            }

            timeRemainInSec = remainTimeInSec;
            clockView.UpdateClockTimer(timeRemainInSec);
            updateTimerTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(UpdateTimer, 1000);

            UpdateJoinButton();
            UpdateGrid(rewards);
        }

        protected override void UpdateItem(RewardImageView item, FishBowlTemplate data)
        {
            item.SetRewardData(data);
        }

        /// <summary>
        /// Checks the join button on every tick and keeps repeating while seconds remain. Going
        /// from 1 to 0 shows 0 and returns false.
        /// </summary>
        protected bool UpdateTimer()
        {
            clockView.UpdateClockTimer(--timeRemainInSec);
            UpdateJoinButton();
            return (timeRemainInSec > 0);
        }

        /// <summary>
        /// Hides the panel and blocks its input through the CanvasGroup instead of deactivating the
        /// GameObject.
        /// </summary>
        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.interactable = flag;
            canvasGroup.blocksRaycasts = flag;
        }

        public void ShowRegisterAgainTooltip()
        {
            Singleton<TooltipService>.Instance.ShowTooltip(new LobbyTutorialAction(bubbleData, LanguageManager.Instance.GetTextValue(REGISTER_AGAIN_TOOLTIP_KEY)));
            // Records in player prefs that the register-again tooltip has been shown.
            MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.TOURNAMENT_JOIN_AGAIN_TOOLTIP, true);
        }
    }
}
