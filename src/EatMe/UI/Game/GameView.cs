/*
 * Drives the in-game HUD: score, match timer, coin counter, evolution bar, leaderboard, and the
 * split and skill buttons. A controller subscribes to the click events and supplies the CanSplit
 * and CanPoop predicates, which Update polls every frame to enable or disable the buttons.
 * Visibility goes through a CanvasGroup in SetActive, which also runs Enable or Disable. In the
 * Windows editor, the mouse and space bar replace the on-screen buttons. Skill use runs a
 * two-stage display: an effect-time countdown, then a cooldown fill, after which the button is
 * enabled again.
 */
using System.Collections;
using Calleza.Enums;
using Calleza.Packets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util.TaskManager;
using EatMe.Analytics;
using EatMe.Achievement;
using EatMe.GameState;
using BranoVex.Util;
using EatMe.Scripts.Util;
using EatMe.FishCollection;
using EatMe.Skills;
using System;
using SkillType = EatMe.Skills.SkillType;

namespace EatMe.UI.Game
{
	public class GameView : MonoBehaviour, IGameView, IView
	{
		/// <summary>
		/// Minutes and seconds with two digits each; 125 seconds gives "02:05".
		/// </summary>
		private const string TIMER_FORMAT = "{0:00}:{1:00}";

		public Text Score;
		public TextMeshProUGUI CoinsCount;
		public TextMeshProUGUI TimerText;
		public Button ButtonSplit;
		public Button ButtonPoop;
		public Image ButtonSkillImage;
		public Image ButtonSplitImage;
		public CanvasGroup NewHighscore;
		public ControllerCoinFly CoinFlyPrefab;
		public Transform CoinFlyAnimationDestination;
		public RectTransform SplitButtonHolderLeft;
		public RectTransform SkillButtonHolderLeft;
		public RectTransform SplitButtonHolderRight;
		public RectTransform SkillButtonHolderRight;

		public AEvolutionProgressBarView evolutionBarView;
		public SkillButtonEffectTimeView effectTimeView;

		// this canvasGroup is used to hide this game view object from UI while
		// the game is not playing at all.
		public CanvasGroup canvasGroup;

		public GameLeaderboardView leaderboardView;

		private Coroutine cooldownCoroutine;
		private Image cooldownImage;
		private DigitAnimation CoinCountAnimation;
		private Vector3 localScaleTimeText;
		private ToggleSkillButtonEffect toggleSkillEffect;
		private ActiveSkillButtonEffect activeSkillEffect;
		private EffectSolarFlare _effectSolarFlare;
		private RectTransform poopButtonRect;
		private RectTransform splitButtonRect;
		private long previousCoinCount = 0;
		private long currentCoinValue = 0;
		private bool coinAnimPathDirection = true;
		private BranoVex.Util.TaskManager.Task solarFlareRemoveTask;
		private int currentScore;
		private int highScore;

		#region IGameView members

		public bool IsSkillTimerRunning { get { return effectTimeView.IsSkillTimerRunning; } }
		public bool IsCoolingDown { get { return cooldownCoroutine != null; } }

		public event Action OnClickSplitEvent;
		public event Action OnClickPoopEvent;
		public event Func<bool> CanSplit;
		public event Func<bool> CanPoop;
		public event Action OnRequestTakeThumbnailEvent;


		/// <summary>
		/// Compares the current score with the high score that Enable reads from PlayerPrefs.
		/// </summary>
		private bool isNewScore
		{
			get {
				return currentScore > highScore;
			}
		}

		#endregion IGameView members

		private void Awake()
		{
			// In the Windows editor the buttons are only visual. They are made non-interactive,
			// moved aside and given their key hints, and Update fires the clicks from the mouse
			// and space bar instead of onClick listeners.
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				ButtonPoop.interactable = false;
				ButtonSplit.interactable = false;

				ButtonPoop.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50, 15);
				ButtonSplit.GetComponent<RectTransform>().anchoredPosition = new Vector2(190, 90);

				ButtonPoop.transform.Find("Mouse Key").gameObject.SetActive(true);
				ButtonSplit.transform.Find("Space Key").gameObject.SetActive(true);
			}
			else
			{
				ButtonSplit.onClick.AddListener(OnClickSplit);
				ButtonPoop.onClick.AddListener(OnClickPoop);
			}

