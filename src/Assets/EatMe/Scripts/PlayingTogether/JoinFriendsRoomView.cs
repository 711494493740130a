/*
 * Holds the join-room popup's title and close button; CloseButtonClicked is public so the
 * controller can trigger the same close path a click does.
 */
using System;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.EatMe.Scripts.PlayingTogether
{
    public class JoinFriendsRoomView : MonoBehaviour, IView
    {
        public event Action OnCloseButtonClicked;
        
        [SerializeField]
        private Text titleText;
        
        [SerializeField]
        private Button closeButton;

        private void Awake()
        {
            closeButton.onClick.AddListener(CloseButtonClicked);
        }

        public void CloseButtonClicked()
        {
            if (OnCloseButtonClicked != null)
            {
                OnCloseButtonClicked();
            }
        }

        public void ChangeTitle(string hostName)
        {
            // A null or empty name leaves the previous title unchanged; otherwise the localized
            // Joined_Room_Title format receives the name as its only argument.
            if (!string.IsNullOrEmpty(hostName) && titleText != null)
            {
                titleText.text =  string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Joined_Room_Title"),
                    hostName);

            }
        }
        
    }
}
