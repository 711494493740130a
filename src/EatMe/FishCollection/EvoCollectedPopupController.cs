/*
 * Shows the evolution-collected popup. It plays the level-up sound, hands the fish type, evolution
 * and skin to the view, and then shows the popup. When the view asks to close, it hides, and for
 * FIRST_FISH it opens the evolution tutorial popup.
 */
using Calleza.Enums;
using UnityEngine;

namespace EatMe.FishCollection
{
    using EatMe.Character;
    using EatMe.Scripts.Util;
    using BranoVex.Audio;
    using BranoVex.Util;
    using EatMe.Tutorial;

    public class EvoCollectedPopupController : PopupViewController<EvoCollectedPopupController, EvoCollectedPopupView>
    {
        /// <summary>
        /// Remembered from Show so the close handler knows which fish was shown.
        /// </summary>
        private FishType fishType;
        protected override void Awake()
        {
            base.Awake();
            View.OnRequestCloseEvent += OnRequestClose;
        }

        public void Show(sbyte type, sbyte evo, int skin = 0)
        {
            fishType = (FishType)type;

            MonoSingleton<AudioService>.Instance.PlaySound(Sound.Levelup);

            this.View.UpdateFishSetData(
                (FishType)type,
                evo,
                skin
            );

            base.Show();
        }

        private void OnRequestClose()
        {
            Hide();
            
            if (fishType == FishType.FIRST_FISH)
            {
                PopupController<EvolutionTutorialPopupController>.Instance.ShowPopup(false);
            }
        }
    }
}
