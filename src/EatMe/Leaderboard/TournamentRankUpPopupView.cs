/*
 * Animates a tournament rank change. Show sets the starting rank at once, then a coroutine moves
 * one step every half second until it reaches the end rank. Each step updates the tier icon, the
 * localized tier title and the stars. The controller in this document calls Show only after the
 * popup is active, because a coroutine needs an active object. The close button only raises
 * OnRequestCloseEvent, and the controller does the hiding.
 */
using System;
using System.Collections;
using BranoVex.Util;
using EatMe.GameData;
using EatMe.Tournament;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Leaderboard
{
    /// <summary>
    /// Shows the tier and stars the player had, then climbs tier by tier (the icon pulsing at each
    /// new tier) and star by star within the tier reached.
    /// </summary>
    public class TournamentRankUpPopupView : MonoBehaviour, ITournamentRankUpPopupView
    {
        private const string TIER_TITLE_KEY_FORMAT = "tournament_tier_{0}";
        private const float STEP_TIME = 0.5f;

        public Button closeButton;
        public Text titleText;
        public Text tierTitle;
        public Image tierIcon;
        public TournamentStarsView starsView;

        public event Action OnRequestCloseEvent;

        private Coroutine climbCoroutine;

        private void Awake()
        {
            closeButton.onClick.AddListener(OnCloseClicked);
            titleText.text = LanguageManager.Instance.GetTextValue("tournament_rank_up");
        }

        private void OnCloseClicked()
        {
            if (OnRequestCloseEvent != null)
            {
                OnRequestCloseEvent();
            }
        }

        public void Show(TournamentTier startTier, TournamentTier endTier, int startStars, int endStars)
        {
            // Calling Show again stops a climb that is still running, so two coroutines never
            // write the rank at the same time.
            if (climbCoroutine != null)
            {
                StopCoroutine(climbCoroutine);
            }
            SetRank(startTier, startStars);
            climbCoroutine = StartCoroutine(Climb(startTier, endTier, startStars, endStars));
        }

        /// <summary>
        /// A new tier starts from no stars, then fills up to the stars reached in it.
        /// </summary>
        private IEnumerator Climb(TournamentTier startTier, TournamentTier endTier, int startStars, int endStars)
        {
            var tier = startTier;
            var stars = startStars;
            // For example, BRONZE with 2 stars to the next tier with 1 star takes two steps: first
            // the new tier at 0 stars, then 1 star. If the end rank is not above the start rank,
            // the loop does not run.
            while (tier < endTier || (tier == endTier && stars < endStars))
            {
                yield return new WaitForSeconds(STEP_TIME);
                if (tier < endTier)
                {
                    // Moves to the next enum value, because GetTier numbers tiers one after
                    // another from BRONZE.
                    tier = tier + 1;
                    stars = 0;
                    // The icon grows to 1.25 in the first half of the step, then shrinks back in
                    // the second half after a half-step delay.
                    iTween.ScaleTo(tierIcon.gameObject, iTween.Hash("scale", Vector3.one * 1.25f, "time", STEP_TIME * 0.5f, "easetype", iTween.EaseType.easeOutBack));
                    iTween.ScaleTo(tierIcon.gameObject, iTween.Hash("scale", Vector3.one, "time", STEP_TIME * 0.5f, "delay", STEP_TIME * 0.5f, "easetype", iTween.EaseType.easeInBack));
                }
                else
                {
                    stars++;
                }
                SetRank(tier, stars);
            }
            // Sets the end rank in every case, including when the loop never ran.
            SetRank(endTier, endStars);
            // With this cleared, the next Show has no running climb to stop.
            climbCoroutine = null;
        }

        private void SetRank(TournamentTier tier, int stars)
        {
            tierIcon.sprite = Singleton<ResourcesService>.Instance.GetTierIcon(tier);
            // Builds the key from the tier's enum name, for example tournament_tier_LEGENDARY.
            tierTitle.text = LanguageManager.Instance.GetTextValue(string.Format(TIER_TITLE_KEY_FORMAT, tier));
            starsView.SetStars(stars);
        }
    }
}
