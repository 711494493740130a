using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.GameOver
{
    /// <summary>
    /// One player's card in the scrolling results. Cards are pooled by the game-over view: a card
    /// is in use from RegisterListeners to DeregisterListeners. Tapping a card scrolls to it; the
    /// card at the centre shows its player's stats in the stats panel, and cards fade with their
    /// distance from the centre.
    /// </summary>
    public class ResultContentView : MonoBehaviour
    {
        private const int FADE_DISTANCE = 450;
        private const float MIN_ALPHA = 0.4f;
        private const float FISH_ANIMATION_SCALE = 1.2f;
        private const float FISH_ANIMATION_TIME = 0.25f;

        public CanvasGroup canvasGroup;
        public Text rankText;
        public Text nameText;
        public Text killsText;
        public Text sizeText;
        public Text trophiesGainText;
        public GameObject myPlayerHighlight;
        public Transform fishHolder;
        public Button selectButton;
        public Button profileButton;

        private int index;
        private PlayerResultStats stats;
        private Action<int> onSelected;
        private PlayerStatsRewardView statsView;
        private Action<long> onRequestProfile;

        public bool IsUsed { get; private set; }

        private void Awake()
        {
            selectButton.onClick.AddListener(OnSelectClicked);
            profileButton.onClick.AddListener(OnProfileClicked);
        }

        public void RegisterListeners(Action<int> onSelected, PlayerStatsRewardView statsView, Action<long> onRequestProfile)
        {
            IsUsed = true;
            this.onSelected = onSelected;
            this.statsView = statsView;
            this.onRequestProfile = onRequestProfile;
        }

        public void DeregisterListeners()
        {
            IsUsed = false;
            onSelected = null;
            statsView = null;
            onRequestProfile = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// index is the card's place in the results; the rank shown is the player's.
        /// </summary>
        public void SetParameters(int index, PlayerResultStats stats)
        {
            this.index = index;
            this.stats = stats;

            rankText.text = stats.Rank.ToString();
            nameText.text = stats.Name;
            killsText.text = stats.KillCount.ToString();
            sizeText.text = stats.Size.ToString();
            trophiesGainText.text = stats.TrophiesGained.ToString("+0;-0;0");
            myPlayerHighlight.SetActive(stats.IsMyPlayer);
            profileButton.gameObject.SetActive(!stats.IsMyPlayer);

            fishHolder.localScale = Vector3.one;
            gameObject.SetActive(true);
        }

        public void OnPositionChanged(int position)
        {
            if (position == index && statsView != null)
            {
                statsView.UpdateStats(stats);
            }
        }

        /// <summary>
        /// Marks this card as the player's own: the stats panel counts in its experience.
        /// </summary>
        public void PlayStatsAnimation()
        {
            if (statsView != null)
            {
                statsView.SetMyPlayerStats(stats);
            }
        }

        /// <summary>
        /// The card's fish jumps as the ranking reaches it.
        /// </summary>
        public void PlayFishAnimation()
        {
            if (isActiveAndEnabled)
            {
                StartCoroutine(JumpFish());
            }
        }

        public void OnDistanceUpdated(int distance)
        {
            canvasGroup.alpha = Mathf.Lerp(1f, MIN_ALPHA, (float)distance / FADE_DISTANCE);
        }

        private IEnumerator JumpFish()
        {
            float time = 0;
            while (time < FISH_ANIMATION_TIME)
            {
                float jump = Mathf.Sin(Mathf.PI * time / FISH_ANIMATION_TIME);
                fishHolder.localScale = Vector3.one * Mathf.Lerp(1f, FISH_ANIMATION_SCALE, jump);
                yield return null;
                time += Time.deltaTime;
            }
            fishHolder.localScale = Vector3.one;
        }

        private void OnSelectClicked()
        {
            if (onSelected != null)
            {
                onSelected(index);
            }
        }

        private void OnProfileClicked()
        {
            if (onRequestProfile != null)
            {
                onRequestProfile(stats.PlayerId);
            }
        }
    }
}
