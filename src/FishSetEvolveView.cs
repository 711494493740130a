/*
 * One evolution-stage cell showing a fish icon or egg, a progress bar, a countdown clock and a
 * collect button. SetFishData stores the stage and applies a state-specific layout. LOCKED shows
 * collected over needed parts as a blue bar, or a green bar with a hatch icon when complete.
 * BREEDING shows a full yellow bar and the clock. UNLOCKED hides the bar. Tapping the icon raises
 * the collect event when the stage is ready, and the icon-click event otherwise. Both events carry
 * the evolution number cached by SetFishData. A loop on the task manager refreshes the clock every
 * second while breeding, and it ends once this component is destroyed.
 */
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI;
using EatMe.UI.Bubble;
using BranoVex.Util.TaskManager;
using Calleza.Enums;
using Calleza.Packets;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FishSetEvolveView : MonoBehaviour, IGetLobbyTutorialAction {
	public event Action<sbyte> OnEvloveFishIconClickedEvent;
	public event Action<sbyte> OnCollectEvloveFishClickedEvent;

	const string PROGRESS_BAR_FORMAT = "{0}/{1}";

	public FishIcon fishIcon;
    public GameObject processBar;
    public Image processBarAmount;
    public Image hatchIcon;
    public TextMeshProUGUI processBarText;
    public Button fishButton;
    public Button collectButton;
	public Image selectedImage;
	public GameObject eggImage;
	public AnimatedClockView clockView;
	public Sprite progressbar_blue;
	public Sprite progressbar_green;
	public Sprite progressbar_yellow;
	public BubbleMsgViewData bubblePointData;

	SM_FISH_EVOLUTION_INFO evolutionInfo;
	/// <summary>
	/// Cached from SetFishData and sent with both click events.
	/// </summary>
	sbyte evolution;

	void Awake() {
		fishButton.onClick.AddListener(OnEvloveFishIconClicked);
		collectButton.onClick.AddListener(OnCollectEvloveFishClicked);
		SetSelected(false);
    }

	void Start() {
		MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(UpdateHatchTimerLoop());
    }

	IEnumerator UpdateHatchTimerLoop() {
		while (this != null) {
			// The timer is refreshed only while breeding, and only after SetFishData has supplied
			// data.
			if (evolutionInfo != null && evolutionInfo.fishState == FishEvolutionState.BREEDING) {
				UpdateHatchTimer();
            }
			yield return new WaitForSeconds(1f);
        }
    }

	void UpdateHatchTimer() {
		// While breeding, the count text is hidden and the clock takes its place. The clock shows
		// only while time remains.
		processBarText.gameObject.SetActive(evolutionInfo.fishState != FishEvolutionState.BREEDING);
		clockView.gameObject.SetActive(evolutionInfo.TimeRemainingMs > 0);
		// Truncated to whole seconds, so 1999 ms shows as 1 s.
		clockView.UpdateClockTimer((int)(evolutionInfo.TimeRemainingMs / 1000));
	}

	void OnEvloveFishIconClicked() {
		// A ready stage turns an icon tap into a collect request.
		if (evolutionInfo.IsReadyToCollect) {
			OnCollectEvloveFishClicked();
		} else {
			if (OnEvloveFishIconClickedEvent != null) {
				OnEvloveFishIconClickedEvent(evolution);
			}
		}
	}

	void OnCollectEvloveFishClicked() {
		if (OnCollectEvloveFishClickedEvent != null) {
			OnCollectEvloveFishClickedEvent(evolution);
		}
	}

	string GetTimeString(float sec) {
		return TimeUtil.GetHMSTimeStringBySec(sec);
	}

	protected void UpdateCollectButtonVisible(bool visible) {
		collectButton.gameObject.SetActive(visible);
	}

	protected void UpdateProcessBarVisible(bool visible) {
		processBar.SetActive(visible);
	}

	protected void UpdateProcessBarAmount(float ratio) {
		// Clamped to the 0 to 1 range, so a ratio of 1.4 fills the bar completely.
		processBarAmount.fillAmount = Mathf.Clamp01(ratio);
	}

	protected void UpdateProcessBarSprite(Sprite sprite) {
		processBarAmount.sprite = sprite;
	}

	protected void UpdateHatchIconVisible(bool flag) {
		hatchIcon.enabled = flag;
	}

	protected void UpdateProcessBarText(string text) {
		processBarText.text = text;
	}

	protected void UpdateProcessBarByFishCardData(SM_FISH_EVOLUTION_INFO info) {
		evolutionInfo = info;

		UpdateCollectButtonVisible(evolutionInfo.IsReadyToCollect);
		// The bar is hidden only for UNLOCKED stages.
		UpdateProcessBarVisible(evolutionInfo.fishState != FishEvolutionState.UNLOCKED);
		switch (evolutionInfo.fishState) {
			case FishEvolutionState.LOCKED:
				SetupLockedState(evolutionInfo);
				break;
			case FishEvolutionState.BREEDING:
				SetupBreedingState(evolutionInfo);
				break;
			case FishEvolutionState.UNLOCKED: {
					break;
				}
		}
	}

	void SetupBreedingState(SM_FISH_EVOLUTION_INFO evolutionInfo) {
		UpdateProcessBarAmount(1f);
		UpdateProcessBarSprite(progressbar_yellow);
		UpdateHatchIconVisible(false);
		UpdateHatchTimer();
	}

	void SetupLockedState(SM_FISH_EVOLUTION_INFO evolutionInfo) {
		int collected = evolutionInfo.GetTotalItemsCollected();
		int need = evolutionInfo.GetTotalItemsNeeded();
		// With 3 of 5 parts the fill is 0.6 and the text reads "3/5". At 5 of 5 the bar turns
		// green and the hatch icon appears.
		float ratio = (float)collected / (float)need;
		UpdateProcessBarAmount(ratio);
		UpdateProcessBarSprite(evolutionInfo.HasCollectedAllItems() ? progressbar_green : progressbar_blue);
		UpdateHatchIconVisible(evolutionInfo.HasCollectedAllItems());
		// In this state the clock shows only if TimeRemainingMs is above zero.
		UpdateHatchTimer();
		
		UpdateProcessBarText(string.Format(PROGRESS_BAR_FORMAT, collected, need));
	}

	public void SetFishData(SM_FISH_EVOLUTION_INFO evolutionInfo, int activeSkinId = 0) {
		evolution = evolutionInfo.evolution;
		fishIcon.SetFish(evolutionInfo.FishType, evolutionInfo.evolution, activeSkinId);
		// The icon is grey until the stage is unlocked, and while breeding the egg image replaces
		// it.
		fishIcon.SetColor(evolutionInfo.fishState == FishEvolutionState.UNLOCKED ? Color.white : Color.gray);
		fishIcon.gameObject.SetActive(evolutionInfo.fishState != FishEvolutionState.BREEDING);
		eggImage.gameObject.SetActive(evolutionInfo.fishState == FishEvolutionState.BREEDING);
		UpdateProcessBarByFishCardData(evolutionInfo);
	}

	public void SetActive(bool active) {
		gameObject.SetActive(active);
	}

	public void SetSelected(bool selected) {
		selectedImage.enabled = selected;
    }

	public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state) {
		// Both states force a click on the fish button. Any other state returns null, meaning this
		// cell offers no tutorial action.
		switch (state) {
			case LobbyTutorialState.TAP_FISH_SET:
			case LobbyTutorialState.INTRO_FISH_COLLECTION_3:
				return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, bubblePointData, state, fishButton);
			default:
				return null;
		}
    }

	public void ShowLobby(bool flag) {
		// Only hiding has an effect: the icon's art is unloaded.
		if (!flag) {
			fishIcon.UnloadFishIcon();
		}
    }
}
