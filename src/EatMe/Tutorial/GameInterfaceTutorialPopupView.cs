/*
 * Pages through a set of intro panels one at a time and reports when the last one has been passed.
 * Awake sorts the panels by introType, so their order follows the enum and not the inspector.
 * ShowPopup returns to the first panel, and each tap on the next button shows the following one.
 * Stepping past the end hides every panel and raises OnRequestCloseEvent.
 */
using BranoVex.Util;
using SmartLocalization;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Tutorial
{
    public class GameInterfaceTutorialPopupView : MonoBehaviour, IView
    {
        public GameInterfaceIntroView[] IntroViews;
        public Button nextButton;

        public CanvasGroup canvasGroup;
        public Text tap2ContinueText;

        private int index = 0;

        public event Action OnRequestCloseEvent;

        void Awake()
        {
            Array.Sort(IntroViews, (a, b) => {
                return a.introType.CompareTo(b.introType);
            });

            Array.ForEach(IntroViews, (view)=> { 
                    Debug.Log(view.introType);
                });

            nextButton.onClick.AddListener(OnNextClicked);

            tap2ContinueText.text = LanguageManager.Instance.GetTextValue("FriendGiftBoxTapToContinueMsg");
        }

        public void ShowPopup()
        {
            index = 0;
            UpdateView();
        }

        void UpdateView()
        {
            // Exactly the panel at index is shown. An index past the end shows none.
            for (int i = 0; i < IntroViews.Length; i++)
            {
                IntroViews[i].SetActive(i == index);
            }
        }

        /// <summary>
        /// With three panels, the third tap sets index to 3. No panel matches, so all are hidden
        /// and the close event fires.
        /// </summary>
        void OnNextClicked()
        {

            index++;
            UpdateView();

            if (index >= IntroViews.Length)
            {
                OnRequestClose();
            }
        }

        void OnRequestClose()
        {
            if (OnRequestCloseEvent != null)
            {
                OnRequestCloseEvent();
            }
        }

        /// <summary>
        /// Shows or hides the whole popup. Which panel is visible is kept separately by UpdateView.
        /// </summary>
        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1f : 0f;
            canvasGroup.blocksRaycasts = flag;
            canvasGroup.interactable = flag;
        }
    }
}
