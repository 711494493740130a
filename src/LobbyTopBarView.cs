/*
 * Runs the lobby top bar with two classes. LobbyTopBarView turns button clicks into events and
 * animates the coin and shell counters. LobbyTopBarController, a MonoSingleton on the same
 * GameObject, listens to those events. It gates the coin and diamond shop buttons on games played,
 * shows and closes the info bubble, and forwards the remaining clicks as its own events. Other
 * code pushes currency, trophy and name values in through the controller, which passes them to the
 * view. When a coin or shell total rises, the view waits until the end of the frame and until no
 * popup is showing. It then plays a flying icon animation and counts the label up to the new
 * total; a drop is written to the label at once.
 */
using EatMe.Popup;
using EatMe.Scripts.Util;
using EatMe.UI.Bubble;
using BranoVex.Util;
using SmartLocalization;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

public class LobbyTopBarController : MonoSingleton<LobbyTopBarController>
{
    public event Action OnCoinClickedEvent;
    public event Action OnDiamondClickedEvent;
    public event Action OnSettingClickedEvent;
    public event Action OnPlayerNameClickedEvent;
    public event Action OnTrophyClickedEvent;

    protected LobbyTopBarView view;

    protected override void Awake()
    {
        base.Awake();

        // A LobbyTopBarView must be on the same GameObject; every later call to view depends on
        // this lookup.
        view = GetComponent<LobbyTopBarView>();
        view.OnCoinClickedEvent += OnCoinClicked;
        view.OnDiamondClickedEvent += OnDiamondClicked;
        view.OnSettingClickedEvent += OnSettingClicked;
        view.OnPlayerNameClickedEvent += OnPlayerNameClicked;
        view.OnTrophyClickedEvent += OnTrophyClicked;

        view.OnCoinIconClickedEvent += OnCoinIconClicked;
        view.OnShellIconClickedEvent += OnShellIconClicked;

        // Keeps the displayed name in step with each player info update.
        Singleton<EatMe.GameData.PlayerGameDataService>.Instance.OnPlayerInfoUpdated += UpdateName;
    }

    /// <summary>
    /// Hides the bubble on the first press of the primary mouse button after it opened, wherever
    /// that press lands.
    /// </summary>
    private IEnumerator CloseBubbleOnTapAnyWhere()
    {
        // Skips the current frame so the click that opened the bubble is not taken as the closing
        // tap.
        yield return null;

        while (!Input.GetMouseButtonDown(0))
        {
            yield return null;
        }

        view.ShowBubble(false);
    }

    private void OnCoinIconClicked()
    {
        // Before raising this event, the view has already loaded the coin bubble data, and it sets
        // the bubble text after this handler returns.
        view.ShowBubble(true);
        // Each open starts a new coroutine; any earlier ones still waiting also close the bubble
        // on the same next press.
        StartCoroutine(CloseBubbleOnTapAnyWhere());
    }

    private void OnShellIconClicked()
    {
        view.ShowBubble(true);
        StartCoroutine(CloseBubbleOnTapAnyWhere());
    }

    private void OnTrophyClicked()
    {
        if (OnTrophyClickedEvent != null)
        {
            OnTrophyClickedEvent();
        }
        // Unlike the coin and shell icons, a trophy click raises its own event before the bubble
        // is shown.
        view.ShowBubble(true);
        StartCoroutine(CloseBubbleOnTapAnyWhere());
    }

    private void OnSettingClicked()
    {
        if (OnSettingClickedEvent != null)
        {
            OnSettingClickedEvent();
        }
    }

    /// <summary>
    /// Compares games played against the BATTLE_COUNT_TO_UNLOCK_SHOP config. When the shop is still
    /// locked, it also shows a shop tooltip built from the given bubble data and the number of
    /// battles still needed. For example, with 5 required and 3 played it shows 2 and returns
    /// false.
    /// </summary>
    private bool IsShopUnlocked(EatMe.UI.Bubble.BubbleMsgViewData data)
    {
        var battleCountToUnlockShop = MonoSingleton<EatMe.Config.ConfigService>.Instance.GetConfigInt(EatMe.Config.ConfigNames.BATTLE_COUNT_TO_UNLOCK_SHOP);
        var playedBattles = EatMe.Scripts.GameData.GameDataContainer.PlayerData.PlayerStats.gamesPlayed;
        var isUnlocked = playedBattles >= battleCountToUnlockShop;

        if(!isUnlocked)
        {
            var battleLeftToUnlockShop = battleCountToUnlockShop - playedBattles;
            Singleton<EatMe.Tutorial.TooltipService>.Instance.ShowTooltip(
                    new EatMe.Tutorial.LobbyTutorialAction(
                            EatMe.Tutorial.LobbyTutorialActionType.TOOLTIP,
                            data,
                           EatMe.Tutorial.LobbyTutorialState.PAGE_SHOP_TOOLTIP,
                           null,
                           null,
                           battleLeftToUnlockShop
                           ),
                    null);
        }

        return isUnlocked;
    }

