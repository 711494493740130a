/*
 * Drives the mode selection popup. On Start it inserts the death match and practice cards with
 * their unlock thresholds, shows the view, wires the view's events and subscribes to player info
 * updates so the locks refresh. Info requests become a localized tooltip anchored at the clicked
 * button. Choosing a mode sets the game type, asks the lobby to start a game and hides the popup.
 */
using System;

using UnityEngine;
using BranoVex.Network.Packets;
using BranoVex.Util;

using Calleza.Packets;
using BranoVex.Network;
using Calleza.Enums;

using SmartLocalization;
using EatMe.Scripts.GameData;
using EatMe.Character;
using EatMe.UI.Bubble;
using EatMe.Tutorial;
using EatMe.GameData;
using EatMe.Config;
using EatMe.Movement;
using EatMe.UI.Lobby_2_0;

namespace EatMe.GameMode
{
	public class ModeSelectionPopupController : PopupViewController<ModeSelectionPopupController, ModeSelectionPopupView>
	{
        /// <summary>
        /// Games-played counts needed to unlock each mode; the view's editor test inserts read them
        /// too. PRACTICE uses the survival value.
        /// </summary>
        public static Int32 SURVIVAL_UNLOCK_GAME_PLAYED = 25;
        public static Int32 DEATHMATCH_UNLOCK_GAME_PLAYED = 0;

		// Updates
		void Start()
		{
            FakeData();

            View.Show();

            View.OuterButtonClicked += this.OnOuterButtonClicked;
            View.InformationRequested += this.OnInformationRequested;
            View.ModeSelected += this.OnModeSelected;

            PlayerGameDataService.Instance.OnPlayerInfoUpdated += OnPlayerInfoUpdated;
        }
		// Fake Data
        void FakeData()
        {
            ModeBox[] models = new ModeBox[2] 
            {
                new ModeBox(GameType.DEATH_MATCH, DEATHMATCH_UNLOCK_GAME_PLAYED),
                new ModeBox(GameType.PRACTICE, SURVIVAL_UNLOCK_GAME_PLAYED)
            };
            this.SetModes(models);
        }

        // Attach Datas
        public void SetModes(ModeBox[] models)
        {
            for (int i = 0; i < models.Length; ++i)
            {
                View.Insert(models[i]);
            }
        }

        // Listeners
        public void OnOuterButtonClicked()
        {
            Hide();
        }

        void OnInformationRequested (object sender, GameType type)
        {
            var bubbleData = new BubbleMsgViewData();
            // The sender is the info button's transform, so the bubble points at the clicked
            // button. A sender that is not a Transform gives null.
            bubbleData.PointingTarget = sender as Transform;
            bubbleData.FlipX = true;
            bubbleData.FlipY = true;

            var modeCode = type.ToString().ToUpper();
            // The key follows the mode name, so DEATH_MATCH looks up
            // GAMEMODE_DEATH_MATCH_INFORMATION.
            var key = string.Format("GAMEMODE_{0}_INFORMATION", modeCode);
            string msg = LanguageManager.Instance.GetTextValue(key);
            LobbyTutorialAction newTooltipMessage = new LobbyTutorialAction(bubbleData, msg);

            TooltipService.Instance.ShowTooltip(newTooltipMessage, null);
        }

        void OnModeSelected (GameType type)
        {
            UnityEngine.Debug.LogFormat("Join Game: {0}", type);

            // Any other mode type sets nothing and only hides the popup.
            switch (type)
            {
                case GameType.DEATH_MATCH:
                    GameService.Instance.GameType = GameType.DEATH_MATCH;
                    LobbyController.Instance.RequestPlayGame(false, false);
                    break;
                case GameType.PRACTICE:
                    GameService.Instance.GameType = GameType.PRACTICE;
                    LobbyController.Instance.RequestPlayGame(false, false);
                    break;
            }
            Hide();
        }

        void OnPlayerInfoUpdated()
        {
            View.OnPlayerInfoUpdated();
        }
	}
}
