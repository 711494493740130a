using System;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tapjoy
{
    /// <summary>
    /// Lobby button for the Tapjoy starter pack sale; the page decides when it is shown.
    /// </summary>
    public class TapjoySaleButtonView : MonoBehaviour
    {
        public Button saleButton;
        public Text saleText;

        public event Action OnSaleButtonClickedEvent;

        private void Awake()
        {
            saleButton.onClick.AddListener(OnSaleButtonClicked);
            saleText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button_Sale");
        }

        private void OnSaleButtonClicked()
        {
            if (OnSaleButtonClickedEvent != null)
            {
                OnSaleButtonClickedEvent();
            }
        }
    }
}
