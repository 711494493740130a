/*
 * Drives the lobby's main play page. Clicks on its buttons become public events for an outside
 * controller. It shows the current fish's icon, level and experience. In Awake it spawns one fish
 * bowl slot per placeholder, each paired with a controller from FishBowlService. ShowPage
 * refreshes the page from player stats and the stored fish set each time it opens, and unloads the
 * fish icon when it closes. The tutorial system asks GetLobbyTutorialAction where each lobby
 * tutorial step should point, and UpdateFBSaleButton never lets the Facebook and sale buttons show
 * at the same time.
 */
using EatMe.Character;
using EatMe.FishBowl;
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.GameState;
using EatMe.Lobby;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.Tapjoy;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using BranoVex.Audio;
using BranoVex.Auth;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Mission;
using Debug = BranoVex.Util.Debug;

public class LobbyStartPlayPageView : MonoBehaviour, IGetLobbyTutorialAction
{
    public event Action OnPlayButtonClickedEvent;

    public event Action<bool> OnClickedConnectToFb;

    public event Action OnFishButtonClickedEvent;

    public event Action OnQuestClickedEvent;

    public event Action OnSaleClickedEvent;

    public event Action OnDailyRewardClickedEvent;

    public event Action OnGetFreeShellEvent;

    /// <summary>
    /// PlayerPrefs key read as an int. A value above zero hides the sale button and allows the
    /// Facebook button to show.
    /// </summary>
    private const string STARTERPACK_ID = "com.callezagames.starterpack";

    public FishBowlSlotView FishBowlSlotViewPrefab;

    public FishIcon fishIcon;

    public GameObject ProgressBarGroup;

    public GameObject UnlockReadyGroup;

    public Text UnlockReadyLabel;

    public GameObject CollectReadyGroup;

    public Text CollectReadyLabel;

    public Image fishExpFillAmount;

    public TextMeshProUGUI fishLevelText;

    public GameObject[] FishBowlSlotViewPlaceholders;

    public FacebookButtonView FacebookButton;

    public Button fishParentButton;

    public Button playButton;

    public ShellButtonView FreeShellButton;

    public QuestButtonView QuestButton;

    public TapjoySaleButtonView SaleButton;

    public DailyRewardButtonView DailyRewardButton;

    public GameObject NormalPlayButton;

    public GameObject DoubleCoinDayPlayButton;

    public BubbleMsgViewData playBubbleData;

    public BubbleMsgViewData fishBubbleData;

    public Image fishCollectionUpdateCount;

    public TextMeshProUGUI fishCollectionCountText;

    public GameObject playPratice;

    public GameObject praticeCountObject;

    public Text praticeText;

    public TextMeshProUGUI praticeCount;

    public RawImage tapToSwitchFishImage;

    /// <summary>
    /// Parallel to fishBlowSlotViews: the controller at index i drives the view at index i, and
    /// both arrays are filled in Awake.
    /// </summary>
    protected FishBowlSlotController[] fishBlowSlotControllers;

    protected FishBowlSlotView[] fishBlowSlotViews;

    /// <summary>
    /// Set once in Awake to 23:59:59 of the local day on which the page woke.
    /// </summary>
    private DateTime endDay;

    private FishSet fishSet;

    /// <summary>
    /// Guards PlayFishSound so the eat sound and animation play at most once for this page
    /// instance.
    /// </summary>
    private bool isFishSoundPlayed;

    /// <summary>
    /// Reads through fishSet, so SetFish must have run before anything uses this property.
    /// </summary>
    private FishType fishType
    {
        get
        {
            return fishSet.FishType;
        }
    }

    private void Awake()
    {
        playButton.onClick.AddListener(OnPlayButtonClicked);
        fishParentButton.onClick.AddListener(OnFishClicked);

        // On the WSAPlayerX86 platform the free shell button is hidden and never subscribed, so
        // OnGetFreeShellEvent cannot fire there.
        if (Application.platform == RuntimePlatform.WSAPlayerX86)
        {
            FreeShellButton.gameObject.SetActive(false);
        }
        else
        {
            FreeShellButton.OnShellButtonClickedEvent += OnFreeShellClicked;
        }
        QuestButton.OnQuestButtonClickedEvent += OnQuestButtonClicked;
        SaleButton.OnSaleButtonClickedEvent += OnSaleButtonClicked;
        DailyRewardButton.OnDailyRewardButtonClickedEvent += OnDailyRewardButtonClicked;

        // Recomputes the Facebook and sale buttons whenever the fish bowl reward popup closes, not
        // only when the page is shown.
        PopupController<FishBowlRewardPopupController>.Instance.OnFishBowlRewardPopupCloseEvent += UpdateFBSaleButton;

        // One view and one controller per placeholder; the slot index given to the service is the
        // placeholder's position in the array.
        fishBlowSlotViews = new FishBowlSlotView[FishBowlSlotViewPlaceholders.Count()];
        fishBlowSlotControllers = new FishBowlSlotController[FishBowlSlotViewPlaceholders.Count()];
        for (int i = 0; i < FishBowlSlotViewPlaceholders.Count(); ++i)
        {
            fishBlowSlotViews[i] = GameObjectUtil.InstantiatePrefabInChildren<FishBowlSlotView>(FishBowlSlotViewPlaceholders[i], FishBowlSlotViewPrefab);
            fishBlowSlotControllers[i] = Singleton<FishBowlService>.Instance.CreateFishBowlSlotController(i, fishBlowSlotViews[i]);
        }

        FacebookButton.OnFacebookButtonClickedEvent += OnClickFbChest;

        Debug.LogWarning("== TODO Localization of praticeText");
        fishCollectionUpdateCount.gameObject.SetActive(false);

        SetupEndDayDateTime();
    }

