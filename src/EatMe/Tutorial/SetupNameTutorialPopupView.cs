/*
 * Runs the first-time setup as a fixed sequence of steps: name entry, a short move of the fish
 * icon, then the choice of control. Entering a name sets a greeting in the speech bubble and
 * advances. The MOVE_FISH step tweens the fish icon and advances when the tween completes. Picking
 * joystick or tap reports the movement type and advances to CLOSE, which raises
 * OnRequestClosePopup. currentStep is only changed in UpdateView, so reaching CLOSE leaves the
 * control-choice view on screen for the listener to hide.
 */
using EatMe.Movement;
using EatMe.UI.Bubble;
using BranoVex.Util;
using SmartLocalization;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tutorial
{
    public class SetupNameTutorialPopupView : MonoBehaviour, IView
    {
        public InputNameView inputNameView;
        public ChooseControlView chooseControlView;
        public FishIcon fishIcon;
        public Transform inputNameFishIconPos;
        public Transform chooseControlFishIconPos;
        public Transform background;
        public BubbleMsgViewData bubbleData;

        /// <summary>
        /// Starts at INPUT_NAME as the enum's default value, and ShowPopup sets it there
        /// explicitly.
        /// </summary>
        private Step currentStep;

        public event Action<string> OnRequestSubmitNameEvent;
        public event Action<MovementType> OnRequestSubmitMovementTypeEvent;
        public event Action OnRequestClosePopup;

        public enum Step {
            INPUT_NAME,
            MOVE_FISH,
            CHOOSE_CONTROL,
            CLOSE,
        }

        private BubbleMsgController bubbleView;



        void Awake()
        {
            bubbleView = new BubbleMsgController(bubbleData);
            bubbleView.SetParent(background);
            bubbleView.Show(false);
            inputNameView.OnRequestSubmitName += OnRequestSubmitName;
            chooseControlView.OnJoystickClickedEvent += OnReuestJoystickControl;
            chooseControlView.OnTapToMoveClickedEvent += OnRequestTap2MoveControl;
            fishIcon.SetFish(Character.FishType.Piranha);
        }

        /// <summary>
        /// The step only advances when a listener is attached. Without one, the name is dropped and
        /// the name view stays.
        /// </summary>
        void OnRequestSubmitName(string newName)
        {
            if (OnRequestSubmitNameEvent != null)
            {
                OnRequestSubmitNameEvent(newName);
                bubbleView.SetText(string.Format(LanguageManager.Instance.GetTextValue("Tutorial_HiBubble"), newName));
                NextStep();
            }
        }

        void OnReuestJoystickControl()
        {
            OnRequestSubmitMovementType(MovementType.JOYSTICK);
        }

        void OnRequestTap2MoveControl()
        {
            OnRequestSubmitMovementType(MovementType.TAP);
        }

        /// <summary>
        /// Unlike the name step, this one advances even when nothing listens for the movement type.
        /// </summary>
        void OnRequestSubmitMovementType(MovementType movementType)
        {
            if (OnRequestSubmitMovementTypeEvent != null)
            {
                OnRequestSubmitMovementTypeEvent(movementType);
            }
            NextStep();
        }

        void NextStep()
        {
            // From CHOOSE_CONTROL, adding 1 gives CLOSE, so the close event fires without
            // UpdateView being called.
            Step nextStep = (Step)(currentStep + 1);
            if (nextStep == Step.CLOSE)
            {
                if (OnRequestClosePopup != null)
                {
                    OnRequestClosePopup();
                }
            }
            else
            {
                UpdateView(nextStep);
            }
        }

        void UpdateView(Step step)
        {
            currentStep = step;

            inputNameView.SetActive(step == Step.INPUT_NAME);
            chooseControlView.SetActive(step == Step.CHOOSE_CONTROL);
            // The greeting bubble appears only with the control choice, after the fish has moved.
            bubbleView.Show(step == Step.CHOOSE_CONTROL);
            if (step == Step.MOVE_FISH)
            {
                // No time is set, so iTween's default duration applies. The completion callback
                // moves on to CHOOSE_CONTROL.
                iTween.MoveTo(fishIcon.gameObject, iTween.Hash
                    (
                    "position", chooseControlFishIconPos.position,
                    "oncomplete", new Action(OnMoveFishCompleted)
                    ));
            }
            else
            {
                // For the other steps the icon is snapped, without a tween, to that step's marker.
                fishIcon.transform.position = step == Step.INPUT_NAME ? inputNameFishIconPos.position : chooseControlFishIconPos.position;
            }
        }

        void OnMoveFishCompleted()
        {
            NextStep();
        }

        public void ShowPopup()
        {
            UpdateView(Step.INPUT_NAME);
        }
    }
}
