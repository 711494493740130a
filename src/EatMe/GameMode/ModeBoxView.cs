/*
 * Shows one game mode as a card with a preview sprite, a localized title, join and info buttons,
 * and a locker overlay until the player has played enough games. UpdateView stores the ModeBox and
 * fills in the card. UpdateLocker compares the player's game count with the mode's requirement and
 * runs again whenever player info changes. Button clicks are passed on as events for the popup
 * view to handle.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using BranoVex.Util;

using Calleza.Enums;

using EatMe.GameData;
using EatMe.UI.Bubble;
using EatMe.Tutorial;
using EatMe.Scripts.GameData;

using SmartLocalization;

namespace EatMe.GameMode
{
	public class ModeBoxView : MonoBehaviour, IModeBoxView
	{
        public List<Sprite> PreviewSprites;

        // Public Events
        public event Action<object> InfoButtonClicked;
        public event Action JoinButtonClicked;

        // Shows
        [SerializeField]
        Image background;
        [SerializeField]
        Button infoButton;
        [SerializeField]
        Image previewImage;
        [SerializeField]
        Text subjectLabel;
        [SerializeField]
        Button joinButton;
        [SerializeField]
        Text joinLabel;

        // Locker
        [SerializeField]
        CanvasGroup lockerCanvasGroup;
        [SerializeField]
        Text lockedLabel;
        [SerializeField]
        Text requirementLabel;

        // Public Properties
        public Boolean IsPlayable
        {
            set
            {
                if (value)
                    Unlock();
                else
                    Lock();
            }
        }

        // Private Fields
        ModeBox model;

        // Initialization
		void Start()
		{
			infoButton.onClick.AddListener( OnInfoButtonClicked );
			joinButton.onClick.AddListener( OnJoinButtonClicked );

			joinLabel.text = LanguageManager.Instance.GetTextValue( "Button_Join" );
            lockedLabel.text = LanguageManager.Instance.GetTextValue("GAMEMODE_LOCKED");

		}

        #region IModeBoxView implementation

		public void UpdateView (ModeBox model)
        {
            this.model = model;

            // Set Image
            int targetType = (int) model.Type;
            // PreviewSprites is indexed by the mode's enum value, so it needs a sprite at every
            // value in use or this line throws.
            previewImage.sprite = PreviewSprites[targetType];

            // Set Label.
            string modeCode = model.Type.ToString().ToUpper();
            subjectLabel.text = LanguageManager.Instance.GetTextValue(string.Format("GAMEMODE_{0}", modeCode));

            // Locker
            UpdateLocker();
        }

        public void UpdateLocker()
        {
            // Needs UpdateView to have set the model first. With a requirement of 25 and 10 games
            // played, the card is locked and the label is formatted with 15.
            IsPlayable = (GameDataContainer.PlayerData.PlayerStats.gamesPlayed
                          >= model.RequiredNumberOfPlays);

            requirementLabel.text = string.Format(
                LanguageManager.Instance.GetTextValue("GAMEMODE_REQUIREMENT"),
                model.RequiredNumberOfPlays
                - GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
        }

        public void Unlock()
        {
            lockerCanvasGroup.alpha = 0f;
            // Turning off raycast blocking lets clicks pass through the invisible overlay. Lock
            // turns blocking back on so the visible overlay catches them.
            lockerCanvasGroup.blocksRaycasts = false;
        }

        public void Lock()
        {
            lockerCanvasGroup.alpha = 1f;
            lockerCanvasGroup.blocksRaycasts = true;
        }

        #endregion

        public void OnInfoButtonClicked()
        {
            // The info button's transform is sent as the sender, and the popup controller uses it
            // as the tooltip's pointing target.
            if (InfoButtonClicked != null)
            InfoButtonClicked(infoButton.transform);
        }

        public void OnJoinButtonClicked()
        {
            if (JoinButtonClicked != null)
            JoinButtonClicked();
        }
	}
}
