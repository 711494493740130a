/*
 * Fills the tournament top bar with the trophy count, the tickets as "ticket/max" and a season-end
 * countdown. UpdateTournamentTopbar stores the remaining seconds, writes the texts and restarts a
 * 1000 ms repeating task that subtracts one second and rewrites the season text. The countdown is
 * shown in the largest whole unit that is non-zero (days, then hours, then minutes, else seconds),
 * with pluralised unit names. Awake loads the format and unit strings, so it must run before the
 * first update.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using EatMe.UI.Bubble;
using EatMe.Tutorial;
using BranoVex.Util;
using EatMe.Config;
using Debug = UnityEngine.Debug;

namespace EatMe.Tournament
{
    public class TournamentTopbarView : MonoBehaviour
    {
        private const string TICKET_VALUE_FORMAT = "{0}/{1}";
        private const string TICKET_TOPBAR_TUTORIAL_KEY = "tournament_ticket_topbar_tutorial";

        public TextMeshProUGUI trophyText;
        public TextMeshProUGUI ticketText;
        public Text seasonEndInText;
        public CanvasGroup canvasGroup;

        public BubbleMsgViewData bubbleData;

        private string seasonTextFormat;
        /// <summary>
        /// Order matters: GetRemainUnit reads index 0 as days, 1 as hours, 2 as minutes and 3 as
        /// seconds.
        /// </summary>
        private string[] remainUnits;

        private double remainTimeInSecs;

        private RepeatableTask countdownTask;

        /// <summary>
        /// Each unit truncates the one below it. 3725.9 gives Seconds 3725, Minutes 62, Hours 1 and
        /// Days 0.
        /// </summary>
        private int Seconds { get { return (int)remainTimeInSecs; } }
        private int Minutes { get { return Seconds / 60; } }
        private int Hours { get { return Minutes / 60; } }
        private int Days { get { return Hours / 24; } }

        void Awake()
        {
            seasonTextFormat = LanguageManager.Instance.GetTextValue("tournament_topbar_seasonEnd");
            remainUnits = new string[]
            {
                LanguageManager.Instance.GetTextValue("tournament_remain_days"),
                LanguageManager.Instance.GetTextValue("tournament_remain_hours"),
                LanguageManager.Instance.GetTextValue("tournament_remain_mins"),
                LanguageManager.Instance.GetTextValue("tournament_remain_sec")
            };
        }

        public void UpdateTournamentTopbar(int trophy, int ticket, int ticketMax, double sec)
        {
            this.remainTimeInSecs = sec;

            Debug.LogFormat("Seasson Ends In {0:0} days = {1:0} hours = {2:0} mins = {3:0} secs", Days, Hours, Minutes, Seconds);

            trophyText.text = trophy.ToString();
            ticketText.text = string.Format(TICKET_VALUE_FORMAT, ticket, ticketMax);

            UpdateSeasonEndText();

            StartRepeatCountdownTask();
        }

        void UpdateSeasonEndText()
        {
            // The season format receives the value as {0} and the pluralised unit as {1}.
            seasonEndInText.text = string.Format(seasonTextFormat, GetRemainValue(), GetRemainUnit());
        }

        int GetRemainValue()
        {
            // For 3725 seconds, Days is 0 and Hours is 1, so 1 is shown; for 45 seconds every
            // larger unit is 0, so 45 is shown.
            return (Days > 0) ? Days : (Hours > 0) ? Hours : (Minutes > 0) ? Minutes : Seconds;
        }

        string GetRemainUnit()
        {
            // Picks the unit with the same cascade as GetRemainValue. In the last branch
            // GetRemainValue equals Seconds.
            return (Days > 0) ? StringUtil.GetPluralString(remainUnits[0], Days) : (Hours > 0) ? StringUtil.GetPluralString(remainUnits[1], Hours) : (Minutes > 0) ? StringUtil.GetPluralString(remainUnits[2], Minutes) : StringUtil.GetPluralString(remainUnits[3], GetRemainValue());
        }

        /// <summary>
        /// Cancels the running countdown so that two tasks never subtract from remainTimeInSecs at
        /// once.
        /// </summary>
        void StartRepeatCountdownTask()
        {
            if (countdownTask != null)
            {
                countdownTask.Cancel();
                countdownTask = null;
            }

            countdownTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(UpdateRemainTimeInEverySec, 1000);

        }

        /// <summary>
        /// Subtracts one second, redraws the text, and stops repeating once the whole seconds reach
        /// 0; starting from 1.0, this tick returns false.
        /// </summary>
        bool UpdateRemainTimeInEverySec()
        {
            this.remainTimeInSecs--;
            UpdateSeasonEndText();
            return Seconds > 0;
        }

        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.interactable = flag;
            canvasGroup.blocksRaycasts = flag;
        }

        public void ShowTicketTooltip()
        {
            Singleton<TooltipService>.Instance.ShowTooltip(new LobbyTutorialAction(bubbleData, LanguageManager.Instance.GetTextValue(TICKET_TOPBAR_TUTORIAL_KEY)));
            // Records in player prefs that the ticket tooltip has been shown.
            MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.TOURNAMENT_TICKET_TOOLTIP, true);
        }
    }
}
