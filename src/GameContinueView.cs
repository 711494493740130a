/*
 * View for the continue screen: it localizes its labels on Awake and re-raises button clicks as C#
 * events that the controller subscribes to. Reform switches between the deathmatch and survival
 * layouts by toggling two canvas groups. Show activates the GameObject, showing the statistics
 * panel only when respawn is allowed and always hiding the timer. Setters format rank, kills,
 * survival time, respawn cost and countdown. UpdateTimer swaps the statistics panel for the
 * end-of-match timer and pulses its text.
 */
using UnityEngine;
using UnityEngine.UI;

using BranoVex.Util;
using BranoVex.InAppPurchase;
using EatMe.UI;
using Calleza.Enums;
using EatMe.Analytics;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Character;
using EatMe.Scripts;
using BranoVex.Util.TaskManager;
using EatMe.FishCollection;
using EatMe.Util;
using EatMe.UI.Game;
using TMPro;

public class GameContinueView : MonoBehaviour, IView {
    /// <summary>
    /// Two zero-padded fields, minutes then seconds, filled by SetSurvivalTime.
    /// </summary>
    private const string TIMER_FORMAT = "{0:00}:{1:00}";

    public CanvasGroup DeathmatchCanvasGroup;
    public CanvasGroup SurvivalCanvasGroup;

    public Text SubjectLabel;  // Deathmatch
    public Text rankText;  // survival
    public TMPro.TextMeshProUGUI rankNumText;
    public Text killsText;  // survival
    public TMPro.TextMeshProUGUI killsNumText;

    public Text SurvivalTimeLabel;  // survival
    public TMPro.TextMeshProUGUI SurvivalTimeValue;  // survival
        
    public Text RespawnNowText;  // Deathmatch
    public TMPro.TextMeshProUGUI RespawnNowCost;  // Deathmatch
    public Text RespawnText;  // Deathmatch
    public TMPro.TextMeshProUGUI RespawnTimeText;  // Deathmatch
    public Text GameEndsInText;
    public TMPro.TextMeshProUGUI TimerText;  // Deathmatch
    public Button RespawnButton;  // Deathmatch
    public GameObject StatisticsView;

    public GameObject timerView;  // Deathmatch
        
    public Button ShareButton;
    public Text ShareButtonLabel;
    public Button PlayAgainButton;  // survival
    public Text PlayAgainButtonLabel;  // survival
    public Button BackButton;  // survival
    public Text BackButtonLabel;  // survival
    public event System.Action OnRespawnNowClickedEvent;
    public event System.Action ShareButtonClicked;
    public event System.Action PlayAgainButtonClicked;
    public event System.Action BackButtonClicked;

    /// <summary>
    /// Mirrors the last flag passed to Show, and the controller reads it through its own IsShowing.
    /// </summary>
    public bool IsShowing {
        get;
        private set;
    }

    private void Awake() {
        Localization();
        RespawnButton.onClick.AddListener(OnRespawnNowClicked);
        ShareButton.onClick.AddListener(OnShareButtonClicked);
        PlayAgainButton.onClick.AddListener(OnPlayAgainButtonClicked);
        BackButton.onClick.AddListener(OnBackButtonClicked);
    }

    private void Localization() {
        RespawnNowText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GameContinue_RespawnNow");
        killsText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GameContinue_Kills");
        RespawnText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GameContinue_RespawnIn");
        rankText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Rank");
        GameEndsInText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GameContinue_GamesEndIn");
        SubjectLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GameContinue_FinalResult");
        SurvivalTimeLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GameContinue_SurvivalTime");

        ShareButtonLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GameContinue_Share");
        PlayAgainButtonLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GameContinue_PlayAgain");
        BackButtonLabel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("GameContinue_Back");
    }

    /// <summary>
    /// These context menu entries let each layout be previewed from the inspector.
    /// </summary>
    [ContextMenu("Reform Deathmatch")]
    private void Reform_Deathmatch()
    {
        Reform(GameType.DEATH_MATCH);
    }

    [ContextMenu("Reform Survival")]
    private void Reform_Survival()
    {
        Reform(GameType.PRACTICE);
    }

