using System;
using BranoVex.Util;
using EatMe.Character;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Mission
{
    /// <summary>
    /// One quest or task row: name, description, progress towards the goal, the reward, a new
    /// badge and, once complete, the claim button. Claiming shrinks the row away and then hands it
    /// back to whoever pools it through OnRemoveAnimationCompleteEvent.
    /// </summary>
    public class QuestItemView : MonoBehaviour, IGetLobbyTutorialAction
    {
        const string PROGRESS_FORMAT = "{0}/{1}";
        const float REMOVE_ANIMATION_TIME = 0.3f;
        const int NO_TASK = -1;

        public Text taskNameText;
        public Text descriptionText;
        public Text progressText;
        public Text claimText;
        public Image progressBar;
        public Image rewardIcon;
        public Button claimButton;
        public Button awardInfoButton;
        public GameObject newBadge;
        public FishIcon fishIcon;
        public BubbleMsgViewData bubbleData;
        public BubbleMsgViewData awardInfoBubbleData;

        public event Action<int> OnClaimClickedEvent;
        public event Action<LobbyTutorialAction> OnAwardInfoClickedEvent;
        public event Action<QuestItemView> OnRemoveAnimationCompleteEvent;

        Mission mission;
        bool isRemoving;

        public int TaskId { get { return mission == null ? NO_TASK : mission.TaskId; } }
        public bool IsCompleteEvoTutorialQuest { get { return mission != null && mission.IsCompleteEvoTutorialQuest; } }
        public bool IsProvingGrounds1 { get { return mission != null && mission.IsProvingGrounds1; } }
        public bool IsBuySkinQuest { get { return mission != null && mission.IsBuySkinQuest; } }

        void Awake()
        {
            claimButton.onClick.AddListener(OnClaimClicked);
            awardInfoButton.onClick.AddListener(OnAwardInfoClicked);
            claimText.text = LanguageManager.Instance.GetTextValue("collect");
        }

        public void UpdateQuestItem(Mission mission)
        {
            this.mission = mission;

            // A row shown again comes back at full size, even in the middle of its remove
            // animation.
            iTween.Stop(gameObject);
            isRemoving = false;
            transform.localScale = Vector3.one;

            taskNameText.text = mission.TaskName;
            descriptionText.text = mission.TaskDescription;

            // A claimed task reports progress -1, shown as nothing done.
            int progress = Mathf.Clamp(mission.Progress, 0, Mathf.Max(0, mission.MaxProgress));
            progressText.text = string.Format(PROGRESS_FORMAT, progress, mission.MaxProgress);
            progressBar.fillAmount = mission.MaxProgress > 0 ? (float)progress / mission.MaxProgress : 1f;

            claimButton.gameObject.SetActive(mission.Completed && !mission.HasClaimed);
            claimButton.interactable = true;
            newBadge.SetActive(mission.IsNew);

            if (mission.Reward != null)
            {
                rewardIcon.sprite = Singleton<ResourcesService>.Instance.GetFishBowlTemplateIcon(mission.Reward, true);
            }

            fishIcon.gameObject.SetActive(mission.IsFishSpecific);
            if (mission.IsFishSpecific)
            {
                fishIcon.SetFish((FishType)mission.FishId);
            }
        }

        /// <summary>
        /// Pops the new badge once, for quests the player has not seen yet.
        /// </summary>
        public void StartNewAnimation()
        {
            if (mission != null && mission.IsNew)
            {
                newBadge.transform.localScale = Vector3.one * 1.3f;
                iTween.ScaleTo(newBadge, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            }
        }

        /// <summary>
        /// Stops every tween on the row; a remove animation cut short ends at once, so the row is
        /// still hidden and handed back.
        /// </summary>
        public void StopMovement()
        {
            iTween.Stop(gameObject);
            iTween.Stop(newBadge);
            if (isRemoving)
            {
                OnRemoveAnimationComplete();
            }
        }

        public void UnloadAssets()
        {
            fishIcon.UnloadFishIcon();
        }

        void OnClaimClicked()
        {
            // One claim per row; the button is enabled again when the row shows another quest.
            claimButton.interactable = false;
            if (OnClaimClickedEvent != null)
            {
                OnClaimClickedEvent(TaskId);
            }
            isRemoving = true;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", REMOVE_ANIMATION_TIME, "easetype", iTween.EaseType.easeInBack, "oncomplete", new Action(OnRemoveAnimationComplete)));
        }

        void OnRemoveAnimationComplete()
        {
            isRemoving = false;
            gameObject.SetActive(false);
            transform.localScale = Vector3.one;
            if (OnRemoveAnimationCompleteEvent != null)
            {
                OnRemoveAnimationCompleteEvent(this);
            }
        }

        void OnAwardInfoClicked()
        {
            if (mission != null && OnAwardInfoClickedEvent != null)
            {
                OnAwardInfoClickedEvent(new LobbyTutorialAction(awardInfoBubbleData, mission.ToolTipText));
            }
        }

        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            switch (state)
            {
                case LobbyTutorialState.TAP_QUEST_CLIAM_REWARD:
                    return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, bubbleData, state, claimButton);
                default:
                    return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_INTRO, bubbleData, state, null, transform);
            }
        }
    }
}