    private void SetupEndDayDateTime()
    {
        endDay = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
    }

    private void Start()
    {
        Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += PlayFishSound;
    }

    private void PlayFishSound()
    {
        // A loading finish outside the LOBBY state leaves isFishSoundPlayed false, so a later load
        // that ends in the lobby can still play it.
        if (!isFishSoundPlayed && Singleton<GameStateService>.Instance.CurrentState == Calleza.Enums.GameState.LOBBY)
        {
            // Passes PlayAnimationWithDelay to the task manager with a delay of 500 instead of
            // playing the sound and animation at once.
            MonoSingleton<UnityTaskManager>.Instance.AddTask(PlayAnimationWithDelay, 500);
            isFishSoundPlayed = true;
        }
    }

    private void PlayAnimationWithDelay()
    {
        // Needs fishSet to be set, because fishType reads from it.
        MonoSingleton<AudioService>.Instance.PlaySoundFxForEating(EatMe.Character.FoodType.Fish, fishType);
        fishIcon.PlayEatAnimation();
    }

    private void OnFishClicked()
    {
        // This and the click handlers below only forward to their public event, and do nothing
        // when no one has subscribed.
        if (OnFishButtonClickedEvent != null)
        {
            OnFishButtonClickedEvent();
        }
    }

    private void OnClickFbChest()
    {
        if (OnClickedConnectToFb != null)
        {
            // Always passes true.
            OnClickedConnectToFb(true);
        }
    }

    private void OnFreeShellClicked()
    {
        if (OnGetFreeShellEvent != null)
        {
            OnGetFreeShellEvent();
        }
    }

    private void OnPlayButtonClicked()
    {
        if (OnPlayButtonClickedEvent != null)
        {
            OnPlayButtonClickedEvent();
        }
    }

    private void OnSaleButtonClicked()
    {
        if (OnSaleClickedEvent != null)
        {
            OnSaleClickedEvent();
        }
    }

    private void OnQuestButtonClicked()
    {
        if (OnQuestClickedEvent != null)
        {
            OnQuestClickedEvent();
        }
    }

    private void OnDailyRewardButtonClicked()
    {
        if (OnDailyRewardClickedEvent != null)
        {
            OnDailyRewardClickedEvent();
        }
    }

    private void UpdateFBSaleButton()
    {
        Debug.LogFormat("Games Played {0} STARTERPACK_ID {1} ", GameDataContainer.PlayerData.PlayerStats.gamesPlayed, PlayerPrefs.GetInt(STARTERPACK_ID, 0));
        // The Facebook button shows only when the sale condition below is false and the player is
        // not connected to Facebook. For example, with 2 games played and no connection the
        // Facebook button shows; with 5 games played, the starter pack ready and the pref at 0, it
        // hides.
        FacebookButton.gameObject.SetActive(
            (GameDataContainer.PlayerData.PlayerStats.gamesPlayed < 4 
            || !Singleton<TapjoyService>.Instance.IsStarterPackReady()
            || PlayerPrefs.GetInt(STARTERPACK_ID, 0) > 0)
            && !MonoSingleton<LoginService>.Instance.ConnectedToFacebook);

        // Sale shows after at least 4 games, when the starter pack is ready and the pref is still
        // 0; this is the exact negation of the first part of the Facebook condition.
        SaleButton.gameObject.SetActive(GameDataContainer.PlayerData.PlayerStats.gamesPlayed >= 4 
            && Singleton<TapjoyService>.Instance.IsStarterPackReady()
            && PlayerPrefs.GetInt(STARTERPACK_ID, 0) == 0);
    }

    public void SetFish(FishSet fishSet)
    {
        this.fishSet = fishSet;
        fishIcon.SetFish(fishSet.FishType, 0, fishSet.ActiveSkinId);
        // Casts to float so the ratio keeps its fraction; for example, Exp 30 with
        // ExpToNextLevelCost 120 fills the bar to 0.25.
        fishExpFillAmount.fillAmount = (float)fishSet.Exp / (float)fishSet.ExpToNextLevelCost;
        fishLevelText.text = fishSet.Level.ToString();
    }

