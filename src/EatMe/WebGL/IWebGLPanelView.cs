/*
 * WebGL panel contract with Facebook login and mute events, sound state, and Facebook button
 * enable and active flags.
 */
using System;
using BranoVex.Util;

namespace EatMe.WebGL
{
    public interface IWebGLPanelView : IView
    {
		event Action OnLoginFacebookClickedEvent;
        event Action OnMuteClickedEvent;

        void SetSoundEnabled(bool isEnabled);
		void SetFacebookButtonEnable(bool isEnabled);
		void SetFacebookButtonActive(bool isActive);
	}
}
