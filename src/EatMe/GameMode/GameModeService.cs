/*
 * A singleton service that owns one ModeSelectionPopupController, created with the service through
 * its field initializer. Its initialization does nothing beyond the base singleton setup.
 */
using UnityEngine;
using BranoVex.Network.Packets;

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
using BranoVex.Util;


namespace EatMe.GameMode
{
    public class GameModeService : Singleton<GameModeService>
    {
        // Controller
        readonly ModeSelectionPopupController modeSelectionPopupController = new ModeSelectionPopupController();

        // Initialization
        protected override void OnInitialized()
        {
            base.OnInitialized();
        }
    }
}