			CoinCountAnimation = CoinsCount.gameObject.AddComponent<DigitAnimation>();
			// The cooldown overlay must be the second child (index 1) of the skill button, so
			// reordering that hierarchy breaks this lookup.
			cooldownImage = ButtonPoop.transform.GetChild(1).GetComponent<Image>();
			// Stores the original scale so UpdateTimer can restore it after PlayTimerAnimation
			// enlarges the text.
			localScaleTimeText = TimerText.transform.localScale;
			// Passing true includes inactive children, which is needed because both effect objects
			// start hidden.
			toggleSkillEffect = ButtonPoop.GetComponentInChildren<ToggleSkillButtonEffect>(true);
			activeSkillEffect = ButtonPoop.GetComponentInChildren<ActiveSkillButtonEffect>(true);
			_effectSolarFlare = GetComponentInChildren<EffectSolarFlare>(true);
			splitButtonRect = ButtonSplit.GetComponent<RectTransform>();
			poopButtonRect = ButtonPoop.GetComponent<RectTransform>();

			AnnouncmentController[] controllers = GetAnnouncmentControllers();
			foreach(AnnouncmentController controller in controllers) {
				// Each finished announcement raises OnRequestTakeThumbnailEvent.
				controller.OnShowAnnouncmentComplete += OnRequestTakeThumbnail;
			}

