/*
 * Wraps a UI Button as a tab. Clicks are forwarded to OnClickedEvent, and the IsActive setter
 * swaps which of two look objects is shown. The text and interactable properties pass straight
 * through to the label and the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe
{
    /// <summary>
    /// A tab button: a click raises OnClickedEvent, and IsActive switches between its active and
    /// inactive looks.
    /// </summary>
    public class ToggleButton : MonoBehaviour
    {
        public Button button;
        public Text label;
        public GameObject activeLook;
        public GameObject inactiveLook;

        public event Action OnClickedEvent;

        private bool isActive;

        public bool IsActive
        {
            get { return isActive; }
            // The two looks are always set opposite each other, so after every assignment one is
            // on and the other is off.
            set
            {
                isActive = value;
                activeLook.SetActive(value);
                inactiveLook.SetActive(!value);
            }
        }

        public string text
        {
            get { return label.text; }
            set { label.text = value; }
        }

        public bool interactable
        {
            get { return button.interactable; }
            set { button.interactable = value; }
        }

        void Awake()
        {
            button.onClick.AddListener(OnClicked);
        }

        /// <summary>
        /// Goes through IsActive, so both looks follow flag.
        /// </summary>
        public void SetToggleActive(bool flag)
        {
            IsActive = flag;
        }

        private void OnClicked()
        {
            if (OnClickedEvent != null)
            {
                OnClickedEvent();
            }
        }
    }
}
