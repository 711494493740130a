/*
 * Connects the setup popup's view to game data. A submitted name and movement type go to
 * PlayerGameDataService, and the close request marks setup as done in ConfigService before hiding.
 */
using BranoVex.Util;
using EatMe.Movement;
using UnityEngine;
using EatMe.Config;
using EatMe.Scripts.Util;
using EatMe.GameData;

namespace EatMe.Tutorial
{
    public class SetupNameTutorialPopupController : PopupViewController<SetupNameTutorialPopupController, SetupNameTutorialPopupView>
    {
        protected override void Awake()
        {
            base.Awake();

            View.OnRequestSubmitNameEvent += OnRequestSubmitName;
            View.OnRequestSubmitMovementTypeEvent += OnRequestSubmitMovementTypeEvent;
            View.OnRequestClosePopup += OnRequestClosePopup;
        }

        void OnRequestSubmitMovementTypeEvent(MovementType movementType)
        {
            Singleton<PlayerGameDataService>.Instance.SetMovementType(movementType);
        }

        void OnRequestSubmitName(string newName)
        {
            Singleton<PlayerGameDataService>.Instance.SetName(newName);
        }

        void OnRequestClosePopup()
        {
            MonoSingleton<ConfigService>.Instance.SetPlayerPref(ConfigNames.SETUP_PLAYER_NAME, true);
            Hide();
        }



        /// <summary>
        /// Resets the view to the name step before the base class shows the popup, so each showing
        /// starts from the beginning.
        /// </summary>
        public override void Show()
        {
            View.ShowPopup();
            base.Show();
        }
    }
}
