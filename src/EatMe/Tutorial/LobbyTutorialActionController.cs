/*
 * Pairs a lobby tutorial step with a view and tracks every constructed instance in a static list.
 * Construction loads the view (the base setup for CALLOUT, otherwise a prefab under the "Popup"
 * tag), hooks the view's done event and registers the controller. Show and Hide set IsShowing
 * along with the view, and a finished step hides itself and raises OnActionDoneEvent. The static
 * members report whether any showing non-tooltip step locks input, and can hide every step that
 * does not lock it.
 */
using UnityEngine;
using EatMe.Popup;
using UnityEngine.UI;
using EatMe.Tutorial;
using BranoVex.Util;
using EatMe.Mission;
using EatMe.UI.Bubble;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EatMe.Tutorial
{
	public class LobbyTutorialActionController : Controller<ILobbyTutorialActionView>
	{
        public event Action OnActionDoneEvent;

        const string VIEW_PARENT_TAG = "Popup";
        /// <summary>
        /// Controllers whose view has been destroyed are dropped from this list; IsLockedInput and
        /// HideAllTooltips scan the rest.
        /// </summary>
        static List<LobbyTutorialActionController> controllers = new List<LobbyTutorialActionController>();

        LobbyTutorialAction action;

        public LobbyTutorialActionController(LobbyTutorialAction action)
        {
            this.action = action;
            Initialize();
            // Entries leave the list only through RemoveDestroyed, once their Unity view object is
            // destroyed.
            controllers.Add(this);
        }

		public bool IsShowing { get; private set; }

		public LobbyTutorialActionType actionType { get { return action.actionType; } }

        /// <summary>
        /// Tooltips never lock input; every other type locks it while showing.
        /// </summary>
        public bool isLockedInput { get { return IsShowing && action.actionType != LobbyTutorialActionType.TOOLTIP; } }

        public static bool IsLockedInput
        {
            get
            {
                RemoveDestroyed();
                return controllers.Any(tutorial => tutorial.isLockedInput);
            }
        }

        public static void HideAllTooltips()
        {
            RemoveDestroyed();
            // ToList takes a snapshot before Hide runs on each step; steps that lock input stay
            // visible.
            controllers.Where(popup => !popup.isLockedInput).ToList().ForEach(popup => popup.Hide());
        }

        static void RemoveDestroyed()
        {
            // Unity's overloaded == treats a destroyed object as null, so views whose object is
            // gone are dropped; views that are not Unity objects are never removed.
            controllers.RemoveAll(c => c.View is UnityEngine.Object && (UnityEngine.Object)c.View == null);
        }

		public override void Initialize()
        {
			if (action.actionType == LobbyTutorialActionType.CALLOUT) {
				base.Initialize();
			} else {
				View = LoadViewHelper.LoadPrefab<ILobbyTutorialActionView>(VIEW_PARENT_TAG);
			}
			View.OnActionDoneEvent += OnActionDone;
		}

		/// <summary>
		/// Swaps in a new action before showing, so one controller and view can present a different
		/// step.
		/// </summary>
		public void Show(LobbyTutorialAction action, object value = null)
        {
			this.action = action;
			SetDescriptionParam(value);
			Show();
        }

		public void Show()
        {
			IsShowing = true;
			View.ShowLobbyTutorialAction(action);
        }

		public void Hide()
        {
			IsShowing = false;

			View.Hide();

        }

		public void Reset()
        {
			View.Reset();
			Hide();
        }

		public void SetDescriptionParam(object value)
		{
			action.SetParam(value);
		}

		public void BringToFront()
		{
			View.BringToFront();
		}

		void OnActionDone()
        {
			Hide();
            if (OnActionDoneEvent != null)
				OnActionDoneEvent();
        }

	}

}
