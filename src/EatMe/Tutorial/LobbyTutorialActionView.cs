/*
 * Puts one lobby tutorial step on screen. It moves to the front, sets the tap-to-dismiss layer,
 * dim overlay and raycast blocker by action type, and fills a speech bubble. One frame later it
 * hooks the target button and lifts the highlighted transform under its own parent. Each way of
 * finishing (background tap, bubble OK or the target button) resets that wiring and raises
 * OnActionDoneEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using EatMe.UI.Bubble;
using System;
using System.Collections;

namespace EatMe.Tutorial
{
	public class LobbyTutorialActionView : MonoBehaviour, ILobbyTutorialActionView
	{
		public Button backgroundTap;
        public Transform bringToFrontParent;
		public Image blackBlock;
		public GameObject blockRaycast;
		public Transform forceIntroParent;
		public BubbleMsgViewData forceIntroBubbleData;

        public event Action OnActionDoneEvent;

        BubbleMsgController bubble;
		LobbyTutorialAction action;
		Transform defaultParent;
		Vector3 defaultScale;
		Vector3 defaultPosition;
		Color blackBlockColor;

        void Awake()
        {
            backgroundTap.onClick.AddListener(OnActionDone);
            bubble = new BubbleMsgController();
            bubble.SetParent(transform);
            bubble.OnOkButtonClicked += OnActionDone;
			// FORCE_INTRO always uses this inspector data with the fish shown, not the action's
			// own bubble data.
			forceIntroBubbleData.ShowFish = true;
			blackBlockColor = Color.black;
			blackBlockColor.a = 0.6f;
        }

        void OnActionDone()
        {
            Reset();
            if (OnActionDoneEvent != null)
                OnActionDoneEvent();
        }

		public void ShowLobbyTutorialAction(LobbyTutorialAction action)
        {
			this.action = action;
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
			backgroundTap.gameObject.SetActive(action.actionType == LobbyTutorialActionType.TOOLTIP);
			blackBlock.gameObject.SetActive(action.actionType == LobbyTutorialActionType.FORCE_CLICK || action.actionType == LobbyTutorialActionType.FORCE_INTRO);
			// FORCE_INTRO dims to 0.9 alpha and FORCE_CLICK to 0.6; other types get no overlay.
			blackBlockColor.a = action.actionType == LobbyTutorialActionType.FORCE_INTRO ? 0.9f : 0.6f;
			blackBlock.color = blackBlockColor;
			blockRaycast.SetActive(action.actionType == LobbyTutorialActionType.FORCE_INTRO);
            bubble.SetParent(action.actionType == LobbyTutorialActionType.FORCE_INTRO ? forceIntroParent : transform);
			bubble.Init(action.actionType == LobbyTutorialActionType.FORCE_INTRO ? forceIntroBubbleData : action.bubbleData);
			bubble.SetText(action.description);
			// Button and transform wiring is put off until the end of the frame.
			StartCoroutine(DelayForUpdate());
        }

		IEnumerator DelayForUpdate()
		{
			yield return new WaitForEndOfFrame();

			if (action.actionBtn != null) {
				action.actionBtn.onClick.AddListener(OnActionDone);
                if(action.actionType == LobbyTutorialActionType.CALLOUT)
				    transform.SetParent(action.actionBtn.transform);
			}

			if (action.bringToFrontTrm != null) {
				// Parent, scale and position are saved so Reset can put the transform back.
				defaultParent = action.bringToFrontTrm.parent;
				defaultScale = action.bringToFrontTrm.localScale;
				defaultPosition = action.bringToFrontTrm.localPosition;
				action.bringToFrontTrm.SetParent(bringToFrontParent);

				// For this state the lifted object is switched off and on right after reparenting.
				if (action.tutorialState == LobbyTutorialState.TAP_SPEEDUP_HATCH) {
					action.bringToFrontTrm.gameObject.SetActive(false);
					action.bringToFrontTrm.gameObject.SetActive(true);
				}
            }
		}

        public void Hide()
        {
            // Only deactivates the view; the listener and the lifted transform stay until Reset.
            gameObject.SetActive(false);
        }

		public void BringToFront()
		{
			transform.SetAsLastSibling ();
		}

		/// <summary>
		/// Runs on every finish path and from the controller's Reset; removing a listener that was
		/// never added has no effect.
		/// </summary>
		public void Reset()
		{
			if (action.actionBtn != null) {
                action.actionBtn.onClick.RemoveListener (OnActionDone);
			}

			if (action.bringToFrontTrm != null) {
                action.bringToFrontTrm.SetParent (defaultParent);
				action.bringToFrontTrm.localScale = defaultScale;
				action.bringToFrontTrm.localPosition = defaultPosition;
            }
		}
	}
}