    public void ShowPage(bool flag)
    {
        if(flag)
        {
            // Replays every slot's fly animation each time the page is shown.
            foreach (var slotView in fishBlowSlotViews)
            {
                slotView.PlayFlyAnimation();
            }
            // The quest and daily reward buttons decide their own enabled state from the games
            // played count.
            QuestButton.UpdateButtonEnable(GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
            DailyRewardButton.UpdateButtonEnable(GameDataContainer.PlayerData.PlayerStats.gamesPlayed);
            UpdateFBSaleButton();
            // Re-applies the stored fish because hiding the page unloaded the fish icon; this is
            // skipped until SetFish has run once.
            if (fishSet != null)
            {
                SetFish(fishSet);
            }
        }
        else
        {
            fishIcon.UnloadFishIcon();
        }
        // The normal play button follows page visibility; the double coin day button is switched
        // separately by SetDoubleCoinDayState.
        NormalPlayButton.SetActive(flag);
    }

    public void SetDoubleCoinDayState(bool isOn)
    {
        DoubleCoinDayPlayButton.SetActive(isOn);
    }

    public void SetFishSkin(sbyte FishId, sbyte skinId)
    {
        // Changes only the icon and leaves fishSet untouched, so the next ShowPage redraws the
        // icon with fishSet.ActiveSkinId.
        fishIcon.SetFish((FishType)FishId, 0, skinId);
    }

    public void UpdateQuestButton(bool isEmpty, bool HasNewQuest, bool HasQuestsToClaim)
    {
        QuestButton.UpdateQuestButton(isEmpty, HasNewQuest, HasQuestsToClaim);
    }

    public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
    {
        switch (state)
        {
            case LobbyTutorialState.TAP_FISH_BOWL_SLOT:
            case LobbyTutorialState.TAP_FORCE_OPEN:
            case LobbyTutorialState.TAP_OPEN:
                // Takes the first slot controller that reports a tutorial fish bowl. If none does,
                // the break falls through to return null.
                var fishBowlSlot = fishBlowSlotControllers.FirstOrDefault(s => s.HasTutorialFishBowlInSlot);
                if(fishBowlSlot != null)
                {
                    return fishBowlSlot.GetLobbyTutorialAction(state);
                }
                else
                {
                    break;
                }
            case LobbyTutorialState.LOBBY_WELCOME:
            case LobbyTutorialState.ONE_MORE_GAME:
            case LobbyTutorialState.HAPPY_HUNTING:
                // Intro steps anchor the fish bubble on the page's own transform rather than on a
                // button.
                return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_INTRO, fishBubbleData, state, null, transform, null);
            case LobbyTutorialState.START_BATTLE:
                return new LobbyTutorialAction(LobbyTutorialActionType.CALLOUT, playBubbleData, state, playButton, null, null);
            case LobbyTutorialState.TAP_FISH_COLLECTION:
                return new LobbyTutorialAction(LobbyTutorialActionType.CALLOUT, fishBubbleData, state, fishParentButton, null, null);
            case LobbyTutorialState.TAP_QUEST_TO_LEARN:
            case LobbyTutorialState.TAP_QUEST_TO_COLLECT:
            case LobbyTutorialState.TAP_QUEST_CLIAM_REWARD:
                // All three quest steps are answered by the quest button itself.
                return QuestButton.GetLobbyTutorialAction(state);
        }

        // Reached for any state not listed above, and for slot steps when no slot holds a tutorial
        // bowl.
        return null;
    }

    public void UpdateFishCollectionUpdateCount(int count)
    {
        fishCollectionCountText.text = count.ToString();
        // The badge is hidden for a count of zero or less, but the text is still updated.
        fishCollectionUpdateCount.gameObject.SetActive(count > 0);
    }

    public void UpdateUnlockStatusForButton(int currentCount)
    {
        FreeShellButton.UpdateButtonEnable(currentCount);
        FacebookButton.UpdateButtonEnable(currentCount);
    }

    public void UpdateFacebookButton(bool isFBConnected)
    {
        FacebookButton.UpdateFacebookButton(isFBConnected);
    }

    public void OnReadyToUnlockEvo(string evoName)
    {
        // The unlock, collect and progress states are exclusive: each of these three methods turns
        // on one of the three groups and turns off the other two.
        UnlockReadyGroup.SetActive(true);
        // evoName is inserted into the localized template with string.Format.
        UnlockReadyLabel.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("FISH_READY_TO_HATCH"), evoName);
        ProgressBarGroup.SetActive(false);
        CollectReadyGroup.SetActive(false);
    }

    public void OnReadyToCollect(string evoName)
    {
        UnlockReadyGroup.SetActive(false);
        ProgressBarGroup.SetActive(false);
        CollectReadyGroup.SetActive(true);
        CollectReadyLabel.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("FISH_READY_TO_COLLECT"), evoName);
    }

    public void OnReadyToProgress()
    {
        UnlockReadyGroup.SetActive(false);
        ProgressBarGroup.SetActive(true);
        CollectReadyGroup.SetActive(false);
    }

    public void SetTapToSwichFishVisible(bool flag)
    {
        tapToSwitchFishImage.enabled = flag;
    }
}
