/*
 * Shows or hides the movement UI through its CanvasGroup, so that when hidden it is invisible and
 * takes no input, and enables or disables the referenced MovementControls to match. Resetting
 * passes the call on to MovementControls.ResetControl.
 */
using EatMe.Movement;
using BranoVex.Util;
using UnityEngine;

namespace EatMe.UI.Game
{
    public class GameMovementView : MonoBehaviour,IView
    {
        public MovementControls movementControl;
        public TapControls tapControl;

        public CanvasGroup canvasGroup;

        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.blocksRaycasts = flag;
            canvasGroup.interactable = flag;

            if (flag)
                movementControl.Enable();
            else
                movementControl.Disable();
        }

        public void ResetMovementView()
        {
            movementControl.ResetControl();
        }
    }
}