    /// <summary>
    /// Hides through alpha and input flags rather than SetActive, so both layout objects stay
    /// active.
    /// </summary>
    private void SetActive(CanvasGroup canvas, bool flag)
    {
        canvas.alpha = flag ? 1 : 0;
        canvas.interactable = flag;
        canvas.blocksRaycasts = flag;
    }

    public void Reform(GameType type)
    {
        // Every type other than PRACTICE, including TOURNAMENT, gets the deathmatch layout.
        SetActive(DeathmatchCanvasGroup, type == GameType.PRACTICE ? false : true);
        SetActive(SurvivalCanvasGroup, type == GameType.PRACTICE ? true : false);
    }

    /// <summary>
    /// The statistics panel shows only when flag and ableRespawn are both true. The timer view is
    /// hidden on every call and comes back only through UpdateTimer. Show(false) hides everything,
    /// since ableRespawn defaults to false.
    /// </summary>
    public void Show(bool flag, bool ableRespawn = false) {
        IsShowing = flag;                
        gameObject.SetActive(flag);
        var isAbleToRespawn = flag && ableRespawn;
        StatisticsView.SetActive(isAbleToRespawn);
        timerView.SetActive(false);
        if (isAbleToRespawn) {
            ShowRespawnView();
        }
    }

    protected void ShowRespawnView() {
        FishSet set = Singleton<FishCollectionService>.Instance.GetSelectedFish();
        BranoVex.Util.Debug.LogFormat("Show GameContinue : {0} with skin {1}", (FishType)set.FishId, set.ActiveSkinId);
        // reset.
        Singleton<GameController>.Instance.SetEffectTimeSkillStatus(false, 0f);
    }

    public void SetRespawnNowCost(int cost, bool hasEnoughCoin) {
        RespawnButton.interactable = hasEnoughCoin;
        // With enough coins, a cost of 50 shows "50 <sprite=0>" in white with the button enabled.
        // Without enough, the localized out-of-coins text shows in red and the button is disabled.
        RespawnNowCost.text = hasEnoughCoin ? string.Format("{0} <sprite=0>", cost) : SmartLocalization.LanguageManager.Instance.GetTextValue("GameContinue_OutOfCoins");
        RespawnNowCost.color = hasEnoughCoin ? Color.white : Color.red;
    }

    private void OnRespawnNowClicked() {
        // The null checks ignore clicks that have no subscribers.
        if (OnRespawnNowClickedEvent != null) {
            OnRespawnNowClickedEvent();
        }
    }

    private void OnShareButtonClicked() {
        if (ShareButtonClicked != null) {
            ShareButtonClicked();
        }
    }

    private void OnPlayAgainButtonClicked() {
        if (PlayAgainButtonClicked != null) {
            PlayAgainButtonClicked();
        }
    }

    private void OnBackButtonClicked() {
        if (BackButtonClicked != null) {
            BackButtonClicked();
        }
    }

    public void SetRespawnTime(float timeInSec) {
        // Rounds to whole seconds, for example 4.6 shows "5" and 0.4 shows "0".
        RespawnTimeText.text = string.Format("{0:0}", timeInSec);
    }

    public void SetSurvivalTime(int time)
    {
        // For example, 125 seconds becomes 125 / 60 = 2 and 125 % 60 = 5, giving "02:05".
        SurvivalTimeValue.text = string.Format(TIMER_FORMAT, time / 60, time % 60);
    }

    public void SetRank(short rank)
    {
        // Pads to two digits, so 3 shows "03" and 12 shows "12".
        rankNumText.text = string.Format("{0:00}", rank);
    }

    public void SetKills(short kills)
    {
        killsNumText.text = string.Format("{0:00}", kills);
    }

    public void UpdateTimer(int time) {
        // The end-of-match timer replaces the statistics panel in the same space.
        if(StatisticsView.activeSelf)
        {
            StatisticsView.SetActive(false);
        }

        TimerText.text = time.ToString("0");

        if (isActiveAndEnabled) {
            if (!timerView.gameObject.activeSelf) {
                timerView.SetActive(true);
            }
            // Each tick snaps the text to three times its size and tweens it back to normal over
            // 0.25 s. Stopping the previous tween first makes each tick restart the pulse from
            // full size.
            TimerText.transform.localScale = Vector3.one * 3;
            iTween.Stop(TimerText.gameObject);
            iTween.ScaleTo(TimerText.gameObject, Vector3.one, 0.25f);
        }
    }
}
