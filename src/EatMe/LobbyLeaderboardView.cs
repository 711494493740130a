/*
 * Runs the leaderboard screen, switching among the rank, reward, friends and tournament panels and
 * relaying their clicks. Most child events pass through private handlers that re-raise them as
 * this class's events. Profile clicks go straight to ProfileService, and the battle events
 * subscribe directly on the fish panel through custom accessors. Each data entry point first calls
 * UpdateGeneralView with a leaderboard type and a view type, which sets the visibility of panels,
 * clocks, buttons and the header sprite. Only then is the chosen panel filled. LoadingLeaderboard
 * shows the loading panel, and the next UpdateGeneralView hides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.Config;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Lobby;
using EatMe.Profile;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Tournament;
using EatMe.UI;
using EatMe.Util;
using Calleza.Packets;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EatMe.Trophy;

namespace EatMe
{
	namespace Leaderboard
	{
		public class LobbyLeaderboardView : MonoBehaviour, ILobbyLeaderboardView
		{
			public LobbyLeaderboardRankPanelView rankPanel;
			public LobbyLeaderboardRewardPanelView rewardPanel;
			public LobbyLeaderboardFriendsInactivePanelView friendsInactivePanel;
			public LobbyLeaderboardFriendsLockedPanelView friendLockedPanel;
			public LobbyLeaderboardButtonPanelView buttonPanelView;
			public TournamentJoinPanelView tournamentJoinPanelView;
			public TournamentTopbarView tournamentTopbarView;
			public TournamentsFishPanelView tournamentFishPanelView;
			public GameObject LoadingPanel;
			public LobbyLeaderboardRulePanel rulePanel;
			public Text ruleText;
			public ToggleButton switchPrizeBtn;
			public AnimatedClockView lBoardclockView;
			public AnimatedClockView tournamentClockView;
			public Text endsInText;
			public Text TournyEndsInText;
			public Button addFriendBtn;
			public Text addFriendText;
			public Image eventGraphic;
			public RectTransform topBar;
			public Sprite[] leaderboardSprite;

			public event Action OnGlobalClickedEvent;
			public event Action OnFriendClickedEvent;
			public event Action OnWeeklyClickedEvent;
			public event Action OnDailyClickedEvent;
			public event Action OnTogglePrizeViewClickedEvent;
			public event Action OnAddMoreFriendsClickedEvent;
			public event Action<long> OnRequestOpenProfileEvent;
			public event Action OnJoinTouramentClickedEvent;

			/// <summary>
			/// The accessors forward subscriptions straight to tournamentFishPanelView, so that
			/// field must be assigned before anything subscribes.
			/// </summary>
			public event Action<sbyte> OnBattleClickedEvent
			{
				add { tournamentFishPanelView.OnRequestBattleEvent += value; }
				remove { tournamentFishPanelView.OnRequestBattleEvent -= value; }
			}

			public event Action<sbyte> OnBattleNowClickedEvent
			{
				add { tournamentFishPanelView.OnRequestBattleNowEvent += value; }
				remove { tournamentFishPanelView.OnRequestBattleNowEvent -= value; }
			}

			public List<Text> ruleTexts;

			/// <summary>
			/// Collected once in Awake, including inactive children, so ScrollRects added later are
			/// not touched by SetScrollRectEnable.
			/// </summary>
			private List<ScrollRect> scollRectList;
			private string weeklyEndsIn;
			private string dailyEndsin;

			private void Awake()
			{
				RegisterEvent();
				Localization();
				scollRectList = GetComponentsInChildren<ScrollRect>(true).ToList();
			}

			private void RegisterEvent()
			{
				buttonPanelView.OnGlobalClickedEvent += OnGlobalClicked;
				buttonPanelView.OnFriendClickedEvent += OnFriendClicked;
				buttonPanelView.OnWeeklyClickedEvent += OnWeeklyClicked;
				buttonPanelView.OnDailyClickedEvent += OnDailyClicked;

				switchPrizeBtn.OnClickedEvent += OnSwitchPrizeClicked;
				addFriendBtn.onClick.AddListener(OnAddMoreFriendsClicked);

				friendLockedPanel.OnAddFriendClickedEvent += OnAddMoreFriendsClicked;
				rankPanel.OnRequestProfilePopupEvent += OnRequestProfilePopup;
				tournamentJoinPanelView.OnRequestJoinTournamentEvent += OnJoinTournamentClicked;

				this.tournamentFishPanelView.OnRequestNextTicketTooltip += this.OnRequestNextTicketTooltip;
			}

			private void Localization()
			{
				addFriendText.text = LanguageManager.Instance.GetTextValue("Leaderboard_FriendLocked_AddMoreFriend");
				ruleText.text = LanguageManager.Instance.GetTextValue("tournament_rule");

				weeklyEndsIn = LanguageManager.Instance.GetTextValue("LeaderBoardEndsIn_Weekly");
				dailyEndsin = LanguageManager.Instance.GetTextValue("LeaderBoardEndsIn_Daily");
				TournyEndsInText.text = LanguageManager.Instance.GetTextValue("LeaderBoardEndsIn_Tournament");

				// Entry i gets the key Tournament_Rule0, Tournament_Rule1 and so on, so the list
				// order must match the keys.
				for(int i = 0; i < ruleTexts.Count; i++)
				{
					ruleTexts[i].text = LanguageManager.Instance.GetTextValue(string.Format("Tournament_Rule{0}", i));
				}
			}

			private void OnJoinTournamentClicked()
			{
				if(OnJoinTouramentClickedEvent != null)
				{
					OnJoinTouramentClickedEvent();
				}
			}

			private void OnGlobalClicked()
			{
				if(OnGlobalClickedEvent != null)
				{
					OnGlobalClickedEvent();
				}
			}

			private void OnFriendClicked()
			{
				if(OnFriendClickedEvent != null)
				{
					OnFriendClickedEvent();
				}
			}

			private void OnWeeklyClicked()
			{
				if(OnWeeklyClickedEvent != null)
				{
					OnWeeklyClickedEvent();
				}
			}

			private void OnDailyClicked()
			{
				if(OnDailyClickedEvent != null)
				{
					OnDailyClickedEvent();
				}
			}

			private void OnSwitchPrizeClicked()
			{
				if(OnTogglePrizeViewClickedEvent != null)
				{
					OnTogglePrizeViewClickedEvent();
				}
			}

			private void OnAddMoreFriendsClicked()
			{
				if(OnAddMoreFriendsClickedEvent != null)
				{
					OnAddMoreFriendsClickedEvent();
				}
			}

			/// <summary>
			/// The fish panel's ticket request is shown on the top bar, whereas the public
			/// ShowTicketTooltip below targets the fish panel itself.
			/// </summary>
			private void OnRequestNextTicketTooltip()
			{
				this.tournamentTopbarView.ShowTicketTooltip();
			}

			private void UpdatePanelView(LobbyLeaderboardViewType type)
			{
				// At most one of these five panels is active at a time. The prize toggle shows its
				// on state only in the reward view.
				rankPanel.SetActive(type == LobbyLeaderboardViewType.RANK);
				rewardPanel.SetActive(type == LobbyLeaderboardViewType.REWARD);
				switchPrizeBtn.SetToggleActive(type == LobbyLeaderboardViewType.REWARD);
				friendsInactivePanel.SetActive(type == LobbyLeaderboardViewType.FRIENDS_INACTIVE);
				friendLockedPanel.SetActive(type == LobbyLeaderboardViewType.FRIENDS_LOCKED);
				tournamentJoinPanelView.SetActive(type == LobbyLeaderboardViewType.JOIN_TOURAMENT);
			}

			private void UpdateEventGraphic(ClientLeaderboardType type)
			{
				// Indexed by the enum's integer value, so the sprite array must follow
				// ClientLeaderboardType's order and hold an entry for every type used.
				eventGraphic.sprite = leaderboardSprite[(int)type];
			}

			private void MoveButtonsTap(ClientLeaderboardType type)
			{
				buttonPanelView.MoveButtonsTap(type);
			}

			protected void OnRequestProfilePopup(long playerId)
			{
				// Rank-row profile clicks are handled here instead of being re-raised. The second
				// argument is passed as true.
				Singleton<ProfileService>.Instance.RequestProfilePopupInfo(playerId, true);
			}

			private void UpdateGeneralView(ClientLeaderboardType leaderboardType, LobbyLeaderboardViewType viewType)
			{
				// Any data update ends the loading state started by LoadingLeaderboard.
				LoadingPanel.SetActive(false);

				UpdateTouramentTopbarVisible(leaderboardType);
				UpdateLeftPanelView(leaderboardType, viewType);
				MoveButtonsTap(leaderboardType);
				UpdatePanelView(viewType);
				// The add-friend button appears only in the locked friends view.
				UpdateAddFriendButtonVisible(leaderboardType == ClientLeaderboardType.FRIENDS && viewType == LobbyLeaderboardViewType.FRIENDS_LOCKED);
				UpdateEventGraphic(leaderboardType);
			}

			private void UpdateClockVisible(bool flag)
			{
				// UpdateLeftPanelView also sets this clock on every panel change, so a
				// SetResetTimerVisible call lasts only until the next update.
				tournamentClockView.SetActive(flag);
			}

			private void UpdateAddFriendButtonVisible(bool flag)
			{
				addFriendBtn.gameObject.SetActive(flag);
			}

			private void UpdateTouramentTopbarVisible(ClientLeaderboardType type)
			{
				tournamentTopbarView.gameObject.SetActive(type == ClientLeaderboardType.TOURAMENT);
				// The prize toggle exists only for tournament, daily and weekly boards.
				// SetLeaderboardHasRewards separately controls whether it can be clicked.
				switchPrizeBtn.gameObject.SetActive(type == ClientLeaderboardType.TOURAMENT || type == ClientLeaderboardType.DAILY || type == ClientLeaderboardType.WEEKLY);

			}

			private void UpdateLeftPanelView(ClientLeaderboardType type, LobbyLeaderboardViewType viewType)
			{
				// On the tournament board, the tab buttons give way to the fish panel and clock.
				// The join view is the exception: only the rule panel shows there.
				buttonPanelView.SetActive(type != ClientLeaderboardType.TOURAMENT);
				rulePanel.SetActive(viewType == LobbyLeaderboardViewType.JOIN_TOURAMENT);
				tournamentFishPanelView.SetActive(type == ClientLeaderboardType.TOURAMENT && viewType != LobbyLeaderboardViewType.JOIN_TOURAMENT);
				tournamentClockView.SetActive(type == ClientLeaderboardType.TOURAMENT && viewType != LobbyLeaderboardViewType.JOIN_TOURAMENT);
				UpdateEndsInText(type, viewType);
			}

			public void UpdateLeaderboards(ClientLeaderboardType type, ITrophyLeadboardPlayerData[] leaderboardRankItems)
			{
				// Visibility is set before the rows are filled, so the rank panel is active when
				// its grid updates.
				UpdateGeneralView(type, LobbyLeaderboardViewType.RANK);
				rankPanel.SetRankItems(leaderboardRankItems);
				rankPanel.SetTrophyIcon(type);
			}

			public void UpdateRewardPrize(ClientLeaderboardType type, LeaderboardRewardInfo[] rewardItems)
			{
				UpdateGeneralView(type, LobbyLeaderboardViewType.REWARD);
				rewardPanel.UpdateRewardItems(type, rewardItems);
			}

			public void UpdateFriendsNotEnoughView(int friendCount, int requestFriends, FishBowlTemplate[] rewards)
			{
				UpdateGeneralView(ClientLeaderboardType.FRIENDS, LobbyLeaderboardViewType.FRIENDS_LOCKED);
				friendLockedPanel.UpdateLockedView(friendCount, requestFriends, rewards);
			}

			public void UpdateFriendsInactiveView(LobbyLeaderboardFriendsItem[] friendItems)
			{
				UpdateGeneralView(ClientLeaderboardType.FRIENDS, LobbyLeaderboardViewType.FRIENDS_INACTIVE);
				friendsInactivePanel.UpdateFriendsItems(friendItems);
			}

			public void UpdateResetTimeLeftCounter(int timeLeftInSec)
			{
				// One countdown drives both clocks; their visibility decides which one is seen.
				tournamentClockView.UpdateClockTimer(timeLeftInSec);
				lBoardclockView.UpdateClockTimer(timeLeftInSec);
			}

			public void SetLeaderboardHasRewards(bool interactable)
			{
				switchPrizeBtn.interactable = interactable;
			}

			public void SetResetTimerVisible(bool visible)
			{
				UpdateClockVisible(visible);
			}

			public void UpdateJoinTouramentView(int timeRemainInSec, FishBowlTemplate[] rewards)
			{
				// The join view is always paired with the tournament type, which keeps the fish
				// panel and tournament clock hidden while it shows.
				UpdateGeneralView(ClientLeaderboardType.TOURAMENT, LobbyLeaderboardViewType.JOIN_TOURAMENT);
				tournamentJoinPanelView.UpdateJoinPanelView(timeRemainInSec, rewards);
			}

			public void ShowJoinAgainTooltip()
			{
				tournamentJoinPanelView.ShowRegisterAgainTooltip();
			}

			public void UpdateTouramentTopbar(int trophy, int ticket, int ticketMax, double sec)
			{
				tournamentTopbarView.UpdateTournamentTopbar(trophy, ticket, ticketMax, sec);
			}

			public void UpdateTouramentFishPanelView(TournamentTier tierType, int star, sbyte selectedFishId, FishSet[] fishSets)
			{
				tournamentFishPanelView.UpdateFishPanelView(tierType, star, selectedFishId, fishSets);
			}

			public void ShowTicketTooltip()
			{
				this.tournamentFishPanelView.ShowTicketTooltip();
			}

			public void SetScrollRectEnable(bool flag)
			{
				// Applies to every ScrollRect found in Awake, including those in currently hidden
				// panels.
				scollRectList.ForEach(scroll => scroll.enabled = flag);
			}

			public void LoadingLeaderboard()
			{
				LoadingPanel.SetActive(true);
			}

			private void UpdateEndsInText(ClientLeaderboardType type, LobbyLeaderboardViewType viewType)
			{
				// The weekly/daily clock appears only for those two boards. endsInText is enabled
				// for the tournament too, but the TOURAMENT case below switches it off again.
				lBoardclockView.SetActive(type == ClientLeaderboardType.WEEKLY || type == ClientLeaderboardType.DAILY);
				endsInText.gameObject.SetActive(type == ClientLeaderboardType.WEEKLY || type == ClientLeaderboardType.DAILY || type == ClientLeaderboardType.TOURAMENT);

				switch(type)
				{
					// TOTAL, and any type not listed, such as FRIENDS, keeps the previous text,
					// which is already hidden by the line above.
					case ClientLeaderboardType.TOTAL:
						break;
					case ClientLeaderboardType.WEEKLY:
						{
							endsInText.text = weeklyEndsIn;
						}
						break;
					case ClientLeaderboardType.DAILY:
						{
							endsInText.text = dailyEndsin;
						}
						break;
					case ClientLeaderboardType.TOURAMENT:
						{
							endsInText.gameObject.SetActive(false);
						}
						break;
				}
			}

			public void ShowLobby(bool flag)
			{
				// The ticket tooltip appears only when all of these hold: the
				// TOURNAMENT_TICKET_TOOLTIP flag is false, the player has more than one ticket, a
				// fish set is cooling down, the bottom bar is on the tournament tab, and flag is
				// true. For example, 2 tickets, one cooling fish and the tournament tab show it.
				var configService = MonoSingleton<ConfigService>.Instance;
				if(!configService.GetConfigBool(ConfigNames.TOURNAMENT_TICKET_TOOLTIP))
				{
					if(GameDataContainer.PlayerData.TicketCount > 1)
					{
						var cooldownfishes = Singleton<FishCollectionService>.Instance.GetAllFishSets().Any(fish => fish.coolDownRemainTimeInSec > 0);
						var inTour = MonoSingleton<ControllerLobbyBottomBar>.Instance.CurrentState() == LobbyBottomButtonState.Tournament;

						if(cooldownfishes && inTour && flag)
						{
							this.ShowTicketTooltip();
						}
					}
				}

				// The fish panel is told the lobby state whether or not the tooltip was shown.
				tournamentFishPanelView.ShowLobby(flag);
			}
		}
	}
}