			// Starting hidden also runs Disable, which resets the skill button and the solar
			// effect.
			SetActive(false);
		}

		private void OnRequestTakeThumbnail()
		{
			if (OnRequestTakeThumbnailEvent != null)
			{
				OnRequestTakeThumbnailEvent();
			}
		}

		private void Update()
		{
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				// The poop click fires only when a CanPoop handler exists and returns true.
				if (Input.GetMouseButtonDown(0) && CanPoop != null && CanPoop())
				{
					OnClickPoop();
				}

				if (Input.GetKeyDown(KeyCode.Space) && CanSplit != null && CanSplit())
				{
					OnClickSplit();
				}
			}

			// In the lobby the canvas is forced hidden every frame, even after SetActive(true),
			// without running Disable.
			if (Singleton<GameStateService>.Instance.CurrentState == Calleza.Enums.GameState.LOBBY)
			{
				canvasGroup.alpha = 0;
				canvasGroup.interactable = false;
				canvasGroup.blocksRaycasts = false;
			}

			UpdateSplitButton();
			UpdatePooButton();
		}

		public void UpdateCoins(int coin)
		{
			// The first value only sets a baseline. Later calls report the difference, so 50
			// followed by 70 reports 20 to the achievements. While the stored count is zero, no
			// difference is reported.
			if(previousCoinCount > 0) {
				currentCoinValue = coin - previousCoinCount;
				MonoSingleton<AchievementService>.Instance.UpdateCoinCount((int)currentCoinValue);
			}
			// Animates the shown number to the new value over 0.25 seconds.
			CoinCountAnimation.ValueTo(coin, 0.25f);
			previousCoinCount = coin;
		}

		private void Enable()
		{
			// PlayerPrefs returns 0 when this key has never been saved.
			highScore = PlayerPrefs.GetInt ("gameover_highscore");
			NewHighscore.alpha = 0;
			leaderboardView.Enable();
		}

		private void Disable()
		{
			if(solarFlareRemoveTask != null) {
				solarFlareRemoveTask.Cancel();
				solarFlareRemoveTask = null;
			}

			// Enabling the skill button stops the effect timer and any cooldown, and clears the
			// overlay.
			StatusSkillButton(true, 0, 0);
			RemoveSolarEffect(0);
		}

		public void UpdateEvolutionnTooltip()
		{
			evolutionBarView.UpdateTooltipVisible();
		}

		public void UpdateEvolutionProgressBar(int foodCount)
		{
			if(evolutionBarView.IsActive)
			{
				evolutionBarView.UpdateProgressBar(foodCount);
			}
		}

		public void UpdateControlUIType(bool isLeftHanded)
		{
			// In the editor the buttons keep the positions set in Awake.
			if (Application.platform == RuntimePlatform.WindowsEditor)
				return;
			
			poopButtonRect.position = isLeftHanded ? SkillButtonHolderLeft.position : SkillButtonHolderRight.position;
			splitButtonRect.position = isLeftHanded ? SplitButtonHolderLeft.position : SplitButtonHolderRight.position;
		}

		public void UpdateEvolutionBarFishSetData(FishSet fishSet)
		{
			evolutionBarView.SetFishData(fishSet, false);
			UpdateEvolutionnTooltip();
		}

		public void ResetEvolutionProgressBar()
		{
			evolutionBarView.ResetProgressBar();
		}

		public void ResetScore()
		{
			currentScore = 0;
			UpdateScore(currentScore, false);
		}

		public void UpdateScore(int score, bool isFirstGame)
		{
			currentScore = score;
			Score.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("game_score"), currentScore);

			if (isNewScore && !isFirstGame)
			{
				// The label's alpha follows a sine of time, so it blinks as new scores arrive,
				// repeating about every 1.26 seconds.
				NewHighscore.alpha = Mathf.Sin (Time.time * 5f);
			}
		}

		public void UpdateTimer(int time)
		{
			// Restores the normal scale and colour, cancelling the look left by
			// PlayTimerAnimation.
			TimerText.transform.localScale = localScaleTimeText;
			TimerText.color = Color.white;
			TimerText.text = string.Format(TIMER_FORMAT, time / 60, time % 60);
		}

		public void PlayTimerAnimation()
		{
			TimerText.color = Color.red;
			// Triples the text size in red, then shrinks it back to the stored scale over 0.25
			// seconds.
			TimerText.transform.localScale = localScaleTimeText*3.0f;
			iTween.ScaleTo(TimerText.gameObject, localScaleTimeText, 0.25f);
		}

		public void ShowCoinFlyingAnimation(int coins, Vector3 startPosition)
		{
			// Spawns one coin per unit of the count. Each coin gets its own random offset and a
			// random delay of 1 to 199 in the task manager's units. Because position is declared
			// inside the loop, each lambda captures its own value.
			while(coins > 0)
			{
				// Each insideUnitCircle call draws a new point, so x and y come from two separate
				// samples, each within -1 to 1.
				var position = new Vector3(startPosition.x + UnityEngine.Random.insideUnitCircle.x, 
					startPosition.y + UnityEngine.Random.insideUnitCircle.y, startPosition.z);

				MonoSingleton<UnityTaskManager>.Instance.AddTask(() => StartCoinFly(position), UnityEngine.Random.Range(1, 200));
				--coins;
			}
		}

		public AnnouncmentController[] GetAnnouncmentControllers()
		{
			return GetComponentsInChildren<AnnouncmentController>(true);
		}

		public void SetToggleSkillStatus(bool _enabled)
		{
			if (_enabled)
			{
				toggleSkillEffect.StartEffect();
			}
			else
			{
				toggleSkillEffect.StopEffect();
			}
		}

		public void SetActiveSkillStatus(bool _enabled)
		{
			if (_enabled)
			{
				activeSkillEffect.StartEffect();
			}
			else
			{
				activeSkillEffect.StopEffect();
			}
		}

		public void SetEffectTimeSkillStatus(bool _enabled, float effectTimeInSec = 0)
		{
			if (_enabled)
			{
				UnityEngine.Debug.LogFormat("==== SetEffectTimeSkillStatus : {0}", effectTimeInSec);
				effectTimeView.StartEffect(effectTimeInSec);
			}
			else
			{
				effectTimeView.StopEffect();
			}
		}

		public void PlaySolarFlareAnimation(float totalDuration) {
			// Cancels any removal still pending, so an earlier flare cannot remove this one early.
			if (solarFlareRemoveTask != null && !solarFlareRemoveTask.IsCancelled) {
				solarFlareRemoveTask.Cancel();
				solarFlareRemoveTask = null;
			}

			if(_effectSolarFlare !=  null)
			{
				float animationDuration = 0.5f;
				float removeAnimationDuration = 0.5f;
				_effectSolarFlare.StartEffect(animationDuration);
				// The delay lets the fade-out end at totalDuration. For example, totalDuration 3
				// gives (3 - 0.5 - 0.5) × 1000 = 2000.
				solarFlareRemoveTask = MonoSingleton<UnityTaskManager>.Instance.AddTask(() => RemoveSolarEffect(removeAnimationDuration), (long)((totalDuration - animationDuration - removeAnimationDuration)*1000));
			}

		}

		public void UpdateSkillButton(SkillType skill)
		{
			ButtonSkillImage.sprite = ResourcesService.Instance.GetSkillIconSprite(SkillUtil.ClientToServerSkillType(skill));
			// A new skill starts with an empty cooldown overlay.
			cooldownImage.fillAmount = 0;
		}

		/// <summary>
		/// Shows the skill button cooldown.
		/// </summary>
		/// <param name="cooldown">Cooldown.</param>
		/// <param name="delay">No skillEffect countdown time.</param>
		public void StatusSkillButton(bool _enabled, float cooldown = 0f, float delay = 0f)
		{
			// Disabling first shows the effect countdown for delay seconds, then the cooldown.
			// While cooldownCoroutine is set, IsCoolingDown is true.
			if (!_enabled)
			{
				SetEffectTimeSkillStatus(true, delay);
				cooldownCoroutine = StartCoroutine(ShowSkillButtonCooldown(cooldown, delay));
			}
			else
			{
				SetEffectTimeSkillStatus(false, 0);
				// Enabling stops a running cooldown and empties its overlay.
				if (cooldownCoroutine != null)
				{
					StopCoroutine(cooldownCoroutine);
					cooldownCoroutine = null;
					cooldownImage.fillAmount = 0;
				}
			}
		}

        /// <summary>
        /// Hide Controller canvasGroup to show or hide.
        /// </summary>
        /// <param name="flag">if set to <c>true</c> [flag].</param>
        public void SetActive(bool flag)
        {
            canvasGroup.alpha = flag ? 1 : 0;
            canvasGroup.interactable = flag;
            canvasGroup.blocksRaycasts = flag;

			if(flag) {
				Enable();
			}
			else {
				Disable();
			}
        }

		public void UpdateGameLeaderboard(SM_WORLD_LEADERBOARD packet) {
			leaderboardView.RefreshLeaderboard(packet);
		}

		private IEnumerator ShowSkillButtonCooldown(float cooldownInSeconds, float delayInSec)
		{
			// Without an overlay image, the button is enabled again at once.
			if(cooldownImage != null)
			{
				cooldownImage.fillAmount = 1;
				float timepast = 0;
				// The overlay stays full while the effect countdown runs for delayInSec. After
				// that the countdown view is hidden.
				yield return new WaitForSeconds(delayInSec);
				SetEffectTimeSkillStatus(false, 0);
				while (cooldownImage.fillAmount > 0)
				{
					yield return new WaitForEndOfFrame();
					timepast += Time.deltaTime;
					// With a 4-second cooldown and 1 second passed, the fill is 0.75. The loop
					// ends once the fill reaches 0, which Image.fillAmount does not go below.
					cooldownImage.fillAmount = (cooldownInSeconds - timepast) / cooldownInSeconds;
				}
			}
			// Enabling the button clears cooldownCoroutine, so IsCoolingDown turns false.
			StatusSkillButton(true, 0, 0);
		}

		protected void OnClickSplit()
		{
			if (OnClickSplitEvent != null)
			{
				OnClickSplitEvent();
			}
		}

		protected void OnClickPoop()
		{
			if (OnClickPoopEvent != null)
			{
				OnClickPoopEvent();
			}
		}

		protected void RemoveSolarEffect(float duration)
		{
			_effectSolarFlare.RemoveEffect(duration);
		}

		protected void UpdateSplitButton()
		{
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				return;
			}

			// Outside the editor, this calls CanSplit directly, so a handler must be subscribed
			// before the first Update.
			ButtonSplit.interactable = CanSplit();
			ButtonSplitImage.color = ButtonSplit.interactable ? ButtonSplit.colors.normalColor : ButtonSplit.colors.disabledColor;
		}

		protected void UpdatePooButton()
		{
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				return;
			}

			// The skill button also stays clickable while the toggle effect pulses or the active
			// skill is running, even when CanPoop returns false.
			ButtonPoop.interactable = CanPoop() || toggleSkillEffect.IsToggleActive || activeSkillEffect.IsSkillActivated;
			ButtonSkillImage.color = ButtonPoop.interactable ? ButtonPoop.colors.normalColor : ButtonPoop.colors.disabledColor;
		}

		protected void StartCoinFly(Vector3 startPosition)
		{
			var coin = Instantiate(CoinFlyPrefab);
			// The coin is parented under the destination, so flying to local zero brings it to the
			// destination.
			coin.transform.SetParent(CoinFlyAnimationDestination.transform);
			coin.transform.position = startPosition;
			coin.transform.localScale = Vector3.one;
			coin.StartFlying(coin.transform.localPosition, Vector3.zero, coinAnimPathDirection);
			// Flips the path flag, so successive coins get alternating values.
			coinAnimPathDirection = !coinAnimPathDirection;
		}
	}
}
