/*
 * Fills the popup for one finished quest. ShowPopup writes the quest's name, description, reward
 * icon and fish, and OK raises OnRequestClosePopupEvent. On that request the controller either
 * fills this same view with the next waiting quest or hides the popup.
 */
using System;
using BranoVex.Util;
using EatMe.Character;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Mission
{
    /// <summary>
    /// Announces one finished quest with its name, description and reward; the fish of a
    /// fish-specific quest is shown too. The OK button asks for the popup to close.
    /// </summary>
    public class QuestCompletePopupView : MonoBehaviour, IQuestCompletePopupView
    {
        public Text titleText;
        public Text questNameText;
        public Text questDescText;
        public Text okText;
        public Image rewardIcon;
        public FishIcon fishIcon;
        public Button okButton;

        public event Action OnRequestClosePopupEvent;

        void Awake()
        {
            okButton.onClick.AddListener(OnOkClicked);
            titleText.text = LanguageManager.Instance.GetTextValue("QuestComplete_Title");
            okText.text = LanguageManager.Instance.GetTextValue("Button_Ok");
        }

        public void ShowPopup(Mission mission)
        {
            questNameText.text = mission.TaskName;
            questDescText.text = mission.TaskDescription;
            // A quest with no reward leaves the reward icon's sprite unchanged.
            if (mission.Reward != null)
            {
                rewardIcon.sprite = Singleton<ResourcesService>.Instance.GetFishBowlTemplateIcon(mission.Reward, true);
            }

            // The fish icon is hidden for quests that are not fish-specific. For fish-specific
            // ones, FishId is cast to FishType.
            fishIcon.gameObject.SetActive(mission.IsFishSpecific);
            if (mission.IsFishSpecific)
            {
                fishIcon.SetFish((FishType)mission.FishId);
            }
        }

        void OnOkClicked()
        {
            // The icon is unloaded before the close request, because the controller may call
            // ShowPopup for the next quest right away. That call sets the fish again if needed.
            fishIcon.UnloadFishIcon();
            if (OnRequestClosePopupEvent != null)
            {
                OnRequestClosePopupEvent();
            }
        }
    }
}