    private void OnCoinClicked()
    {
        // The unlock check runs first, so a locked shop shows its tooltip even when nothing
        // subscribes to the event.
        if (IsShopUnlocked(view.CoinBubbleData) && OnCoinClickedEvent != null)
        {
            OnCoinClickedEvent();
        }
    }

    private void OnDiamondClicked()
    {
        if(IsShopUnlocked(view.ShellBubbleData) && OnDiamondClickedEvent != null)
        {
            OnDiamondClickedEvent();
        }
    }

    private void OnPlayerNameClicked()
    {
        if(OnPlayerNameClickedEvent != null)
        {
            OnPlayerNameClickedEvent();
        }
    }

    public void UpdateName()
    {
        view.SetPlayerName(EatMe.Scripts.GameData.GameDataContainer.PlayerData.Name);
    }

    public void UpdatePlayerCoin(long coin)
    {
        view.SetCoin((int)coin);
    }

    public void UpdatePremiumCurrency(long premiumCurrency)
    {
        view.SetDiamond(premiumCurrency);
    }

    public void UpdateTrophies(int trophies)
    {
        view.SetTrophy(trophies);
    }

    public void SetActive(bool flag)
    {
        view.SetActive(flag);
    }
}

public class LobbyTopBarView : MonoBehaviour
{
    public event Action OnSettingClickedEvent;
    public event Action OnCoinClickedEvent;
    public event Action OnDiamondClickedEvent;
    public event Action OnPlayerNameClickedEvent;
    public event Action OnTrophyClickedEvent;

    public event Action OnCoinIconClickedEvent;
    public event Action OnShellIconClickedEvent;

    /// <summary>
    /// Caps the icon count used for timing the count-up, so a gain of 25 takes as long as a gain of
    /// 10.
    /// </summary>
    private const int MaxFlyingCoinAndShell = 10;
    private const int NumOfEachIconRepresent = 10;
    /// <summary>
    /// Seconds the label waits after the flying animation starts before it begins counting.
    /// </summary>
    private const float animationTime = 0.5f;
    /// <summary>
    /// Seconds of count-up per icon; it is also the starting value of the count-up timer.
    /// </summary>
    private const float animationDelayTime = 0.125f;

	/// <summary>
	/// One bubble shared by the trophy, coin and shell icons; each click re-initializes it with
	/// that icon's bubble data.
	/// </summary>
	protected BubbleMsgController bubbleMsg; 

    public CanvasGroup canvasGroup;

    public Text playerName;

    public TextMeshProUGUI trophyText;
    public TextMeshProUGUI coinText;
    public TextMeshProUGUI diamondText;

    public Button setting;
    public Button coinPlus;
    public Button diamondPlus;
    public Button playerNameBtn;
    public Button trophyBtn;

    public Button CoinIconBtn;
    public Button ShellIconBtn;

    public BubbleMsgViewData TrophyBubbleData;
    public BubbleMsgViewData CoinBubbleData;
    public BubbleMsgViewData ShellBubbleData;

    public Image[] ShopPlusImages;

    private Transform targetTrans;

    /// <summary>
    /// currCoins is the value on the label, lastCoins the newest total received and coinDiff the
    /// pending gain; the shell fields below mirror these.
    /// </summary>
    private int currCoins;
    private int lastCoins;
    private int coinDiff;

    private int currShells;
    private int lastShells;
	private int shellDiff;

    /// <summary>
    /// True while a gain waits to animate. It is cleared when the count-up starts, so
    /// OnAllPopupClosed does not replay it.
    /// </summary>
    private bool startCoinAnim;
    private bool startShellAnim;

