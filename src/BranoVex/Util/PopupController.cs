using System;
using EatMe.Lobby;
using EatMe.Popup;
using EatMe.Scripts.Util;
using UnityEngine;

namespace BranoVex.Util
{
    /// <summary>
    /// A popup with one instance per type. Reading Instance the first time has PopupManager load it
    /// (Resources/Popup/&lt;type name&gt;); it starts hidden. Show and Hide switch its object on and
    /// off and report to PopupManager, which keeps the topmost popup; QueueShow shows it after the
    /// popups before it, in the lobby.
    /// </summary>
    public class PopupController<T> : MonoBehaviour, IPopupController where T : PopupController<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    // Awake of the loaded popup sets instance.
                    MonoSingleton<PopupManager>.Instance.Open<T>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Raised whenever the popup's object is switched off, by Hide or with its parent.
        /// </summary>
        public event Action OnDisabled;

        /// <summary>
        /// Set by Show, cleared by Hide.
        /// </summary>
        public bool isPopupShown { get; private set; }

        public bool isVisible
        {
            get { return gameObject.activeInHierarchy; }
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = (T)this;
            }
            gameObject.SetActive(false);
        }

        public virtual void Show()
        {
            isPopupShown = true;
            gameObject.SetActive(true);
            // A popup shown later draws over the ones already up.
            transform.SetAsLastSibling();
            MonoSingleton<PopupManager>.Instance.OnPopupShown(this);
        }

        public virtual void Hide()
        {
            isPopupShown = false;
            gameObject.SetActive(false);
            MonoSingleton<PopupManager>.Instance.OnPopupHide(this);
        }

        public void QueueShow()
        {
            Singleton<LobbyPopupQueueService>.Instance.QueueShow(this);
        }

        /// <summary>
        /// The back button closes the popup unless a popup overrides this.
        /// </summary>
        public virtual void OnAndroidBackButtonClicked()
        {
            Hide();
        }

        void OnDisable()
        {
            if (OnDisabled != null)
            {
                OnDisabled();
            }
        }
    }
}
