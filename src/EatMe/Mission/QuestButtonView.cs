/*
 * The lobby quest button. It locks and greys itself below a configured battle count, shows a
 * bubble, a new icon or a pulsing check mark for quest news, and hands the tutorial a forced-click
 * action once unlocked. Callers push the battle count through UpdateButtonEnable and the quest
 * state through UpdateQuestButton. StartCheckAnimation replaces any running repeating task that
 * alternately scales the check icon up and down.
 */
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Mission
{
    public class QuestButtonView : MonoBehaviour, IGetLobbyTutorialAction
	{
		// Image view
		public Image head;
		public Image bubble;
		public Image newIcon;
		public Image checkIcon;
		public Image lockImage;
		public Image tag;

		// Text view
		public Text questTitle;

		// Interaction
		public Button questButton;
		public BubbleMsgViewData bubbleViewData;
		public event Action OnQuestButtonClickedEvent;

        bool IsUnlockedPage;
        int unlockRemain, unlockRequire;
        MaskableGraphic[] mask;
		bool zoomIn = true;
		private bool checkAnimationFlag;
		private Task task;

		private void Awake()
		{
			this.questButton.onClick.AddListener(this.OnQuestButtonClicked);
			this.questTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_Quest").ToUpper();
			// This runs while IsUnlockedPage is still false, so the bubble stays hidden and the
			// button stays interactable; mask is not needed yet.
			this.UpdateQuestButton(false, false, false);
            SetUnlockRequire(MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.BATTLE_COUNT_TO_UNLOCK_QUEST));
            mask = new MaskableGraphic[] { head, tag, questTitle };
            bubble.gameObject.SetActive(false);
        }

		private void OnQuestButtonClicked()
		{
            if (IsUnlockedPage)
            {
                if (this.OnQuestButtonClickedEvent != null)
                    this.OnQuestButtonClickedEvent();
            }
            else
            {
                ShowTooltip();
            }

        }

        public void UpdateQuestButton(bool isEmpty, bool HasNewQuest, bool HasQuestsToClaim)
		{
            // The bubble appears only when the button is unlocked and there is something new or
            // claimable.
            bubble.gameObject.SetActive(IsUnlockedPage && (HasNewQuest || HasQuestsToClaim));            
			// A locked button stays clickable so the tooltip can show; an unlocked one is disabled
			// only when there are no quests.
			this.questButton.interactable = !isEmpty || !IsUnlockedPage;
            // When quests can be claimed, the check icon takes priority and the new icon is
            // hidden.
            newIcon.gameObject.SetActive(HasNewQuest && !HasQuestsToClaim);

            checkIcon.gameObject.SetActive(HasQuestsToClaim);
            StartCheckAnimation(HasQuestsToClaim);
        }


        #region tutorial
        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
            if (IsUnlockedPage)
            {
                switch (state)
                {
                    case LobbyTutorialState.TAP_QUEST_TO_COLLECT:
                    case LobbyTutorialState.TAP_QUEST_CLIAM_REWARD:
                    case LobbyTutorialState.TAP_QUEST_TO_LEARN:
                        // These three states get a forced click on the button; any other state, or
                        // a locked button, yields null.
                        return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, bubbleViewData, state, this.questButton);
                }
            }
            else
            {
                // quest 버튼이 클릭되지 않은상태에서 튜토리얼을 진행하고 싶은 경우 
                UnityEngine.Debug.LogFormat("== Trying to GetLobbyTutorialAction of QuestButton but it is still locked. {0}", state);
            }

			return null;
		}

        private void ShowTooltip()
        {
            LobbyTutorialAction questButtonTutorial = new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleViewData, LobbyTutorialState.QUEST_TOOLTIP);
            Singleton<TooltipService>.Instance.ShowTooltip(questButtonTutorial, unlockRemain);
        }
        #endregion


        public void StartCheckAnimation(bool flag)
		{
			this.checkAnimationFlag = flag;
			this.checkIcon.gameObject.SetActive(this.checkAnimationFlag);

			// Cancelling first keeps at most one repeating check task alive per button.
			if (this.task != null)
			{
				this.task.Cancel();
			}

			if (this.checkAnimationFlag)
			{
				// Schedules ShowCheck repeatedly, with 300 as the interval argument.
				this.task = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(this.ShowCheck, 300);
			}
		}

		private bool ShowCheck()
		{
			// Alternates on each call: scale up to 1.25 with easeOutBack over 0.3 seconds, then
			// back to 1 with easeInBack.
			if (this.zoomIn)
			{
				iTween.ScaleTo(this.checkIcon.gameObject, iTween.Hash("scale", Vector3.one * 1.25f, "easetype", iTween.EaseType.easeOutBack, "time", 0.3f));
				this.zoomIn = false;
			}
			else
			{
				iTween.ScaleTo(this.checkIcon.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeInBack, "time", 0.3f));
				this.zoomIn = true;
			}

			// Returns the current flag; StartCheckAnimation(false) clears this flag and also
			// cancels the task.
			return this.checkAnimationFlag;
		}

        void SetUnlockRequire(int require)
        {
            unlockRequire = require;
        }

        public void UpdateButtonEnable(int currentCount)
        {
            // Same arithmetic as the daily reward button: a requirement of 5 and a count of 2
            // leave 3 battles to unlock.
            unlockRemain = unlockRequire - currentCount;
            IsUnlockedPage = currentCount >= unlockRequire;
            lockImage.gameObject.SetActive(!IsUnlockedPage);

            foreach (MaskableGraphic item in mask)
            {
                item.color = IsUnlockedPage ? Color.white : Color.gray;
            }
        }
    }
}
