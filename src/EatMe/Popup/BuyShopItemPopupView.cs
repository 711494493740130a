using System;
using BranoVex.Util;
using Calleza.Packets;
using EatMe.FishBowl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Popup
{
    /// <summary>
    /// Confirms the purchase of a fish bowl from the shop: shows the bowl, its name and its shell
    /// price, and forwards the buttons as events.
    /// </summary>
    public class BuyShopItemPopupView : MonoBehaviour, IView
    {
        private const string BOWL_NAME_KEY_FORMAT = "FishBowlRarity_{0}";

        public Button CloseButton;
        public Button BlackBGButton;
        public Button BuyButton;
        public FishBowlImageView fishBowlImageView;
        public Text ItemNameText;
        public TextMeshProUGUI PriceText;
        public Color NormalPriceColor;
        public Color NotEnoughPriceColor;

        public event Action OnRequestClose;
        public event Action OnRequestBuyItem;

        private void Awake()
        {
            CloseButton.onClick.AddListener(OnCloseClicked);
            // Tapping the dark backdrop closes the popup just like the close button.
            BlackBGButton.onClick.AddListener(OnCloseClicked);
            BuyButton.onClick.AddListener(OnBuyClicked);
        }

        private void OnCloseClicked()
        {
            if (OnRequestClose != null)
            {
                OnRequestClose();
            }
        }

        private void OnBuyClicked()
        {
            if (OnRequestBuyItem != null)
            {
                OnRequestBuyItem();
            }
        }

        /// <summary>
        /// The price shows in the shortage colour when the player cannot afford it; the buy button
        /// stays enabled so the controller can offer more shells.
        /// </summary>
        public void SetupViewForPurchaseShopItem(FishBowlTemplate template, int cost, bool canBuy)
        {
            if (template != null)
            {
                fishBowlImageView.UpdateImage(template.rarity);
                ItemNameText.text = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format(BOWL_NAME_KEY_FORMAT, template.rarity));
            }
            // Sprite 1 of the price font is the shell icon.
            PriceText.text = string.Format("{0}<sprite=1>", cost);
            PriceText.color = canBuy ? NormalPriceColor : NotEnoughPriceColor;
        }
    }
}
