/*
 * Shows a skin offer and turns clicks into events. Close, the black background and No all raise
 * OnRequestCloseEvent, and only Yes raises OnRequestBuyEvent. DisplayBuySkinPopup fills in the
 * name, icon and price, and colours the price by whether the player can afford it. The view keeps
 * no item, so the listener decides what a buy does.
 */
using System;
using BranoVex.Util;
using EatMe.Character;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI.Popup
{
    /// <summary>
    /// Confirms the purchase of a fish skin: shows the fish in that skin, the skin's name and its
    /// price, and forwards the buttons as events.
    /// </summary>
    public class BuySkinPopupView : MonoBehaviour, IView
    {
        public Button CloseButton;
        public Button BlackBGButton;
        public Button YesButton;
        public Button NoButton;
        public FishIcon fishIcon;
        public Text ItemNameText;
        public TextMeshProUGUI PriceText;
        public Color NormalPriceColor;
        public Color NotEnoughPriceColor;

        public event Action OnRequestCloseEvent;
        public event Action OnRequestBuyEvent;

        private void Awake()
        {
            CloseButton.onClick.AddListener(OnCloseClicked);
            BlackBGButton.onClick.AddListener(OnCloseClicked);
            NoButton.onClick.AddListener(OnCloseClicked);
            YesButton.onClick.AddListener(OnBuyClicked);
        }

        private void OnCloseClicked()
        {
            if (OnRequestCloseEvent != null)
            {
                OnRequestCloseEvent();
            }
        }

        private void OnBuyClicked()
        {
            if (OnRequestBuyEvent != null)
            {
                OnRequestBuyEvent();
            }
        }

        public void DisplayBuySkinPopup(ShopItem item, bool isEnoughPrice)
        {
            ItemNameText.text = item.ItemName;
            // FishId is cast to FishType and shown at evolution 0, so the skin is shown on the
            // fish's first form.
            fishIcon.SetFish((FishType)item.FishId, 0, item.SkinId);
            PriceText.text = item.PriceString;
            PriceText.color = isEnoughPrice ? NormalPriceColor : NotEnoughPriceColor;
        }
    }
}