    /// <summary>
    /// The first SetCoin or SetDiamond call only records the value and never animates.
    /// </summary>
    private bool coinInited;
    private bool shellInited;

    private void Awake()
    {
        setting.onClick.AddListener(OnSettingClicked);
        coinPlus.onClick.AddListener(OnCoinClicked);
        diamondPlus.onClick.AddListener(OnDiamondClicked);
        playerNameBtn.onClick.AddListener(OnPlayerNameClicked);
        trophyBtn.onClick.AddListener(OnTrophyClicked);

        CoinIconBtn.onClick.AddListener(OnCoinIconClicked);
        ShellIconBtn.onClick.AddListener(OnShellIconClicked);

        bubbleMsg = new BubbleMsgController(TrophyBubbleData);

        // When the last popup closes, any gain held back by an open popup gets its animation.
        PopupManager.Instance.OnAllPopupClosed += OnAllPopupClosed;

        foreach(var plusImage in ShopPlusImages)
        {
            // The plus icons show only where the shop is supported.
            plusImage.gameObject.SetActive(EatMe.Shop.ShopService.IsShopSupported);
        }
    }

    private void Start()
    {
        // Moves the bubble under the top bar's parent and to the front, then hides it until a
        // click shows it.
        bubbleMsg.SetParent(transform.parent);
        bubbleMsg.BringToFront();
        bubbleMsg.Show(false);
    }

    private void OnCoinIconClicked()
    {
        bubbleMsg.Init(CoinBubbleData);

        if (OnCoinIconClickedEvent != null)
        {
            OnCoinIconClickedEvent();
        }
        bubbleMsg.SetText(LanguageManager.Instance.GetTextValue("TopBarBubbleMsg_Coin"));
    }

    private void OnShellIconClicked()
    {
        bubbleMsg.Init(ShellBubbleData);

        if (OnShellIconClickedEvent != null)
        {
            OnShellIconClickedEvent();
        }

        bubbleMsg.SetText(LanguageManager.Instance.GetTextValue("TopBarBubbleMsg_Shell"));
    }

    private void OnTrophyClicked()
    {
        bubbleMsg.Init(TrophyBubbleData);

        if (OnTrophyClickedEvent != null)
        {
            OnTrophyClickedEvent();
        }
        bubbleMsg.SetText(LanguageManager.Instance.GetTextValue("TopBarBubbleMsg_Trophy"));
    }

    private void OnSettingClicked()
    {
        if(OnSettingClickedEvent != null)
        {
            OnSettingClickedEvent();
        }
    }

    private void OnCoinClicked()
    {
        if (OnCoinClickedEvent != null)
        {
            OnCoinClickedEvent();
        }
    }

    private void OnDiamondClicked()
    {
        // Without shop support, the diamond plus button behaves like a shell icon tap and shows
        // the shell bubble.
        if(EatMe.Shop.ShopService.IsShopSupported)
        {
            if (OnDiamondClickedEvent != null)
            {
                OnDiamondClickedEvent();
            }
        }
        else
        {
            OnShellIconClicked();
        }
    }

    private void OnPlayerNameClicked()
    {
        if (OnPlayerNameClickedEvent != null)
        {
            OnPlayerNameClickedEvent();
        }
    }

    public void SetActive(bool flag)
    {
        // Hides the bar through transparency and blocked input rather than deactivating the
        // GameObject, so its coroutines, such as a running count-up, keep going.
        canvasGroup.alpha = flag ? 1 : 0;
        canvasGroup.interactable = flag;
        canvasGroup.blocksRaycasts = flag;
    }

    public void SetPlayerName(string name)
    {
        Debug.LogFormat("Topbar SetPlayerName : {0} >> {1}", playerName.text, name);
        playerName.text = name;
    }

    public void SetTrophy(int trophy)
    {
        trophyText.text = trophy.ToString();
    }

    public void SetCoin(int coin)
    {
        // Example: the label shows 100 and SetCoin(130) arrives, so coinDiff is 30, lastCoins
        // becomes 130 and the animation is queued. A following SetCoin(90) gives a negative diff,
        // clears the flag and writes 90 directly.
        if(!coinInited)
        {
            lastCoins = currCoins = coin;
            coinDiff = 0;
            coinInited = true;
        }
        else
        {
            // The diff is taken against the last total received, not the label. After gains to 120
            // and then 130 within one frame, coinDiff is 10, while the count-up still runs from
            // the label's 100 up to lastCoins.
            coinDiff = coin - lastCoins;
            lastCoins = coin;
            startCoinAnim = coinDiff > 0;
        }

        if (!startCoinAnim)
        {
            SetCoinText(coin);
            return;
        }

        // Deferred to the end of the frame. If a popup is showing then, nothing runs until
        // OnAllPopupClosed.
        StartCoroutine(WaitForEndOfFrame(StartCoinAnimation));
    }

