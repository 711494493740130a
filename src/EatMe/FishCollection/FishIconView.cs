/*
 * Shows one fish in a list with its icon, name and a green action button, and reports taps from
 * either the icon or the green button. Each tap raises a plain event and also an event carrying
 * the view's sibling index, so listeners can tell which entry in the parent was tapped. It also
 * supplies the callout used by the customize tutorial step.
 */
using System;

using EatMe.Character;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util.TaskManager;
using BranoVex.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.FishCollection
{
    public class FishIconView : MonoBehaviour, IGetLobbyTutorialAction
    {
        public FishIcon fishIcon;
        public Image Background;
        public Image Ring;
        public Button FishIconButton;
        public Button GreenButton;
        public Text GreenButtonText;
        public Text FishNameText;
        public BubbleMsgViewData bubbleData;

        public event Action OnButtonClickedEvent;
        public event Action<int> OnButtonClickedWithIndexEvent;

        private FishType currentFishType;

        private void Awake()
        {
            GreenButton.onClick.AddListener(OnButtonClicked);
            FishIconButton.onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            if(OnButtonClickedEvent != null)
            {
                OnButtonClickedEvent();
            }

            if(OnButtonClickedWithIndexEvent != null)
            {
                // The index is the position among siblings under the same parent; for example, 2
                // for the third child.
                OnButtonClickedWithIndexEvent(transform.GetSiblingIndex());
            }
        }

        public void SetFishIcon(FishType fishType, sbyte evolutionId, sbyte skinId, string fishName)
        {
            fishIcon.SetFish(fishType, evolutionId, skinId);
            FishNameText.text = fishName;
        }

        public void SetButtonVisible(bool visible)
        {
            GreenButton.gameObject.SetActive(visible);
        }

        public void SetButtonInteractable(bool interactable)
        {
            GreenButton.interactable = interactable;
        }

        public void SetButtonText(string text)
        {
            GreenButtonText.text = text;
        }

        /// <summary>
        /// Only TAP_CUSTOMIZE yields an action, a callout on the icon button; every other state
        /// returns null.
        /// </summary>
        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            switch(state)
            {
                case LobbyTutorialState.TAP_CUSTOMIZE:  
                    return new LobbyTutorialAction(LobbyTutorialActionType.CALLOUT, bubbleData, state, FishIconButton, transform);
            }

            return null;
        }

        /// <summary>
        /// Passing false unloads the fish icon; true leaves it as it is.
        /// </summary>
        public void ShowLobby(bool flag)
        {
            if(flag == false)
            {
                fishIcon.UnloadFishIcon();
            }
        }
    }
}
