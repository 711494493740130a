/*
 * Keeps one lazily created tutorial action controller and relays its completion to subscribers of
 * OnActionDoneEvent.
 */
using BranoVex.Util;
using System;

namespace EatMe.Tutorial 
{
    public class TooltipService : Singleton<TooltipService>
    {
        private LobbyTutorialActionController tooltip;
        public event Action OnActionDoneEvent;

        public void ShowTooltip(LobbyTutorialAction action, object value = null)
        {
            // The controller is built from the first action only; later calls reuse it and pass
            // their new action to Show.
            if (tooltip == null)
            {
                tooltip = new LobbyTutorialActionController(action);
                tooltip.OnActionDoneEvent += OnActionDone;
            }

            tooltip.Show(action, value);
        }

        private void OnActionDone()
        {
            if (OnActionDoneEvent != null)
            {
                OnActionDoneEvent();
            }
        }
    }
}
