/*
 * Drives the lobby friends panel. It switches between a benefits panel and the friend list, shows
 * invite, referral and gift progress, and turns every button press and grid row request into an
 * outward event for whatever controller subscribes. Awake wires the buttons and grid relays,
 * starts in the benefits view with the connect buttons visible, and fills the localized texts.
 * SetFriendsList sorts the friends, records whether any exist, and moves from the benefits view to
 * the list the first time friends arrive. ToggleListViews keeps panels, gift box and friend-game
 * buttons consistent with currentView and hasFriends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.FriendList;
using EatMe.Popup;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Util;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI.Lobby {
    public class LobbyFriendsView : MonoBehaviour, ILobbyFriendsView
    {
        /// <summary>
        /// Filled by UpdateGiftCount as shown count over maximum, e.g. 3/5.
        /// </summary>
        private const string GIFT_PROGRESS_COUNT_FORMAT = "{0}/{1}";
        /// <summary>
        /// Amount followed by a TextMeshPro sprite tag whose index is the currency enum's integer
        /// value, e.g. 100 and a value of 2 give 100&lt;sprite=2&gt;.
        /// </summary>
        private const string INVITE_HINT_REWARD_FORMAT = "{0}<sprite={1}>";
        /// <summary>
        /// Filled by UpdateOnlineCount with the online count, then the total count.
        /// </summary>
        private const string FRIENDS_COUNT_FORMAT = "Online Friends: {0}/{1}";

        /// <summary>
        /// Gift count at which UpdateGiftCount swaps the progress bar for the collect button; the
        /// progress tooltip text is also formatted with it.
        /// </summary>
        private const int MAX_GIFT_COUNT = 5;

        public GameObject friendListPanel;
        public GameObject friendBenefitPanel;
        public GameObject friendsBenefitGroup;
        public GameObject friendsListFooter;
        public GameObject giftProgressBar;
        public GameObject giftProgressBarTooltip;
        public GameObject giftBox;

        public Button fbConnectButton;
        public Button socialConnectButton;
        public Button startFriendsGameButton;
        public Button inviteButton;
        public Button shareButton;
        public Button searchButton;
        public Button GCButton;
        public Button GPGButton;
        public Button FBButton;
        public Button InviteUiButton;
        public Button ShareUiButton;
        public Button CollectGiftButton;
        public Button SendAllGiftButton;
        public Button progressBarTooltipButton;

        public Text SocialConnectText;
        public Text FacebookConnectText;
        public Text FacebookInviteText;
        public Text SearchByIdText;
        public Text ShareText;
	
        /// <summary>
        /// ConnectToFB is the only caller in this class and always passes false.
        /// </summary>
        public event Action<bool> OnRequestConnectToFacebook;
        public event Action OnRequestConnectToSocialNetwork;
        public event Action OnRefreshFriendsList;
        public event Action OnOpenFacebookInvite;
        public event Action OnOpenShareURL;
        public event Action<long> OnSendingGiftToFriend;
        public event Action<long> JoinFriendEvent;
        public event Action CreateFriendsRoomEvent;
        public event Action<long> NotifyFriendEvent;
        public event Action<long> OnRequestProfileData;
        public event Action OnClaimGift;
        public event Action OnRequestSendGiftToAllFriendsEvent;

        public LobbyFriendsGridView friendGridView;
        public TextMeshProUGUI inviteProgressText;
        public Slider inviteProgressBar;
        public TextMeshProUGUI inviteRewardText;
        public TextMeshProUGUI referralRewardText;
        public Text inviteEarnText1;
        public Text inviteEarnText2;
        public Text referralEarnText1;
        public Text referralEarnText2;
        public List<Text> benfitsTexts;

        public BubbleMsgViewData ProgressBarTooltipViewData;

        /// <summary>
        /// Set by SetFriendsList; gates the automatic switch to the list and the visibility of the
        /// start-game and send-all buttons.
        /// </summary>
        private bool hasFriends;
        private string socialPlatform;
        /// <summary>
        /// Starts as Benefit, the enum's first value, until ToggleListViews runs; no call in this
        /// class switches it back to Benefit.
        /// </summary>
        private ViewType currentView;
	    /// <summary>
	    /// Listeners are added once here. GCButton and GPGButton both raise the social connect
	    /// request, and FBButton does the same as fbConnectButton.
	    /// </summary>
	    void Awake()
        {
            fbConnectButton.onClick.AddListener(ConnectToFB);
            socialConnectButton.onClick.AddListener(ConnectToSocial);
            inviteButton.onClick.AddListener(InviteFBFriends);
            shareButton.onClick.AddListener(OnShareClicked);
            progressBarTooltipButton.onClick.AddListener(ProgressBarTooltipClicked);
            startFriendsGameButton.onClick.AddListener(CreateFriendsRoom);
            searchButton.onClick.AddListener(OnSearchButtonClicked);
            GCButton.onClick.AddListener(ConnectToSocial);
            GPGButton.onClick.AddListener(ConnectToSocial);
            FBButton.onClick.AddListener(ConnectToFB);
            InviteUiButton.onClick.AddListener(InviteFBFriends);
            ShareUiButton.onClick.AddListener(OnShareClicked);
            CollectGiftButton.onClick.AddListener(OnCollectGiftClicked);
            SendAllGiftButton.onClick.AddListener(OnRequestSendAllGift);

            friendGridView.OnNotifyEvent += OnNotifyFriend;
            friendGridView.OnJoinEvent += OnJoinFriend;
            friendGridView.OnRequestProfileEvent += OnRequestPlayerProfile;
            friendGridView.OnRequestSendGiftEvent += OnSendingGift;

            friendListPanel.SetActive(false);
            friendBenefitPanel.SetActive(true);

            // Showing the connect button hides the invite button; SetFbConnectButtonState keeps
            // the two exclusive.
            SetFbConnectButtonState(true);
            GCButton.gameObject.SetActive(false);
            SetSocialConnectButtonState(true);

            // Must be read before Localization, which formats this name into the social connect
            // text.
            socialPlatform = LanguageManager.Instance.GetTextValue("GooglePlay");

            // Hidden until ToggleListViews shows them for a non-empty friend list.
            SendAllGiftButton.gameObject.SetActive(false);
            startFriendsGameButton.gameObject.SetActive(false);
            Localization();
        }

        private void Localization()
        {
            inviteEarnText1.text = LanguageManager.Instance.GetTextValue("Friend_Earn_1");
            inviteEarnText2.text = LanguageManager.Instance.GetTextValue("Friend_InviteEarn_2");
            referralEarnText1.text = LanguageManager.Instance.GetTextValue("Friend_Earn_1");
            referralEarnText2.text = LanguageManager.Instance.GetTextValue("Friend_ReferralEarn_2");
            SocialConnectText.text = string.Format(LanguageManager.Instance.GetTextValue("Friend_SocialConnect"), socialPlatform);
            FacebookConnectText.text = LanguageManager.Instance.GetTextValue("Friend_Connect");
            FacebookInviteText.text = LanguageManager.Instance.GetTextValue("Friend_FacebookInvite");
            SearchByIdText.text = LanguageManager.Instance.GetTextValue("Friend_SeachId");
            ShareText.text = LanguageManager.Instance.GetTextValue("Friend_Share");
            // Keys are numbered from zero in list order, so benfitsTexts[0] reads
            // Friends_Benefit0.
            for (int i = 0; i < benfitsTexts.Count; i++)
            {
                benfitsTexts[i].text = LanguageManager.Instance.GetTextValue(string.Format("Friends_Benefit{0}", i));
            }
        }

        public void ShowFriends(bool flag)
        {
            gameObject.SetActive(flag);
        }

        void ConnectToFB()
        {
            if (OnRequestConnectToFacebook != null)
            {
                OnRequestConnectToFacebook(false);
            }
        }

        void ConnectToSocial()
        {
            if (OnRequestConnectToSocialNetwork != null)
            {
                OnRequestConnectToSocialNetwork();
            }
        }

        public void InviteFBFriends()
	    {
            if (OnOpenFacebookInvite != null)
            {
                OnOpenFacebookInvite();
            }
	    }

        /// <summary>
        /// The popup is opened through PopupManager before its controller is shown; this view
        /// raises no event for the search.
        /// </summary>
        void OnSearchButtonClicked()
	    {
            MonoSingleton<PopupManager>.Instance.Open<SearchByIdPopupController>();
            PopupController<SearchByIdPopupController>.Instance.Show();
	    }
        
        void OnRequestSendAllGift()
        {
            if (OnRequestSendGiftToAllFriendsEvent != null)
            {
                OnRequestSendGiftToAllFriendsEvent();
            }
        }

        void OnCollectGiftClicked()
        {
            if (OnClaimGift != null) OnClaimGift();
        }

        void OnSendingGift(long id)
        {
            if (OnSendingGiftToFriend != null)
                OnSendingGiftToFriend(id);
        }

        void OnRequestPlayerProfile(long playerId)
	    {
            if (OnRequestProfileData != null) OnRequestProfileData(playerId);
	    }

        void OnNotifyFriend(long playerId)
        {
            if (NotifyFriendEvent != null) NotifyFriendEvent(playerId);
        }

        void CreateFriendsRoom()
        {
            if (CreateFriendsRoomEvent != null) CreateFriendsRoomEvent();
        }

        void OnJoinFriend(long playerId)
        {
            if (JoinFriendEvent != null) JoinFriendEvent(playerId);
        }

        /// <summary>
        /// The tooltip text embeds MAX_GIFT_COUNT, so it always names the same target as the
        /// progress bar.
        /// </summary>
        private void ProgressBarTooltipClicked()
        {
            TooltipService.Instance.ShowTooltip(
                new LobbyTutorialAction(ProgressBarTooltipViewData, string.Format(LanguageManager.Instance.GetTextValue("Progress_Bar_Tooltip"), MAX_GIFT_COUNT)), null);

        }

        void OnSocialConnected()
        {
            SetSocialConnectButtonState(false);
        }

        void OnRefreshList()
        {
            if (OnRefreshFriendsList != null)
            {
                OnRefreshFriendsList();
            }
        }

        /// <summary>
        /// Asks subscribers to refresh, then switches only if hasFriends is set. hasFriends
        /// reflects the latest SetFriendsList, which a subscriber may already have called during
        /// the refresh.
        /// </summary>
        public void ShowFriendList()
        {
            OnRefreshList();
            if (hasFriends)
            {
                ToggleListViews(ViewType.FriendList);
            }
        }

        private enum ViewType
        {
            Benefit,
            FriendList,
            GiftRequestList
        }

        /// <summary>
        /// GiftRequestList matches no branch here, so it hides both panels, the gift box and both
        /// friend-game buttons.
        /// </summary>
        void ToggleListViews(ViewType view)
        {
            BranoVex.Util.Debug.Log("=============ToggleListViews :: isFriendList :: " + view );
            currentView = view;
            giftBox.SetActive(view == ViewType.FriendList);
            friendBenefitPanel.SetActive(view == ViewType.Benefit);
            friendListPanel.SetActive(view == ViewType.FriendList);
            startFriendsGameButton.gameObject.SetActive(hasFriends && view == ViewType.FriendList);
            SendAllGiftButton.gameObject.SetActive(hasFriends && view == ViewType.FriendList);
        }

	    public void OnShareClicked()
	    {
            if (OnOpenShareURL != null) OnOpenShareURL();
	    }

        /// <summary>
        /// Max is set before value because a Unity Slider clamps value to its range. With an old
        /// max of 5, setting value 8 first would store 5.
        /// </summary>
        public void SetReferralFriendsCount(int totalInvites, int maxIvites)
	    {
            inviteProgressText.text = string.Format("{0}/{1}", totalInvites, maxIvites);
	        inviteProgressBar.maxValue = maxIvites;
	        inviteProgressBar.value = totalInvites;
	    }

        /// <summary>
        /// The parameter is replaced by a sorted copy, so the caller's list keeps its order. An
        /// empty list leaves hasFriends false and does not change the current view.
        /// </summary>
        public void SetFriendsList(List<FriendData> friendsList)
        {
            friendsList = friendsList.OrderBy(x => x.Name).ToList();
            hasFriends = friendsList.Count > 0;
            friendGridView.UpdateFriendList(friendsList.ToArray());
            if (hasFriends && currentView == ViewType.Benefit)
            {
                ToggleListViews(ViewType.FriendList);
            }
            BranoVex.Util.Debug.Log("PWF : UpdateFriendsList " + friendsList.Count + " active self? : " + gameObject.activeSelf);
            UpdateOnlineCount(friendsList);
        }

	    /// <summary>
	    /// True shows the connect button and hides invite; false does the reverse.
	    /// </summary>
	    public void SetFbConnectButtonState(bool enabled)
        {
            fbConnectButton.gameObject.SetActive(enabled);
            inviteButton.gameObject.SetActive(!enabled);
        }

        public void SetSocialConnectButtonState(bool enabled)
        {
            socialConnectButton.gameObject.SetActive(enabled);
        }

	    public void SetFBInviteRewardAmount(int amt, CurrencyType cur)
        {
            inviteRewardText.text = string.Format(INVITE_HINT_REWARD_FORMAT, amt, (int)cur);
        }

        public void SetFBReferralRewardAmount(int amt, CurrencyType cur)
        {
            referralRewardText.text = string.Format(INVITE_HINT_REWARD_FORMAT, amt, (int)cur);
        }
	    
        /// <summary>
        /// At or above MAX_GIFT_COUNT, the progress bar, its tooltip and the tooltip button hide
        /// and the collect button shows. Count 7 reads 5/5 with fill 1; count 2 reads 2/5 with fill
        /// 0.4.
        /// </summary>
        public void UpdateGiftCount(int count)
	    {
			giftProgressBar.gameObject.SetActive(count < MAX_GIFT_COUNT);
            progressBarTooltipButton.gameObject.SetActive(count < MAX_GIFT_COUNT);
            giftProgressBarTooltip.gameObject.SetActive(count < MAX_GIFT_COUNT);
	        CollectGiftButton.gameObject.SetActive(count >= MAX_GIFT_COUNT);

			GiftCountText.text = string.Format(GIFT_PROGRESS_COUNT_FORMAT, Mathf.Min(count, MAX_GIFT_COUNT), MAX_GIFT_COUNT);
	        GiftCountProgressBar.fillAmount = Mathf.Clamp01((count*1f)/MAX_GIFT_COUNT);
	    }

        /// <summary>
        /// 3 online out of 8 reads Online Friends: 3/8. Send-all is enabled only if at least one
        /// friend can receive a gift, so an empty list shows 0/0 with the button disabled.
        /// </summary>
        private void UpdateOnlineCount(List<FriendData> friendsList)
	    {
            FiendOnlineCountText.text = string.Format(FRIENDS_COUNT_FORMAT, friendsList.Count(t => t.IsOnline), friendsList.Count);			

			SendAllGiftButton.interactable = friendsList.Any(friendData => friendData.IsSendGiftAvailable);
		}

        /// <summary>
        /// Assigned in the inspector and written only by UpdateOnlineCount and UpdateGiftCount.
        /// </summary>
        public Text FiendOnlineCountText;
        public TextMeshProUGUI GiftCountText;
        public Image GiftCountProgressBar;
    }
}
