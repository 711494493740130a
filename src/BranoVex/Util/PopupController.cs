using System;
using EatMe.Lobby;
using EatMe.Popup;
using EatMe.Scripts.Util;
using UnityEngine;

namespace BranoVex.Util
{
    /// <summary>
    /// A popup with one instance per type. Reading Instance the first time has PopupManager load it
    /// (Resources/Popup/&lt;type name&gt;); it starts hidden. Show and Hide show and hide it through
    /// its CanvasGroup, keeping its object active so that its view can start coroutines before
    /// Show, and report to PopupManager, which keeps the topmost popup; QueueShow shows it after the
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
        /// Raised whenever a visible popup goes away, by Hide or with its parent switched off.
        /// </summary>
        public event Action OnDisabled;

        /// <summary>
        /// Set by Show, cleared by Hide.
        /// </summary>
        public bool isPopupShown { get; private set; }

        public bool isVisible
        {
            get { return isPopupShown && gameObject.activeInHierarchy; }
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = (T)this;
            }
            SetShown(false);
        }

        public virtual void Show()
        {
            SetShown(true);
            // A popup shown later draws over the ones already up.
            transform.SetAsLastSibling();
            MonoSingleton<PopupManager>.Instance.OnPopupShown(this);
        }

        public virtual void Hide()
        {
            var wasVisible = isVisible;
            SetShown(false);
            if (wasVisible && OnDisabled != null)
            {
                OnDisabled();
            }
            MonoSingleton<PopupManager>.Instance.OnPopupHide(this);
        }

        /// <summary>
        /// A hidden popup is not seen and takes no touch.
        /// </summary>
        private void SetShown(bool shown)
        {
            isPopupShown = shown;
            var canvasGroup = GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();
            canvasGroup.alpha = shown ? 1f : 0f;
            canvasGroup.interactable = shown;
            canvasGroup.blocksRaycasts = shown;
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
            if (isPopupShown && OnDisabled != null)
            {
                OnDisabled();
            }
        }
    }
}
