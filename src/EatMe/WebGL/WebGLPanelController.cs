/*
 * Links the WebGL panel view to WebGLService. It re-raises the view's login and mute clicks as its
 * own events and passes the sound icon state and login button state down to the view. Initialize
 * subscribes to the view and shows the login button.
 */
using BranoVex.Util;
using System;

namespace EatMe.WebGL
{
    public class WebGLPanelController : Controller<IWebGLPanelView>
    {
        /// <summary>
        /// Parent tag handed to the base Controller; it has the same text as Tags.MainCanvas.
        /// </summary>
        protected override string parentViewTag { get { return "Canvas"; } }

        public event Action OnLoginFacebookClickedEvent;
        public event Action OnMuteClickedEvent;

        public override void Initialize()
        {
            base.Initialize();

            View.OnLoginFacebookClickedEvent += OnLoginFacebookClicked;
            View.OnMuteClickedEvent += OnMuteClicked;

            SetFacebookButtonActive(true);
        }

        void OnLoginFacebookClicked()
        {
            // The null check lets a click pass silently when nobody has subscribed.
            if (OnLoginFacebookClickedEvent != null)
            {
                OnLoginFacebookClickedEvent();
            }
        }

        void OnMuteClicked()
        {
            if (OnMuteClickedEvent != null)
            {
                OnMuteClickedEvent();
            }
        }

        public void SetSoundEnabled(bool isEnabled)
        {
            View.SetSoundEnabled(isEnabled);
        }

        public void SetFacebookButtonEnable(bool isEnabled)
        {
            View.SetFacebookButtonEnable(isEnabled);
        }

        public void SetFacebookButtonActive(bool isActive)
        {
            View.SetFacebookButtonActive(isActive);
        }
    }
}
