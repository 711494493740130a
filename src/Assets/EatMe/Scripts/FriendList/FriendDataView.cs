/*
 * Shows one friend as a row in a friend list: name, presence status, a join button, a gift button
 * tint and an in-game countdown. SetDataOnStrip renders the row from a FriendData and schedules a
 * task on the UnityTaskManager that runs SetDataOnStrip again with the stored data. The three
 * button handlers read that stored data, so SetDataOnStrip must run before any click. Each handler
 * raises an event carrying the friend's PlayerId. A gift click while gifting is unavailable shows
 * a localized tooltip instead.
 */
using System;
using Calleza.Enums;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Scripts.Util;
using SmartLocalization;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.UI.Bubble;

namespace Assets.EatMe.Scripts.FriendList
{
	public class FriendDataView : MonoBehaviour
	{
		public Text name;
		public Text status;
		public Text actionTaken;
		public Button joinButton;
		public Button viewButton;
		public Button giftButton;
		
		public event Action<long> OnJoinEvent;
		public event Action<long> OnNotifyEvent;
		public event Action<long> OnRequestProfileEvent;
		public event Action<long> OnReuqestSendGiftEvent;

		public Image backGround;
		public Color oddColor;
		public Color evenColor;
		public BubbleMsgViewData bubbleData;

		private const string ENDS_IN_FORMAT = "Ends in {0}s";
		private const string FRIEND_GIFT_TOOLTIP_KEY = "FriendGiftTooltip";

		private FriendData friendData;
		private int count;
		private string onlineString;
		private string inGameString;
		private string offlineString;
		private string joinActionString;

		/// <summary>
		/// Holds the pending refresh task; it is kept non-null after the task runs, and this
		/// decides whether a later call reschedules.
		/// </summary>
		private SingleTask reflashTask;

		void Awake()
		{
			inGameString = LanguageManager.Instance.GetTextValue("Friends_ingame");
			onlineString = LanguageManager.Instance.GetTextValue("Friends_online");
			offlineString = LanguageManager.Instance.GetTextValue("Friends_offline");
			joinButton.onClick.AddListener(OnJoinClicked);
			viewButton.onClick.AddListener(OnProfileRequestClicked);
			giftButton.onClick.AddListener(OnRequestSendGift);
		}

		public void SetDataOnStrip(FriendData data)
		{
			// Rows alternate by position among their siblings: indices 0, 2, 4 get evenColor and
			// 1, 3, 5 get oddColor.
			backGround.color = ((this.transform.GetSiblingIndex () % 2 == 0) ? evenColor : oddColor);
			friendData = data;
			name.text = data.Name;

			// A friend counts as hosting only when in the HOST state, online and not in a game;
			// that case overrides the normal status text and is the only case that shows the join
			// button.
			bool hosting = data.pwfState == PWF_STATE.HOST && !data.InGame && data.IsOnline;

			if (hosting) {
				status.text = "Waiting for Players";
				status.color = Color.yellow;
			} else {
				// InGame is tested before IsOnline, so a friend flagged in-game shows the in-game
				// text and yellow even when IsOnline is false.
				status.text = data.InGame ? inGameString : data.IsOnline ? onlineString : offlineString;
				status.color = data.InGame ? Color.yellow : data.IsOnline ? Color.green : Color.red;
			}

			joinButton.gameObject.SetActive (hosting);
			joinButton.interactable = hosting;

			giftButton.targetGraphic.color = data.IsSendGiftAvailable ? UnityEngine.Color.white : Color.gray;

			// The countdown shows only for an online friend who is in a game; for example,
			// timeRemainInSec 45 gives "Ends in 45s". The else branch's condition is the exact
			// complement, so the label is hidden in every other case.
			if (data.IsOnline && data.InGame)
			{
				actionTaken.gameObject.SetActive (true);
				actionTaken.text = String.Format (ENDS_IN_FORMAT, data.timeRemainInSec);
			}
			else if (!data.IsOnline || !data.InGame)
				actionTaken.gameObject.SetActive (false);
			
			// While the lobby bottom bar is on Friends, a pending task is cancelled so the next
			// step queues a fresh one. In any other state, an existing task is kept and nothing
			// new is queued, so the refresh chain stops after that run.
			if (reflashTask != null && MonoSingleton<ControllerLobbyBottomBar>.Instance.CurrentState() == global::EatMe.Lobby.LobbyBottomButtonState.Friends)
		    {
		        reflashTask.Cancel();
		        reflashTask = null;
		    }

			if (reflashTask == null)
			    reflashTask = MonoSingleton<UnityTaskManager>.Instance.AddTask(() =>
            {
                SetDataOnStrip(friendData);


            }, 1000L);
		}
			
		void OnJoinClicked ()
		{
			BranoVex.Util.Debug.Log("Invite to : "+friendData.PlayerId);
			if (OnJoinEvent != null) {
				OnJoinEvent (friendData.PlayerId);
			}
		}

		/// <summary>
		/// Raises the gift event only when gifting is available; otherwise it shows the tooltip
		/// using bubbleData and the text under FRIEND_GIFT_TOOLTIP_KEY.
		/// </summary>
		void OnRequestSendGift ()
		{
			if (friendData.IsSendGiftAvailable) {
				if (OnReuqestSendGiftEvent != null) {
					OnReuqestSendGiftEvent (friendData.PlayerId);
				}
			}else{
                Singleton<global::EatMe.Tutorial.TooltipService>.Instance.ShowTooltip(new global::EatMe.Tutorial.LobbyTutorialAction(bubbleData, LanguageManager.Instance.GetTextValue(FRIEND_GIFT_TOOLTIP_KEY)));
			}
        }

		public void OnProfileRequestClicked()
		{
			BranoVex.Util.Debug.Log("Profile requested for : "+friendData.PlayerId);
			if (OnRequestProfileEvent != null) {
				OnRequestProfileEvent (friendData.PlayerId);
			}
		}
	}
}