    public void SetDiamond(long diamond)
    {
        SetDiamond((int)diamond);
    }

    protected void SetDiamond(int diamond)
    {
        if(!shellInited)
        {
            lastShells = currShells = diamond;
            shellDiff = 0;
            shellInited = true;
        }
        else
        {
			shellDiff = diamond - lastShells;
            lastShells = diamond;
            startShellAnim = shellDiff > 0;
        }

        if (!startShellAnim)
        {
            SetShellText(diamond);
            return;
        }

        StartCoroutine(WaitForEndOfFrame(StartShellAnimation));
    }

    public void ShowBubble(bool flag)
    {
        bubbleMsg.Show(flag);
    }

    private void StartShellAnimation()
    {
        // Acts only if a gain is still pending, since OnAllPopupClosed calls both start methods
        // unconditionally.
        if (startShellAnim)
        {
            MonoSingleton<CoinShellAnimMgr>.Instance.StartShells(diamondText.transform);
            StartCoroutine(DelayUpdateShellText());
        }
    }

    private void StartCoinAnimation()
    {
        if (startCoinAnim)
        {
            MonoSingleton<CoinShellAnimMgr>.Instance.StartCoins(coinText.transform);
            StartCoroutine(DelayUpdateCoinText());
        }
    }

    private void SetCoinText(int coin)
    {
        currCoins = coin;
        coinText.text = coin.ToString();
    }

    private void SetShellText(int shell)
    {
        currShells = shell;
        diamondText.text = shell.ToString();
    }

    private IEnumerator DelayUpdateCoinText()
    {
        yield return new WaitForSeconds(animationTime);

        var startcoin = (float)currCoins;
        var coin = (float)currCoins;
        // For a gain of 3, time is 3 × 0.125 = 0.375 s and the timer starts at 0.125, so the
        // count-up lasts about 0.25 s; any gain of 10 or more lasts about 1.125 s.
        var time = Mathf.Min(coinDiff, MaxFlyingCoinAndShell) * animationDelayTime;
        var timer = animationDelayTime;
        var ratio = 0f;
        

        // Cleared before the loop, so a gain arriving during the count-up queues its own
        // animation; lastCoins is read every frame, so this loop also heads for the newer total.
        coinDiff = 0;
        startCoinAnim = false;

        do
        {
            timer += Time.deltaTime;
            ratio = timer / time;
            // Mathf.Lerp clamps the ratio at 1, so the last frame lands exactly on lastCoins;
            // FloorToInt rounds the values in between down.
            coin = Mathf.Lerp(startcoin, lastCoins, ratio);
            SetCoinText(Mathf.FloorToInt(coin));
            yield return null;
        }
        while (timer < time);
    }

    private IEnumerator DelayUpdateShellText()
    {
        yield return new WaitForSeconds(animationTime);

        // Same timing and count-up as the coin version, applied to shells.
        var startShell = (float)currShells;
        var shell = (float)currShells;
        var time = Mathf.Min(shellDiff, MaxFlyingCoinAndShell) * animationDelayTime;
        var timer = animationDelayTime;
        var ratio = 0f;

        shellDiff = 0;
        startShellAnim = false;

        do
        {
            timer += Time.deltaTime;
            ratio = timer / time;
            shell = Mathf.Lerp(startShell, lastShells, ratio);
            SetShellText(Mathf.FloorToInt(shell));
            yield return null;
        }
        while (timer < time);
    }

    private IEnumerator WaitForEndOfFrame(Action callback)
    {
        yield return new WaitForEndOfFrame();

        // Drops the callback while a popup shows; the pending flag stays set, so OnAllPopupClosed
        // can start the animation later.
        if (!PopupManager.Instance.HasAnyPopupShowing)
        {
            callback();
        }
    }

    private void OnAllPopupClosed()
    {
        StartCoinAnimation();
        StartShellAnimation();
    }
}
