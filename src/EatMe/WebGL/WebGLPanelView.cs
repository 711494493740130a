/*
 * Unity component behind the WebGL panel. It raises events for mute and login clicks, swaps the
 * mute icon, and shows or greys out the login button. LoggedInFacebook starts the Facebook SDK and
 * polls each frame for a finished login, then hides the button, shows the loading bar and starts
 * the game loader.
 */
using Facebook.Unity;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.WebGL
{
    public class WebGLPanelView : MonoBehaviour, IWebGLPanelView
    {
        /// <summary>
        /// Set in Awake, so it points to the panel that woke most recently.
        /// </summary>
        public static WebGLPanelView Instance;

        public Button LoginFacebookBtn;
        public Button MuteSoundBtn;
        public Image MuteIcon;
        public Sprite[] MuteSoundSprites;

        public event Action OnLoginFacebookClickedEvent;
        public event Action OnMuteClickedEvent;

        void Awake()
        {
            Instance = this;
            MuteSoundBtn.onClick.AddListener(OnMuteSoundBtnClicked);
        }

        private void OnMuteSoundBtnClicked()
        {
            if (OnMuteClickedEvent != null)
            {
                OnMuteClickedEvent();
            }
        }

        /// <summary>
        /// Public so it can be bound as a UnityEvent target; unlike the mute button, no code here
        /// wires it up.
        /// </summary>
        public void OnLoginFacebookClicked()
        {
            if (OnLoginFacebookClickedEvent != null)
            {
                OnLoginFacebookClickedEvent();
            }
        }

        public void SetSoundEnabled(bool isEnabled)
        {
            // Index 0 is the sound-on sprite and index 1 is the muted one, so the array needs at
            // least two entries.
            MuteIcon.sprite = isEnabled ? MuteSoundSprites[0] : MuteSoundSprites[1];
        }

        public void SetFacebookButtonEnable(bool isEnabled)
        {
            LoginFacebookBtn.interactable = isEnabled;
        }

        public void SetFacebookButtonActive(bool isActive)
        {
            LoginFacebookBtn.gameObject.SetActive(isActive);
        }

        public void LoggedInFacebook()
        {
            FB.Init(() =>
            {
                FB.ActivateApp();
                Debug.Log("Facebook SDK: Initialized successfully!");
            });

            StartCoroutine(WaitForFacebookLogin());
        }

        IEnumerator WaitForFacebookLogin()
        {
            // Polls once per frame with no timeout; the coroutine also stops if this object is
            // disabled or destroyed.
            while (true)
            {
                if (FB.IsInitialized && FB.IsLoggedIn)
                {
                    Debug.Log("Facebook SDK: Logged In successfully!");
                    SetFacebookButtonActive(false);
                    LoadingView.Instance.SetLoadingBarActive(true);
                    EatMe.UI.Loading.GameLoader.Instance.Initialize();
                    yield break;
                }

                yield return null;
            }
        }
    }
}
