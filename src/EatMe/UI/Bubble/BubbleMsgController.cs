/*
 * Wraps an IBubbleMsgView: every public method passes straight to View, and the view's OK click is
 * raised again as this controller's OnOkButtonClicked.
 */
using System;
using BranoVex.Util;
using UnityEngine;

namespace EatMe.UI.Bubble
{
    /// <summary>
    /// A speech bubble. Its view is loaded under the default interface at construction; callers
    /// move it with SetParent.
    /// </summary>
    public class BubbleMsgController : Controller<IBubbleMsgView>
    {
        public event Action OnOkButtonClicked;

        public BubbleMsgController()
        {
            // Initialize runs before the view's OK event is hooked up, and both happen before any
            // caller can reach the view.
            Initialize();
            View.OnOkButtonClicked += OkButtonClicked;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so Initialize and the OK hookup run before Init
        /// applies the data.
        /// </summary>
        public BubbleMsgController(BubbleMsgViewData data) : this()
        {
            Init(data);
        }

        public void Init(BubbleMsgViewData data)
        {
            View.Init(data);
        }

        public void Show(bool flag)
        {
            View.Show(flag);
        }

        public void SetText(string text)
        {
            View.SetText(text);
        }

        public void SetParent(Transform parent)
        {
            View.SetParent(parent);
        }

        public void BringToFront()
        {
            View.BringToFront();
        }

        private void OkButtonClicked()
        {
            // With no subscriber, a click does nothing.
            if (OnOkButtonClicked != null)
            {
                OnOkButtonClicked();
            }
        }
    }
}
