/*
 * Drives one selectable fish entry in a tournament list: it shows the fish icon, its level, a lock
 * when the fish isn't owned, and a cooldown clock, and it reports clicks and finished cooldowns by
 * the entry's sibling index. SetFishData stores the FishSet and tier, then calls UpdateClock.
 * UpdateClock replaces any running countdown with a 1000 ms repeating task that calls
 * UpdateCooldownTime. Each tick lowers coolDownRemainInSec. When it reaches zero, the stored data
 * is applied again through SetFishData and OnCooldownCompletedEvent is raised. OnCentered is given
 * the centered index and either glows and enlarges this entry's icon or shrinks it.
 */
using System;
using EatMe;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using EatMe.UI;
using EatMe.GameData;
using EatMe.FishCollection;
using EatMe.Tutorial;
using BranoVex.Util;

namespace EatMe.Tournament
{
    public class TournamentFishItemView : MonoBehaviour
    {
        public FishIcon fishIcon;
        public TextMeshProUGUI levelText;
        public AnimatedClockView clockView;
        public Button itemButton;
        public GameObject lockImage;
        public GameObject glowImage;

        /// <summary>
        /// Both events pass transform.GetSiblingIndex(), so listeners identify an entry by its
        /// position under its parent, and reordering the children changes the index they receive.
        /// </summary>
        public event Action<int> OnItemClickedEvent;
        public event Action<int> OnCooldownCompletedEvent;
        public int skipCooldownCost;
        public bool hasEnoughTicketToSkipCooldown;

        private RepeatableTask countDownTask;
        private int coolDownRemainInSec;
        private FishSet fishSet;
        private TournamentTier tierType;

        /// <summary>
        /// Icon scale used by OnSelected; OnDeselected shrinks the icon back to 1.4.
        /// </summary>
        private float scale = 2.4f;

        public bool isCoolingDown
        {
            // Zero or negative remaining time counts as not cooling down.
            get { return coolDownRemainInSec > 0; }
        }

        public sbyte fishId
        {
            get { return fishSet.FishId; }
        }

        public bool isOwned
        {
            get { return fishSet.OwnsFish; }
        }

        void Awake()
        {
            itemButton.onClick.AddListener(OnItemClicked);
        }

        void OnItemClicked()
        {
            if (OnItemClickedEvent != null)
            {
                OnItemClickedEvent(transform.GetSiblingIndex());
            }
        }

        /// <summary>
        /// Selects this entry only when the centered index equals its own sibling index. With index
        /// 2, the third child glows and grows to 2.4, and every other child drops to 1.4 over 0.5
        /// seconds.
        /// </summary>
        public void OnCentered(int index)
        {
            if (index == transform.GetSiblingIndex())
                OnSelected();
            else
                OnDeselected();
        }

        private void OnSelected()
        {
            glowImage.SetActive(true);
            iTween.ScaleTo(fishIcon.gameObject, iTween.Hash("scale", Vector3.one * scale, "easetypr", iTween.EaseType.easeInCirc, "time", 0.5f));
        }

        private void OnDeselected()
        {
            glowImage.SetActive(false);
            iTween.ScaleTo(fishIcon.gameObject, iTween.Hash("scale", Vector3.one * 1.4f, "easetypr", iTween.EaseType.easeInCirc, "time", 0.5f));
        }

        /// <summary>
        /// Stores the cost and the ticket flag so that UpdateCooldownTime can pass them back in
        /// when the cooldown ends.
        /// </summary>
        public void SetFishData(FishSet fishSet, TournamentTier tierType, int skipCooldownCost, bool hasEnoughTicketToSkipCooldown)
        {
            this.fishSet = fishSet;
            this.tierType = tierType;
            fishIcon.SetFish(fishSet.FishType, 0, fishSet.ActiveSkinId);
            levelText.text = fishSet.Level.ToString();
            // Resets the countdown from the FishSet's own remaining seconds, cancelling any
            // earlier one.
            UpdateClock(fishSet.coolDownRemainTimeInSec);

            this.skipCooldownCost = skipCooldownCost;
            this.hasEnoughTicketToSkipCooldown = hasEnoughTicketToSkipCooldown;

            // The lock shows exactly when the fish is not owned.
            lockImage.SetActive(!fishSet.OwnsFish);
        }

        /// <summary>
        /// Set false to hide fishIcon. It will unload fishIcon
        /// </summary>
        /// <param name="flag"></param>
        public void ShowLobby(bool flag)
        {
            if (!flag)
            {
                fishIcon.UnloadFishIcon();
            }
        }

        /// <summary>
        /// Cancels the previous task first so that only one countdown ever decrements
        /// coolDownRemainInSec. With 90, the clock is shown at 90 and ticks once a second; with 0
        /// or less, the clock is hidden and no task is scheduled.
        /// </summary>
        protected void UpdateClock(int timeInSec)
        {
            if (countDownTask != null)
            {
                countDownTask.Cancel();
                countDownTask = null;
            }

            coolDownRemainInSec = timeInSec;
            clockView.gameObject.SetActive(isCoolingDown);

            if (isCoolingDown)
            {
                clockView.UpdateClockTimer(coolDownRemainInSec);
                countDownTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(UpdateCooldownTime, 1000);
            }
        }

        /// <summary>
        /// The returned flag is the repeatable task's per-tick result and is false once time runs
        /// out. From 1 the value drops to 0, the clock shows 0, the data is applied again,
        /// listeners are notified, and false is returned.
        /// </summary>
        protected bool UpdateCooldownTime()
        {
            clockView.UpdateClockTimer(--coolDownRemainInSec);

            if (!isCoolingDown)
            {
                // Refreshes icon, level and lock, and calls UpdateClock again with the FishSet's
                // cooldown value.
                SetFishData(fishSet, tierType, this.skipCooldownCost, hasEnoughTicketToSkipCooldown);

                if (OnCooldownCompletedEvent != null)
                {
                    OnCooldownCompletedEvent(transform.GetSiblingIndex());
                }
            }

            return isCoolingDown;
        }
    }
}
