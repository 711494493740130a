/*
 * Singleton that builds the WebGL panel controller and wires its clicks to handlers. It shows and
 * enables the login button and hides the loading bar, which the view turns back on after login.
 */
using BranoVex.Util;

using UnityEngine;
using BranoVex.Audio;

namespace EatMe.WebGL
{
    public class WebGLService : Singleton<WebGLService>
    {
        WebGLPanelController panelController;
        bool isMute;

        protected override void OnInitialized()
        {
            base.OnInitialized();

            panelController = new WebGLPanelController();
            panelController.Initialize();
            panelController.OnLoginFacebookClickedEvent += PopupLoginFacebook;
            panelController.OnMuteClickedEvent += OnRequestToggleMuteSound;
            panelController.SetFacebookButtonEnable(true);
            panelController.SetFacebookButtonActive(true);

            LoadingView.Instance.SetLoadingBarActive(false);
        }

        private void OnRequestToggleMuteSound()
        {
            // isMute starts false, so the first click mutes: the view gets false and shows sprite
            // 1, and AudioService mutes all sound.
            isMute = !isMute;
            panelController.SetSoundEnabled(!isMute);
            AudioService.Instance.MuteAllSound(isMute);
        }

        void PopupLoginFacebook()
        {
        }
    }
}
