/*
 * Runs the match-results screen. ShowGameOver takes the server's end-of-match packet, builds one
 * PlayerResultStats per entry and works out the bowl-or-coin reward offer, then hands both to the
 * view. The view reports the player's choices back through the events wired in OnInitialized.
 * Diamond and video-ad claims go through ServiceGameOver and then return to the lobby. Enable and
 * Disable bracket each showing, and unlockSlotId carries the chosen slot from ClaimRewardByVideo
 * into the ad callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.SimpleGame.Popup;
using EatMe.Analytics;
using EatMe.Config;
using EatMe.FishBowl;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Leaderboard;
using EatMe.Popup;
using EatMe.Scripts.Util;
using EatMe.Shop;
using EatMe.UI.Game;
using EatMe.Util;
using Calleza.Enums;
using Calleza.Packets;
using BranoVex.Audio;
using BranoVex.Share;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.GameOver
{
	public class GameOverController : SingletonController<GameOverController, GameOverView> 
	{
		/// <summary>
		/// The rewarded slot is compared with this id to decide whether a swap is offered. After an
		/// ad, the rarity of the bowl in this slot decides between unlocking and swapping.
		/// </summary>
		private const sbyte VideoFishBowlId = 4;

		public event Action OnShowGameOverEvent;
		public event Action OnClosedGameOverEvent;
		public event Action OnMatchOverAnimationCompletedEvent;
		
		public float gameScrore;

		public bool IsShowing 
		{
			get;
			private set;
		}

		public bool IsShowingSharePopup
		{
			get { return View.IsShowingSharePopup; }
		}


		public static string bestKillKey = "BestKillCounts";
		public static string bestKillStreakKey = "BestKillStreakCounts";
		public static string bestSizeKey = "BestSize";
		public static string bestTournamentRank = "BestTournamentRank";
		/// <summary>
		/// Result slots the player scrolled to, duplicates included. Disable reports the distinct
		/// count and then empties it. For example, views of 1, 2, 1, 3 report 3.
		/// </summary>
		readonly List<int> observedPositionSlotIds = new List<int>();
		
		private Canvas canvas;
		private List<PlayerResultStats> gameEndStats;
		private sbyte unlockSlotId;
		
		public GameOverController()
		{
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();

			// Wired once per initialization. Continuing without reward, discarding and claiming
			// all end in OnBackToLobby.
			View.OnMatchOverAnimationCompleted += OnMatchOverAnimationCompleted;
			View.OnClaimRewardByCurrency += ClaimRewardByCurrency;
			View.OnClaimRewardByVideo += ClaimRewardByVideo;
			View.OnRequetingProfile += RequestProfile;
			View.OnRequestContinueWithoutReward += OnBackToLobby;
			View.OnDiscardReward += OnBackToLobby;
			View.OnClaimRewardClickedEvent += OnBackToLobby;
			View.OnRequestBonusPopupEvent += OnRequestBonusPopup;
			View.OnCurrentPositionChanged += pos =>
			{
				// Positions reported while the intro sequence plays are ignored, so only slots the
				// player moved to are counted.
				if (!View.IsPlayingIntroSequence)
					observedPositionSlotIds.Add(pos);
			};
			View.OnLeveledUpAnimationEvent += () => { PopupController<FishSetLeveledUpPopupController>.Instance.Show(Singleton<FishCollectionService>.Instance.SelectedFishSet); };

			View.OnShareVideoClickedEvent += OnRequestShareVideo;
			View.OnShareImageClickedEvent += OnRequestShareImage;

			Singleton<EveryplayService>.Instance.OnThumbnailTextureReadyEvent += OnThumbnailTextureReady;

			MonoSingleton<ServiceBackButton>.Instance.OnAndroidBackButtonClickedEvent += OnAndroidBackClicked;

			gameEndStats = new List<PlayerResultStats>();

			// Starts hidden. Because the list is still empty here, this first Disable sends the
			// analytics event with 0 and raises OnClosedGameOverEvent.
			Disable();
		}

		public void Enable() 
		{
			IsShowing = true;

			Singleton<GameController>.Instance.ResetEvolutionProgressBar();
			Singleton<GameContinueController>.Instance.HideGameContinue();
			MonoSingleton<AudioService>.Instance.StopLoopSound(Sound.AmbientWave);
			View.ShowGameOver(true);

			// Every Enable call counts one game played, so enabling twice for one match counts it
			// twice.
			Singleton<PlayerGameDataService>.Instance.AddGamePlayedCount();

			if (OnShowGameOverEvent != null)
			{
				OnShowGameOverEvent();
			}
		}

		public void Disable() 
		{
			IsShowing = false;
			View.ShowGameOver(false);
			// Distinct() collapses repeat visits before counting, and the list is cleared right
			// after so the next match starts from zero.
			Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.GAME_RESULTS_PLAYERS_VIEWED_COUNT,observedPositionSlotIds.Distinct().Count());
			observedPositionSlotIds.Clear();
			if (OnClosedGameOverEvent != null)
			{
				OnClosedGameOverEvent();
			}
		}

		public void ShowGameOver(SM_DEATH_MATCH_END packet) 
		{
			DeathMatchEndEntry[] results = packet.result;
			// Cleared first so a repeated call does not append to the previous match's rows.
			gameEndStats.Clear();
			var hasRankUpAnimation = false;

			View.SetVideoButton(MonoSingleton<EatMe.Ads.AdsService>.Instance.RewardableVideoAdReady);

			int i = 0;
			foreach (var result in results) 
			{
				// Incremented before use, so entries are numbered from 1 in packet order. Every
				// entry gets the local WorldService fish level and experience.
				i++;
				PlayerResultStats stats = new PlayerResultStats(i, result, MonoSingleton<WorldService>.Instance.FishLevel, MonoSingleton<WorldService>.Instance.FishExp);

				if(stats.IsMyPlayer)
				{
					// Only the local player's entry sets up the rank-up and experience data. If
					// several were flagged, the last one decides hasRankUpAnimation.
					hasRankUpAnimation = SetupMyPlayerStats(packet, stats);
				}

				gameEndStats.Add(stats);
			}

			View.GenerateResults(gameEndStats);

			FishBowlRarity? fishBowlRarity = null;
			bool allowrewardByVideo = false;

			// A slot of -1 means no bowl was rewarded, and coin-reward analytics are sent instead.
			if(packet.rewardedFishBlowSlot != -1)
			{
				fishBowlRarity = Singleton<FishBowlService>.Instance.GetBowlRarityForSlot(packet.rewardedFishBlowSlot);
				var rewardedFishBowl = Singleton<FishBowlService>.Instance.GetFishBowl(packet.rewardedFishBlowSlot);
				Debug.Log("fish bowl rarity: " + fishBowlRarity);
				// Slots above 3 or below 0 count as free. The analytics value joins the rarity
				// with "True" or "False", e.g. a COMMON bowl in slot 4 gives "COMMONTrue".
				var isFreeBowl = packet.rewardedFishBlowSlot > 3 || packet.rewardedFishBlowSlot < 0;
				Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.GAME_RESULT_REWARDED_FISH_BOWL, fishBowlRarity + isFreeBowl.ToString());
				// The video offer needs all three conditions: no coins were awarded, the bowl
				// allows video unlocking, and an ad is loaded.
				allowrewardByVideo = packet.coinReward == 0 && rewardedFishBowl.CanUnlockedByVideo && MonoSingleton<EatMe.Ads.AdsService>.Instance.RewardableVideoAdReady;
			}
			else
			{
				Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.GAME_RESULT_REWARDED_COIN, packet.coinReward);
			}
			var diamondForBowl = packet.rewardedFishBlowSlot != -1 ? Singleton<FishBowlService>.Instance.GetCostToForceOpen(packet.rewardedFishBlowSlot) : 0;
			// A swap is offered only for VideoFishBowlId and only when some lowest-rarity slot
			// exists (id above -1).
			var canSwap = packet.rewardedFishBlowSlot == VideoFishBowlId ? Singleton<FishBowlService>.Instance.GetLowestRaritySlotIdFromReward() > -1 : false;
			// Limit minus watched, e.g. 5 − 2 = 3. This goes negative if the watched count exceeds
			// the limit.
			var remainingVideo = MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.WATCH_VIDEO_LIMIT) - packet.videoWatchedCount;

			View.UpdatePlayerStats(fishBowlRarity, packet.rewardedFishBlowSlot, packet.coinReward, diamondForBowl, allowrewardByVideo, canSwap, remainingVideo);

			// When a rank-up animation is pending, StartScreen is called from the leaderboard
			// callback instead.
			if(!hasRankUpAnimation)
				View.StartScreen();
		}

		/// <summary>
		/// Returns true when a tournament rank was stored before the game (-1, the default, means
		/// none). In that case it requests the tournament leaderboard and finishes the stats when
		/// it loads. The rank change is old rank minus new position, so 10 → 7 gives 3.
		/// </summary>
		private bool SetupMyPlayerStats(SM_DEATH_MATCH_END packet, PlayerResultStats stats)
		{
			var rankBeforeGame = int.Parse(MonoSingleton<ConfigService>.Instance.GetPlayerPref(ConfigNames.TOURNAMENT_LAST_RANKING, -1));
			var hasRankUpAnimation = rankBeforeGame != -1;

			if(hasRankUpAnimation)
			{
				// Declared null first so the lambda can refer to itself and unsubscribe after its
				// first call, making it run once.
				Action<SM_LEADERBOARD> onLeaderbordLoaded = null;
				Singleton<LeaderboardService>.Instance.TryShowLeaderboard(ClientLeaderboardType.TOURAMENT);
				onLeaderbordLoaded = leaderboardData =>
				{
					stats.UpdateRankUpInfo(leaderboardData.currentPlayerPoints, (rankBeforeGame - leaderboardData.currentPlayerPosition));
					View.StartScreen();
					Singleton<LeaderboardService>.Instance.OnLeaderboardLoadedEvent -= onLeaderbordLoaded;
				};
				Singleton<LeaderboardService>.Instance.OnLeaderboardLoadedEvent += onLeaderbordLoaded;
			}

			// Experience parts are passed in a fixed order: evolution, food, kills, kill streaks.
			stats.InitExpData(new[]
			{
				packet.evoExp,
				packet.foodExp,
				packet.killsExp,
				packet.killStreaksExp
			});

			return hasRankUpAnimation;
		}

		private void OnMatchOverAnimationCompleted()
		{
			// The world is cleared only after the results animation finishes. The share-video
			// button then follows whether a recording exists.
			MonoSingleton<WorldService>.Instance.ClearGame();

			if(OnMatchOverAnimationCompletedEvent != null)
			{
				OnMatchOverAnimationCompletedEvent();
			}

			View.UpdateShareVideoEnable(Singleton<EveryplayService>.Instance.HasVideoRecorded);
		}

		public void OnBackToLobby()
		{
			Debug.Log("BACK TO LOBBY");
			// Resets achievement counters and switches to lobby music. Disable then sends the
			// viewed-count analytics and the closed event before WorldService returns to the
			// lobby.
			MonoSingleton<EatMe.Achievement.AchievementService>.Instance.ResetCounters();
			MonoSingleton<AudioService>.Instance.PlaySoundBGLoop(Sound.Lobby);
			Disable();
			MonoSingleton<WorldService>.Instance.BackToLobby();
		}

		public void ShareImage()
		{
			// Waiting for the end of the frame lets the frame finish rendering before ReadPixels
			// copies the screen.
			MonoSingleton<UnityTaskManager>.Instance.StartWaitForEndOfFrame(StartShareImage);
		}

		private void StartShareImage()
		{
			// Copies the whole screen into an RGB texture without mipmaps, then shares it as PNG
			// bytes.
			Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			tex.Apply();

			Share.ShareImage(tex.EncodeToPNG(), "Come play and eat me! https://download.example/play");
			Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.SHARE_RESULTS_SCREEN);
		}

		private void ClaimRewardByCurrency(sbyte slotId)
		{
			// The cost is looked up from the slot again at click time rather than taken from what
			// the view showed.
			var diamondCost = Singleton<FishBowlService>.Instance.GetCostToForceOpen(slotId);

			if(Singleton<PlayerGameDataService>.Instance.EnoughPremiumCurrency(diamondCost))
			{
				Singleton<ServiceGameOver>.Instance.UnlockFishBowlForceFully(slotId);
				Singleton<AnalyticsService>.Instance.SendClientEventWithFloatValue(ClientAnalyticEvent.GAME_RESULT_OPEN_FISHBOWL_BY_CURRENCY,diamondCost);
				OnBackToLobby();
			}
			else
			{
				// Both texts fill the diamond currency name into localized templates. The button
				// reads "Ok" on WebGL, but it still calls ShowBuyShellPopup, which opens nothing
				// when the shop is unsupported.
				var title = string.Format(LanguageManager.Instance.GetTextValue("NotEnoughTitle"), LanguageManager.Instance.GetTextValue(CurrencyType.DIAMOND.ToString()));
				var msg = string.Format(LanguageManager.Instance.GetTextValue("NotEnoughMsg"), LanguageManager.Instance.GetTextValue(CurrencyType.DIAMOND.ToString()));
				string button = Application.platform == RuntimePlatform.WebGLPlayer ? LanguageManager.Instance.GetTextValue("Button_Ok") : LanguageManager.Instance.GetTextValue("Shop");

				PopupController<GenericPopupController>.Instance.ShowMessage(title, msg, button, ShowBuyShellPopup);
			}
		}

		private void ShowBuyShellPopup()
		{
			if (ShopService.IsShopSupported)
			{
			    MonoSingleton<PopupManager>.Instance.Open<ShellPurchasePopupController>();
				PopupController<ShellPurchasePopupController>.Instance.ShowShellPurchase();
			}
		}

		private void ClaimRewardByVideo(sbyte slotId)
		{
			Debug.Log("trying to unlock bowl by watching ad:" + slotId);
			// Kept for OnVideoAdComplete. If no ad is ready, nothing else happens here, but the
			// analytics event is still sent.
			unlockSlotId = slotId;

			if (MonoSingleton<EatMe.Ads.AdsService>.Instance.RewardableVideoAdReady) 
			{
				MonoSingleton<EatMe.Ads.AdsService>.Instance.ShowRewardableVideoAd(OnVideoAdComplete);
			}
			Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.GAME_RESULT_OPEN_FISHBOWL_BY_VIDEO);
		}

		private void RequestProfile(long id)
		{
			Singleton<ServiceGameOver>.Instance.RequestProfile(id);
		}

		private void OnVideoAdComplete() 
		{
			Debug.Log("on video ad completed ");
			// If the video slot holds a common bowl, the chosen slot is unlocked through the video
			// path. Otherwise the lowest-rarity rewarded slot is swapped. Either way the stored
			// slot resets to -1 and the screen returns to the lobby.
			if (Singleton<FishBowlService>.Instance.GetBowlRarityForSlot(VideoFishBowlId) == FishBowlRarity.COMMON) 
			{
				Singleton<ServiceGameOver>.Instance.UnlockFishBowlForceFully(unlockSlotId, true);
			} 
			else 
			{
				Singleton<ServiceGameOver>.Instance.SwapFishBowl(Singleton<FishBowlService>.Instance.GetLowestRaritySlotIdFromReward());
			}

			unlockSlotId = -1;
			OnBackToLobby();
		}

		private void OnRequestBonusPopup()
		{
			PopupController<BonusPopupController>.Instance.ShowBonusPopup(Singleton<FishCollectionService>.Instance.SelectedFishSet.GetBonuses());
		}

		private void OnThumbnailTextureReady(Texture2D tex)
		{
			View.UpdateShareImage(tex);
		}

		private void OnRequestShareVideo()
		{
			Singleton<EveryplayService>.Instance.ShareVideo();
		}

		private void OnRequestShareImage()
		{
			Singleton<EveryplayService>.Instance.ShareImage();
		}

		private void OnAndroidBackClicked()
		{
			View.OnAndroidBackClicked();
		}

		
	}
}
