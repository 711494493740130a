/*
 * Runs the host's create-room panel. Awake wires the three buttons: start and close clicks are
 * passed on as events, and the tooltip button shows a localized tooltip. ShowRoomDetails starts a
 * coroutine that, once a second, counts friends who are online, in the PEER state and hosting on
 * this player's id. It then rewrites the main text and enables the start button only when that
 * count is at least one. HideRoomDetails stops that coroutine, so it should follow
 * ShowRoomDetails.
 */
using System;
using System.Collections;
using System.Linq;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.EatMe.Scripts.PlayingTogether
{ 

    public class CreateFriendsRoomView : MonoBehaviour, IView {
        private const string MAIN_TEXT_FORMAT_1 = "{0} friend{1} joined.";

        public event Action OnStartButtonClicked;
        public event Action OnCloseButtonClicked;

        [SerializeField]
        private Text mainText;
        
        [SerializeField]
        private Button startButton;
        
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Button tooltipButton;

        [SerializeField]
        private BubbleMsgViewData createRoomTooltipViewData;
        
        private Coroutine changeNumberOfFriendsInRoomTextCoroutine;
        
        private void Awake()
        {
            startButton.onClick.AddListener(StartButtonClicked);
            closeButton.onClick.AddListener(CloseButtonClicked);
            tooltipButton.onClick.AddListener(TooltipButtonClicked);
        }

        private void StartButtonClicked()
        {
            if (OnStartButtonClicked != null)
            {
                OnStartButtonClicked();
            }
        }

        private void CloseButtonClicked()
        {
            if (OnCloseButtonClicked != null)
            {
                OnCloseButtonClicked();
            }
        }

        private void TooltipButtonClicked()
        {
            Singleton<TooltipService>.Instance.ShowTooltip(new LobbyTutorialAction(createRoomTooltipViewData,  SmartLocalization.LanguageManager.Instance.GetTextValue("CreateRoom_Info_Tooltip")));
        }

        private IEnumerator ChangeNumberOfFriendsInRoomText()
        {
            while (true)
            {
                // A friend counts only if all three conditions hold, so a friend who is online but
                // hosting elsewhere, or not in PEER, is left out.
                var numberFriendsInRoom = Singleton<global::EatMe.FriendList.FriendService>.Instance.GetFriends().Count(f => f.IsOnline && f.pwfState == Calleza.Enums.PWF_STATE.PEER && f.pwfHostId == global::EatMe.Scripts.GameData.GameDataContainer.PlayerData.PlayerId);
                switch (numberFriendsInRoom)
                {
                    case 0:
                        mainText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial_No_Friends"));
                        break;
                    default:
                        // The second argument is the plural suffix: with 3 friends the arguments
                        // are 3 and "s", and with 1 they are 1 and an empty string.
                        mainText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial_Friends_Joined"), numberFriendsInRoom, numberFriendsInRoom > 1 ? "s" : String.Empty);
                        break;
                }

                if (numberFriendsInRoom >= 1)
                {
                    startButton.interactable = true;
                }
                else if (startButton.interactable && numberFriendsInRoom == 0)
                {
                    startButton.interactable = false;
                }
                // The loop repeats once per second for as long as the coroutine runs, and nothing
                // inside it breaks out.
                yield return new WaitForSeconds(1);
            }
        }

        public void ShowRoomDetails()
        {
            if (mainText)
            {
                changeNumberOfFriendsInRoomTextCoroutine = StartCoroutine(ChangeNumberOfFriendsInRoomText());
            }
        }

        public void HideRoomDetails()
        {
            if (mainText)
            {
                StopCoroutine(changeNumberOfFriendsInRoomTextCoroutine);
            }
        }
    }
}
