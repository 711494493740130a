/*
 * Drives the end-of-match results screen in three stages: a match-over caption animation, a
 * horizontally snapping row of per-player result cards, and the reward popup flow. GenerateResults
 * builds the cards and records one snap point per card. ShowGameOver(true) then starts the
 * AnimateMatchOverText coroutine, which steps the view through the top ranks to the local player's
 * card and plays medal particles for a top-three finish. Update, drags and the arrow buttons all
 * move ScreensContainer toward a snap point and keep currentPos in sync, raising
 * OnCurrentPositionChanged. SetupButtons or UpdatePlayerStats decide whether Continue opens the
 * reward popup, and the popup's choices are passed outward as events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Calleza.Enums;
using EatMe.Ads;
using EatMe.Scripts.Util;
using EatMe.UI.Loading;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using EatMe.UI.Lobby_2_0;
using Debug = BranoVex.Util.Debug;

namespace EatMe.GameOver
{
	public class GameOverView : MonoBehaviour, IView
	{
		#region Variables
		
		public Transform ScreensContainer;
		public CanvasGroup canvasGroup;
		private RectTransform contentRect;
		/// <summary>
		/// Number of result cards from the last GenerateResults call; it sizes the content and
		/// spreads the normalized scroll positions.
		/// </summary>
		int Screens;
		int StartingScreen;
		/// <summary>
		/// Index of the local player's card, set only when a result has IsMyPlayer, so otherwise it
		/// keeps its previous value. It picks the medal effect and sets how far the intro sequence
		/// steps.
		/// </summary>
		int MyPosition;

		List<ResultContentView> ContentControllerList = new List<ResultContentView>();
		/// <summary>
		/// Snap points: ScreensContainer's local position while the scroll rect showed card i.
		/// Index i matches the card index and the order of ContentControllerList.
		/// </summary>
		List<Vector3> positionsList;

		public ScrollRect scrollRect;

		public Transform scrollCenter;
		public GameObject ResultObject;
		public PlayerStatsRewardView PlayerStatsView;
		public GameOverRewardPopupView RewardPopupView;
		
		private Vector3 lerpTarget;
		/// <summary>
		/// True while Update is easing the container toward lerpTarget; cleared once the container
		/// is within 0.001 units or when a drag begins.
		/// </summary>
		private bool lerp;
		private int currentPos;
		private int prevPos;

		private float xPos;
		private GameObject prefab;

		public GameObject CenterNameObject;
		public Text CenterUserName;
		
		public Text ContinueButtonText;
		public Button ContinueButton;
		public GameStatsSubView GameStatsSubView;
		public GameOverAnimationSubView GameOverAnimationSubView;
		public Text GameOverText;
		public Transform AnimationStartPosition;
		public Transform AnimationEndPosition;
		public GameObject GoldEffectPrefab;
		public GameObject SilverEffectPrefab;
		public GameObject BronzeEffectPrefab;
		public GameObject DragBlockerImage;
		
		private MedalEffects GoldEffect;
		private MedalEffects SilverEffect;
		private MedalEffects BronzeEffect;
		
		private Transform UIParticalCamera;
		
		private Vector3 AnimationMidPosition;
		private Hashtable tweenOptions;

		/// <summary>
		/// A slot equal to this value marks a reward as locked in SetupButtons, and this value is
		/// sent with the currency and video claim events.
		/// </summary>
		private sbyte unlockNowSlot = 4;
		private bool canUnlockByVideo;
		
		private string unlockNowString;
		private string watchVideoString;
		private string slotsFullString;
		private string discardString;
		private string fishBowlLostString;
		private string claimString;
		
		private bool hasReward;
		private bool isFromLobby;
		public SharePanelView ShareButton;

		public Button LeftArrowBtn;
		public Button RightArrowBtn;
		public Button ScreenButton;
        public bool IsPlayingIntroSequence;

        private float TextFlyDuration = 0.5f;
        private float TextStayDuration = 1f;
        private float RibbonAnimationDelay = 0.5f;
        private float RibbonAnimationDuration = 1f;
        private float RibbonParticleDuration = 3f;
        /// <summary>
        /// Set by the full-screen button; the intro coroutine reads it between steps to drop its
        /// remaining waits and jump to the local player's card.
        /// </summary>
        private bool isSkipped;


        public event Action<int> OnCurrentPositionChanged;
		public event Action OnRequestBonusPopupEvent;
		public event Action OnClaimRewardClickedEvent;
		public event Action OnMatchOverAnimationCompleted;
        public event Action OnDiscardReward;
        /// <summary>
        /// Subscriptions pass straight through to PlayerStatsView, so that field must be assigned
        /// before anyone subscribes.
        /// </summary>
        public event Action OnLeveledUpAnimationEvent {
            add {
                PlayerStatsView.OnLeveledUpAnimationEvent += value;

            }

            remove {
                PlayerStatsView.OnLeveledUpAnimationEvent -= value;
            }
        }

        public event Action<sbyte> OnClaimRewardByCurrency;
        public event Action<sbyte> OnClaimRewardByVideo;
        public event Action<long> OnRequetingProfile;
        public event Action OnRequestContinueWithoutReward;

		public event Action OnShareVideoClickedEvent;
		public event Action OnShareImageClickedEvent;

        public bool IsShowingSharePopup {
            get {
                return this.ShareButton.IsShowingSharePopup;
            }
        }

		#endregion Variables

        /// <summary>
        /// Showing starts the intro and refreshes the video button from the ad service. Hiding
        /// stops the medal effects, detaches the cards' listeners and hides all three sub-views.
        /// </summary>
        public void ShowGameOver(bool flag)
        {
            this.SetActive(flag);
            if (flag)
            {
                ShowMatchOverAnimation();
                SetVideoButton(MonoSingleton<AdsService>.Instance.RewardableVideoAdReady);

            } else
            {
                Clear();
                GameStatsSubView.SetActive(false);
                GameOverAnimationSubView.SetActive(false);
                PlayerStatsView.SetActive(false);
            }
        }

		#region Initialization
		private void Awake() {

			// With inertia off, a released drag stops where it is and only DragEnd's snap ease
			// moves the content.
			scrollRect.inertia = false;
			lerp = false;
			contentRect = ScreensContainer.GetComponent<RectTransform>();
            GameStatsSubView.SetActive(false);
			AnimationMidPosition = GameOverText.transform.localPosition;
			ShareButton.OnShareVideoClickedEvent += OnShareVideoClicked;
			ShareButton.OnShareImageClickedEvent += OnShareImageClicked;
			LeftArrowBtn.onClick.AddListener(OnLeftArrowClicked);
			RightArrowBtn.onClick.AddListener(OnRightArrowClicked);
			ScreenButton.onClick.AddListener(OnSkipAnimationClicked);
			iTween.Init(GameOverText.gameObject);

			// The options table is built once; AnimateMatchOverText swaps only its "position"
			// entry between the two moves.
			tweenOptions = new Hashtable();
			tweenOptions.Add("isLocal", true);
			tweenOptions.Add("time", TextFlyDuration);
			tweenOptions.Add("position", AnimationMidPosition);
            tweenOptions.Add("easetype", iTween.EaseType.easeInOutBack);
			UIParticalCamera = MonoSingleton<ControllerParticleCamera>.Instance.CameraTransform;
			InitLocalisation();
			RewardPopupView.OnRequestCliamEvent += OnClaimRewardClicked;
			RewardPopupView.OnRequestUnlockNowEvent += OnUnlockBtnClicked;
			RewardPopupView.OnRequestDiscardEvent += OnDiscardClicked;

			// Passes PlayerStatsView's bonus request outward; the null check skips it when nobody
			// listens.
			this.PlayerStatsView.OnRequestBonusPopupEvent += () => { 

				if (OnRequestBonusPopupEvent != null) {
					OnRequestBonusPopupEvent();
				}
			};

			// The center caption follows whichever player's stats the stats view last showed.
			this.PlayerStatsView.OnStatsRewardViewUpdated += (PlayerResultStats stats) => {
				CenterUserName.text = stats.Name;
			};

			DragBlockerImage.SetActive (false);
			ContinueButton.onClick.AddListener (OnContinueClicked);
		}

		private void Start()
		{
			SetVideoButton(MonoSingleton<AdsService>.Instance.RewardableVideoAdReady);
		}

		private void InitLocalisation()
		{
			RewardPopupView.Localization();
		}
		#endregion Initialization

		#region Scrolling Management
		// Update is called once per frame
		void Update() {
			// Each frame closes 10 × deltaTime of the remaining gap, about a sixth at 60 fps, so
			// the motion slows as it nears the target; the 0.001 threshold ends the ease.
			if (lerp) {
				this.ScreensContainer.localPosition = Vector3.Lerp(this.ScreensContainer.localPosition, lerpTarget, 10.0f * Time.deltaTime);

				if (Vector3.Distance(ScreensContainer.localPosition, lerpTarget) < 0.001f) {
					lerp = false;
				}

                // Card distances are refreshed on every frame of the ease, including the last one.
                this.CalculateDistanceAndUpdatePosition();
			}
		}

		/// <summary>
		/// Sets currentPos and the snap target, and raises OnCurrentPositionChanged even when the
		/// index is unchanged. The cards (registered in GenerateResults), the arrows, DragEnd and
		/// the intro all call it; pos must be a valid index into positionsList.
		/// </summary>
		public void UpdatePosition(int pos)
		{
			lerp = true;
			currentPos = pos;

			if (positionsList != null) {
				lerpTarget = positionsList[currentPos];
			} else {
				Debug.Log ("GameOver Position list is NULL");
			}
			if (OnCurrentPositionChanged != null)
			{
				OnCurrentPositionChanged(currentPos);
			}
		}

		private void OnRequestProfile(long id) {
			Debug.Log("Requesting profile : " + id);
			OnRequetingProfile(id);
		}

		void OnLeftArrowClicked() {
			// The left arrow stops at the first card and the right arrow at the last.
			if (currentPos > 0) {
				currentPos--;
				UpdatePosition (currentPos);
			}
		}

		void OnRightArrowClicked() {
			if (currentPos < positionsList.Count - 1) {
				currentPos++;
				UpdatePosition (currentPos);
			}
		}

        void OnSkipAnimationClicked() {
            this.isSkipped = true;
            ScreenButton.gameObject.SetActive(false);
        }

		/// <summary>
		/// FindClosestFrom picks the nearest snap point and sets currentPos; UpdatePosition then
		/// restarts the ease toward it and notifies listeners.
		/// </summary>
		public void DragEnd() {
			if (scrollRect.horizontal) {
			
				lerp = true;
				lerpTarget = FindClosestFrom (ScreensContainer.localPosition, positionsList);
				
				UpdatePosition (currentPos);
			}
		}

		public void OnDrag()
		{
			// Stopping the ease keeps Update from pulling against the finger, while currentPos
			// still tracks the nearest card during the drag.
			lerp = false;
			lerpTarget = FindClosestFrom(ScreensContainer.localPosition, positionsList);
			this.CalculateDistanceAndUpdatePosition();
		}
		#endregion Scrolling Management

		#region Generating Content

		public void GenerateResults(List<PlayerResultStats> results)
		{
            this.HideRewardPopup();
            this.IsPlayingIntroSequence = true;
			this.Clear();
			this.Screens = results.Count;

			// Content width grows by 225 units per extra card; for example, 5 results give a width
			// of 900.
			contentRect.sizeDelta = new Vector2((Screens - 1) * 225, 0);

			// The pivot's x is half the center marker's width, taken as a fraction of the content
			// width.
			contentRect.pivot = new Vector2(scrollCenter.GetComponent<RectTransform>().rect.width * 0.5f / contentRect.rect.width, 0.5f);
			positionsList = new List<Vector3>();
			if (Screens > 0)
			{
				for (int i = 0; i < Screens; i++)
				{
					// Scrolls to card i's normalized position (0, 0.25, 0.5, 0.75 and 1 for five
					// cards), then records where that leaves the container as card i's snap point.
					scrollRect.horizontalNormalizedPosition = i / (float)(Screens - 1);
					ResultContentView controller = this.GetResultContentView();
					controller.RegisterListeners(this.UpdatePosition, this.PlayerStatsView, this.OnRequestProfile);
					// The earlier Clear removed the previous run's subscriptions, so each view is
					// subscribed once per run.
					this.OnCurrentPositionChanged += controller.OnPositionChanged;
					controller.SetParameters(i, results[i]);
					positionsList.Add(this.ScreensContainer.localPosition);

					if (results[i].IsMyPlayer)
					{
						MyPosition = i;
                        // Only the local player's card plays the stats animation.
                        controller.PlayStatsAnimation();
					}
					StartingScreen = 0;

				}
			}
            // Resets the skip state and shows the full-screen skip button for the new intro.
            this.isSkipped = false;
            ScreenButton.gameObject.SetActive(true);

        }

        /// <summary>
        /// Reuses the first pooled view whose IsUsed is false; otherwise it instantiates
        /// ResultObject under the container and adds it to the pool, so the pool only grows.
        /// </summary>
        private ResultContentView GetResultContentView()
        {
            var resultContainter = ContentControllerList.FirstOrDefault(resultView => !resultView.IsUsed);
            
            if (resultContainter == null)
            {
                GameObject go = Instantiate(ResultObject);
                go.transform.SetParent(this.ScreensContainer);
                go.transform.GetComponent<RectTransform>().sizeDelta = Vector2.one;
                resultContainter = go.GetComponent<ResultContentView>();
                ContentControllerList.Add(resultContainter);
            }
            return resultContainter;
        }

		#endregion Generating Content

        #region particles Handling

		/// <summary>
		/// Plays the gold, silver or bronze effect when the local player's card index is 0, 1 or 2;
		/// other ranks get no effect. Each effect is created on first need under the particle
		/// camera, 10 units ahead locally, and reused afterwards.
		/// </summary>
		private void OnShowGameOverStatsSubView()
		{
			GameObject Partical = null;
			if(MyPosition == 0)
			{
				if(GoldEffect == null)
				{
					Partical = Instantiate(GoldEffectPrefab);
					Partical.transform.SetParent(UIParticalCamera);
					Partical.transform.localPosition = new Vector3(0, 0, 10);
					GoldEffect = Partical.GetComponent<MedalEffects>();
				}
				GoldEffect.PlayActive(true);
			} 
			if(MyPosition == 1)
			{
				if(SilverEffect == null)
				{
					Partical = Instantiate(SilverEffectPrefab);
					Partical.transform.SetParent(UIParticalCamera);
					Partical.transform.localPosition = new Vector3(0, 0, 10);
					SilverEffect = Partical.GetComponent<MedalEffects>();
				}
				SilverEffect.PlayActive(true);
			} 
			if(MyPosition == 2)
			{
				if(BronzeEffect == null)
				{
					Partical = Instantiate(BronzeEffectPrefab);
					Partical.transform.SetParent(UIParticalCamera);
					Partical.transform.localPosition = new Vector3(0, 0, 10);
					BronzeEffect = Partical.GetComponent<MedalEffects>();
				}
				BronzeEffect.PlayActive(true);
			}
		}

        /// <summary>
        /// Indexes the pool by currentPos, which relies on the pool's order matching the card
        /// index.
        /// </summary>
        private void PlayFishAniamtion() {
            this.ContentControllerList[this.currentPos].PlayFishAnimation();
        }

		#endregion particles Handling
		
		#region Scroll Animation

        /// <summary>
        /// The intro starts zoomed to 1.2, and SetupNormalRankAnimation eases it back to 1 over one
        /// second.
        /// </summary>
        private void SetupTop3Animation() {
            scrollRect.transform.localScale = Vector3.one * 1.2f;
			
        }

        private void SetupNormalRankAnimation() {
			iTween.ScaleTo(scrollRect.gameObject, iTween.Hash("scale", Vector3.one * 1.0f, "easetype", iTween.EaseType.linear, "time", 1.0f));
        }
		#endregion Scroll Animation
		
		#region Cleanup

		/// <summary>
		/// Stops the medal effects and detaches every pooled view from position events and its own
		/// listeners; the views and positionsList stay in place.
		/// </summary>
		private void Clear()
		{
			if(GoldEffect != null)
			{
				GoldEffect.PlayActive(false);
			}
			if(SilverEffect != null)
			{
				SilverEffect.PlayActive(false);
			}
			if(BronzeEffect != null)
			{
				BronzeEffect.PlayActive(false);
			}

			ContentControllerList.ForEach(delegate(ResultContentView view)
			                              	{
			                              		this.OnCurrentPositionChanged -= view.OnPositionChanged;
			                              		view.DeregisterListeners();
			                              	});
		}

		#endregion Cleanup

		#region Utilities
		/// <summary>
		/// Saves the old index in prevPos, sets currentPos to the nearest snap point, and raises
		/// OnCurrentPositionChanged only if the index changed. Ties keep the lower index because
		/// the test is strict. An empty list returns Vector3.zero and leaves currentPos unchanged.
		/// </summary>
		private Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions)
		{
			Vector3 closest = Vector3.zero;

			float currentDistance = float.PositiveInfinity;

			prevPos = currentPos;

			for (int i = 0; i < positions.Count; i++)
			{
				if (Vector3.Distance(start, positions[i]) < currentDistance)
				{
					currentDistance = Vector3.Distance(start, positions[i]);
					closest = positions[i];
					currentPos = i;
				}
			}

			if (currentPos != prevPos)
			{
				if (OnCurrentPositionChanged != null)
				{
					OnCurrentPositionChanged(currentPos);
				}
			}

			return closest;
		}


		public void StartScreen()
		{
			// Use this in case of starting screen being different from 0.
			scrollRect.horizontalNormalizedPosition = ((StartingScreen - 1) / (float)(Screens - 1));
			prevPos = 0;
            this.CalculateDistanceAndUpdatePosition();
		}

        /// <summary>
        /// Gives each card its rounded distance from the container's current position to that
        /// card's snap point; the snapped card gets 0.
        /// </summary>
        private void CalculateDistanceAndUpdatePosition() {
			for (int i = 0; i < positionsList.Count; i++)
			{
                this.ContentControllerList[i].OnDistanceUpdated(Mathf.RoundToInt(Vector3.Distance(this.ScreensContainer.localPosition, positionsList[i])));
			}
		}

		private void OnClaimRewardClicked()
		{
			this.HideRewardPopup();
			if (OnClaimRewardClickedEvent != null)
			{
				OnClaimRewardClickedEvent();

			}
		}

		private void OnShareVideoClicked()
		{
			if (OnShareVideoClickedEvent != null)
			{
				OnShareVideoClickedEvent();
			}
		}

		private void OnShareImageClicked()
		{
			if (OnShareImageClickedEvent != null)
			{
				OnShareImageClickedEvent();
			}
		}

		#endregion Utilities

		
		#region setup game results

		/// <summary>
		/// A reward exists when a rarity is given or coins are positive, and it is locked when slot
		/// equals unlockNowSlot. With a reward, the arrows are hidden and Continue opens the popup.
		/// For example, rarity null with 0 coins means no reward: the arrows show and Continue
		/// moves on directly.
		/// </summary>
		public void SetupButtons(FishBowlRarity? rarity, sbyte slot, short coins, int ammountToOpen, bool canUnlockByVideo, bool swapAllowed, int noOfAds)
		{
			Debug.Log("SetupButtons : "+rarity + " coins : "+ coins + " amt : "+ ammountToOpen  + " video " + canUnlockByVideo);
			
			bool isLocked = slot == unlockNowSlot;
			this.hasReward = rarity != null || coins > 0  ;
            Debug.Log("HasReward111 : "+ this.hasReward);
			this.canUnlockByVideo = canUnlockByVideo;
			
			RewardPopupView.SetButtons(hasReward, isLocked,  canUnlockByVideo, ammountToOpen, swapAllowed, noOfAds);
			this.ContinueButton.gameObject.SetActive(true);
			LeftArrowBtn.gameObject.SetActive(!hasReward);
			RightArrowBtn.gameObject.SetActive(!hasReward);
		}

		public void SetVideoButton(bool available)
		{
			RewardPopupView.SetVideoButton(available);
		}

        private void ShowMatchOverAnimation()
        {
			// isFromLobby is true only when the game has loaded and the lobby is showing; in that
			// case the caption fly-in is skipped.
			this.isFromLobby = MonoSingleton<GameLoader>.Instance.GameLoaded && Singleton<LobbyController>.Instance.IsLobbyShowing;
			this.GameStatsSubView.SetActive (false);
			this.GameOverAnimationSubView.SetActive(true);
			this.StartCoroutine(this.AnimateMatchOverText());
        }

		/// <summary>
		/// Example trace with MyPosition 1 and no skip: card 0's fish plays, after 1 s the view
		/// moves to card 1, after 0.5 s its fish plays and the silver effect starts, after 1 s the
		/// zoom eases back, Continue appears and completion is raised, and 3 s later the effects
		/// stop.
		/// </summary>
		private IEnumerator AnimateMatchOverText()
		{
			if (!this.isFromLobby) {
				this.GameOverText.transform.localPosition = this.AnimationStartPosition.localPosition;
				this.tweenOptions ["position"] = this.AnimationMidPosition;
				iTween.MoveTo (this.GameOverText.gameObject, tweenOptions);
				// The wait covers the 0.5 s fly-in plus the 1 s hold before the fly-out.
				yield return new WaitForSeconds (this.TextFlyDuration + TextStayDuration);
				this.tweenOptions ["position"] = this.AnimationEndPosition.localPosition;
				iTween.MoveTo (this.GameOverText.gameObject, tweenOptions);
				yield return new WaitForSeconds (this.TextFlyDuration);
			}
			this.GameOverAnimationSubView.SetActive(false);
			this.GameStatsSubView.SetActive (true);
            this.PlayerStatsView.SetInitPosition();
			// Continue stays hidden for the whole sequence and reappears at its end.
			this.ContinueButton.gameObject.SetActive(false);
			SetupTop3Animation();
			UpdatePosition(StartingScreen);
			yield return new WaitForSeconds (0.5f);
			this.PlayFishAniamtion();
			// Skips are checked only between steps; a wait that has already started runs to its
			// end.
			if (!this.isSkipped) {
				yield return new WaitForSeconds (this.RibbonAnimationDuration);
			}
			if (MyPosition > 0 && !this.isSkipped)
			{
                this.UpdatePosition(1);

                yield return new WaitForSeconds(RibbonAnimationDelay);

                this.PlayFishAniamtion();
			}
			if (MyPosition > 1 && !this.isSkipped)
			{
                yield return new WaitForSeconds(RibbonAnimationDuration);
                this.UpdatePosition(2);

                yield return new WaitForSeconds(RibbonAnimationDelay);

                this.PlayFishAniamtion();
            }
            this.OnShowGameOverStatsSubView();

			if (!this.isSkipped) {
				yield return new WaitForSeconds (this.RibbonAnimationDuration);
			}
			this.SetupNormalRankAnimation();

			// Ranks past third, or a skipped intro, jump straight to the local player's card.
			if (MyPosition > 2 || this.isSkipped)
			{
                UpdatePosition(MyPosition);
                yield return new WaitForSeconds(RibbonAnimationDelay);

                PlayFishAniamtion();
            }
            this.ContinueButton.gameObject.SetActive(true);
            PlayerStatsView.PlaySlideInAnimation();
			if (OnMatchOverAnimationCompleted != null)
			{
				OnMatchOverAnimationCompleted();
			}
			// Completion is raised before the particle tail, so listeners act while the effects
			// still play.
			yield return new WaitForSeconds(RibbonParticleDuration);
			if(GoldEffect != null)
			{
				GoldEffect.PlayActive(false);
			}
			if(SilverEffect != null)
			{
				SilverEffect.PlayActive(false);
			}
			if(BronzeEffect != null)
			{
				BronzeEffect.PlayActive(false);
			}
            this.IsPlayingIntroSequence = false;
		}
		
		public void UpdateRewardData(FishBowlRarity? rarity, short coins)
		{
			// Slot 0 never equals unlockNowSlot, so the reward shows as unlocked, with no video
			// unlock, no swap and no ads.
			SetupButtons(rarity, 0, coins, 0, false, false, 0);
            this.RewardPopupView.SetRewardImage(rarity, coins);
		}
		
		public void OnRewardCliamed()
		{
		}
		
		#region update share functions
		
		public void UpdateShareImage(Texture2D tex)
		{
			ShareButton.UpdateImage(tex);
		}
		
		public void UpdateShareVideoEnable(bool isVideoReady)
		{
			ShareButton.UpdateShareButton(isVideoReady);
		}
		#endregion update share functions

		public void UpdatePlayerStats (FishBowlRarity? rarity, sbyte rewardedFishBlowSlot, short coins, int costToOpen,bool unlockByVideo, bool isSwapAllowed, int noOfAdsAvailable)
		{
			this.SetupButtons(rarity, rewardedFishBlowSlot, coins, costToOpen, unlockByVideo, isSwapAllowed, noOfAdsAvailable);
            this.RewardPopupView.SetRewardImage(rarity, coins);
		}

		#region Popup Management

        private void ShowRewardPopup()
        {
            RewardPopupView.SetActive(true);
        }

		private void HideRewardPopup() {
			RewardPopupView.SetActive(false);
		}
		
		private void DisableResult()
		{
			PlayerStatsView.gameObject.SetActive(false);
			contentRect.gameObject.SetActive(false);
			ContinueButton.gameObject.SetActive(false);
		}
		
		private void EnableResult()
		{
			PlayerStatsView.gameObject.SetActive(true);
			contentRect.gameObject.SetActive(true);
			ContinueButton.gameObject.SetActive(true);
		}
		
		private void OnUnlockBtnClicked (bool forceCurrency = false)
		{
			// Video is chosen when the last SetupButtons allowed it and the caller does not force
			// currency.
			if (this.canUnlockByVideo && !forceCurrency)
			{
				OnClaimByVideoClicked();
			}
			else
			{
				OnClaimByCurrencyClicked();
			}

			this.HideRewardPopup();
		}

		private void OnDiscardClicked()
		{
			if (OnDiscardReward != null)
			{
				OnDiscardReward();
			}
			
			this.HideRewardPopup();
		}

		private void OnClaimByCurrencyClicked()
		{
			if (OnClaimRewardByCurrency != null)
			{
				OnClaimRewardByCurrency(unlockNowSlot);
			}
			
			this.HideRewardPopup();
		}

		void OnClaimByVideoClicked()
		{
			if (OnClaimRewardByVideo != null)
			{
				OnClaimRewardByVideo(unlockNowSlot);
				
			}
			
			this.HideRewardPopup();
		}
		#endregion Popup Management
		
		
		#endregion setup game results
		void OnContinueClicked ()
		{
			// Continue opens the reward popup when SetupButtons found a reward; otherwise it asks
			// listeners to move on without one.
			if (this.hasReward) {
				this.ShowRewardPopup();
			} else if (this.OnRequestContinueWithoutReward != null) {
				this.OnRequestContinueWithoutReward();
			}
		}

		/// <summary>
		/// Hiding through the canvas group keeps the GameObject active, so Update and coroutines
		/// keep running.
		/// </summary>
		public void SetActive(bool flag)
		{
			this.canvasGroup.alpha = flag ? 1 : 0;
			this.canvasGroup.interactable = flag;
			this.canvasGroup.blocksRaycasts = flag;
		}

		public void OnAndroidBackClicked()
		{
			this.ShareButton.OnAndroidBackClicked();
		}
	}
}
