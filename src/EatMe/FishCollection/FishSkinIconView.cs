/*
 * Shows one skin choice for a fish and reports the chosen skin id when its button is tapped.
 * SetFishSkinIcon stores the id that the click event reports and draws the icon. Until it is
 * called, the event reports 0.
 */
using System;

using EatMe.Character;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EatMe.FishCollection;

namespace EatMe.FishCollection
{
    public class FishSkinIconView : MonoBehaviour, IGetLobbyTutorialAction
    {
        public FishIcon fishIcon;
        public Image ringImage;
        public Button button;

        public event Action<sbyte> OnSelectSkinEvent;

        public BubbleMsgViewData bubbleData;

        private sbyte fishSkinId;

        private void Awake() 
        {
            button.onClick.AddListener(OnSkinClicked);
        }

        private void OnSkinClicked()
        {
            if(OnSelectSkinEvent != null)
            {
                OnSelectSkinEvent(fishSkinId);
            }
        }

        public void SetFishSkinIcon(FishType fishType, sbyte evolutionId, sbyte skinId)
        {
            fishSkinId = skinId;
            fishIcon.SetFish(fishType, evolutionId, skinId);
        }

        public void SetRingEnable(bool flag)
        {
            ringImage.enabled = flag;
        }

        /// <summary>
        /// Returns a tooltip step built only from the bubble data and the given state, whatever
        /// that state is.
        /// </summary>
        public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
        {
            return new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, state);
        }

         /// <summary>
         /// Passing false unloads the icon image; true does nothing here.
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
