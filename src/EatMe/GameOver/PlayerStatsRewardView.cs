using System;
using System.Collections;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.GameOver
{
    /// <summary>
    /// The stats panel under the results: the stats of the player whose result is centred, and for
    /// the player's own result the experience the match gave, counted into the level bar when the
    /// panel slides in. Filling the bar up raises OnLeveledUpAnimationEvent.
    /// </summary>
    public class PlayerStatsRewardView : MonoBehaviour
    {
        private const float SLIDE_DISTANCE = 300f;
        private const float SLIDE_TIME = 0.5f;
        private const float EXP_COUNT_TIME = 1f;

        public CanvasGroup canvasGroup;
        public Text rankText;
        public Text killsText;
        public Text killStreakText;
        public Text sizeText;
        public Text trophiesText;
        public Text levelText;
        public Text expGainText;
        public Image expBar;
        public Button bonusButton;

        public event Action OnLeveledUpAnimationEvent;
        public event Action OnRequestBonusPopupEvent;
        public event Action<PlayerResultStats> OnStatsRewardViewUpdated;

        private Vector3 shownPosition;
        private PlayerResultStats myPlayerStats;
        private Coroutine expAnimation;

        private void Awake()
        {
            shownPosition = transform.localPosition;
            bonusButton.onClick.AddListener(OnBonusClicked);
        }

        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.interactable = flag;
            canvasGroup.blocksRaycasts = flag;
        }

        /// <summary>
        /// Puts the panel below its place, hidden, ready to slide in.
        /// </summary>
        public void SetInitPosition()
        {
            transform.localPosition = shownPosition + Vector3.down * SLIDE_DISTANCE;
            SetActive(false);
        }

        public void PlaySlideInAnimation()
        {
            SetActive(true);
            iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", shownPosition, "time", SLIDE_TIME));

            if (myPlayerStats != null && isActiveAndEnabled)
            {
                if (expAnimation != null)
                {
                    StopCoroutine(expAnimation);
                }
                expAnimation = StartCoroutine(PlayExpAnimation(myPlayerStats));
            }
        }

        public void UpdateStats(PlayerResultStats stats)
        {
            rankText.text = stats.Rank.ToString();
            killsText.text = stats.KillCount.ToString();
            killStreakText.text = stats.KillStreakCount.ToString();
            sizeText.text = stats.Size.ToString();
            trophiesText.text = stats.TotalTrophies.ToString();
            bonusButton.gameObject.SetActive(stats.IsMyPlayer);

            if (OnStatsRewardViewUpdated != null)
            {
                OnStatsRewardViewUpdated(stats);
            }
        }

        /// <summary>
        /// The player's own result: its level and the experience gained show, to be counted in
        /// when the panel slides in.
        /// </summary>
        public void SetMyPlayerStats(PlayerResultStats stats)
        {
            myPlayerStats = stats;

            levelText.text = stats.Level.ToString();
            expGainText.text = stats.ExpGainDatas != null ? string.Join("\n", stats.ExpGainDatas.Select(data => data.expGainDesc).ToArray()) : string.Empty;
            expBar.fillAmount = ExpRatio(stats.Exp, stats.ExpToNextLevelCost);

            UpdateStats(stats);
        }

        /// <summary>
        /// Counts the gained experience into the bar; reaching the level's cost levels up.
        /// </summary>
        private IEnumerator PlayExpAnimation(PlayerResultStats stats)
        {
            float expGained = stats.ExpGainDatas != null ? stats.ExpGainDatas.Sum(data => data.expGain) : 0f;
            int expCost = stats.ExpToNextLevelCost;

            float time = 0;
            while (time < EXP_COUNT_TIME)
            {
                expBar.fillAmount = ExpRatio(stats.Exp + expGained * time / EXP_COUNT_TIME, expCost);
                yield return null;
                time += Time.deltaTime;
            }
            expBar.fillAmount = ExpRatio(stats.Exp + expGained, expCost);
            expAnimation = null;

            if (expCost > 0 && stats.Exp + expGained >= expCost)
            {
                levelText.text = (stats.Level + 1).ToString();
                if (OnLeveledUpAnimationEvent != null)
                {
                    OnLeveledUpAnimationEvent();
                }
            }
        }

        private static float ExpRatio(float exp, int expCost)
        {
            return expCost > 0 ? Mathf.Clamp01(exp / expCost) : 1f;
        }

        private void OnBonusClicked()
        {
            if (OnRequestBonusPopupEvent != null)
            {
                OnRequestBonusPopupEvent();
            }
        }
    }
}
