/*
 * Shows one evolution that is not yet unlocked. While LOCKED it shows the grid of required parts
 * and a Hatch button. While BREEDING it shows an egg, a countdown and a speed-up price, and it
 * shows a collect button when the stage is ready. The whole object hides itself once the stage is
 * UNLOCKED. UpdateView is the entry point: it stores the info that the timer loop and button
 * handlers read, then refreshes parts, timer, cost and visibility. Hatch first plays a parts-merge
 * animation and raises OnRequestHatchEvent only when it ends; speed-up and collect raise their
 * events at once. The timer loop refreshes the clock every second while breeding.
 */
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI;
using EatMe.UI.Bubble;
using Calleza.Enums;
using Calleza.Packets;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util.TaskManager;
using SmartLocalization;

namespace EatMe.FishCollection {
	public class FishSetInfoLockedView : MonoBehaviour, IGetLobbyTutorialAction {
		public PartsView PartViewPrefab;
		public GridLayoutGroup PartGrid;
		public Image ProcessBarAmount;
		public Button HatchBtn;
		public Button SpeedUpBtn;
		public Button CollectBtn;
		public Text HatchBtnText;
		public Text SpeedUpBtnText;
		public Text CollectText;
		public TextMeshProUGUI SpeedUpBtnCostText;
		public CurrencyType SpeedUpCostCurrency;
		public AnimatedClockView clockView;
		public BubbleMsgViewData bubbleData;
		public SkeletonGraphic fishEgg;
		public SkeletonGraphic evoEffect;
		/// <summary>
		/// Pool of part views. GetPartsView only ever adds to it, and UpdateParts hides the entries
		/// it does not need.
		/// </summary>
		List<PartsView> partViewList;

		SM_FISH_EVOLUTION_INFO evolutionInfo;
		public event Action OnRequestHatchEvent;
		public event Action OnRequestSpeedUpEvent;
		public event Action OnRequestCollectEvent;

		/// <summary>
		/// Non-null while the hatch animation coroutine runs. It is cleared just before the hatch
		/// event is raised, so listeners see IsPlayingHatchAnimation as false.
		/// </summary>
		Coroutine hatchAnimation;
		public bool IsPlayingHatchAnimation {
			get {
				return hatchAnimation != null;
			}
		}
		void Awake() {
			partViewList = new List<PartsView>();
			HatchBtn.onClick.AddListener(OnHatchClicked);
			SpeedUpBtn.onClick.AddListener(OnSpeedUpClicked);
			CollectBtn.onClick.AddListener(OnCollectClicked);
			HatchBtnText.text = LanguageManager.Instance.GetTextValue("Button_Hatch");
			SpeedUpBtnText.text = LanguageManager.Instance.GetTextValue("Button_Speedup");
			CollectText.text = LanguageManager.Instance.GetTextValue("collect");
			evoEffect.gameObject.SetActive(false);
        }

		void Start() {
			// The loop runs on the task manager singleton rather than on this component, so it
			// keeps ticking while this object is deactivated by SetViewVisible(false).
			MonoSingleton<UnityTaskManager>.Instance.StartCoroutine(UpdateHatchTimerLoop());
        }

		IEnumerator UpdateHatchTimerLoop() {
			// Unity compares a destroyed component equal to null, so the loop ends once this view
			// is destroyed.
			while(this != null) {
				if(evolutionInfo != null && evolutionInfo.fishState == FishEvolutionState.BREEDING) {
					UpdateHatchTimer();
                }
				yield return new WaitForSeconds(1f);
            }
        }

		IEnumerator StartHatchAnimation() {
			// The grid layout is turned off so it does not pull the parts back into place while
			// they tween to the centre. UpdateParts turns it back on.
			PartGrid.enabled = false;
			partViewList.ForEach(part => {
				if (part.gameObject.activeInHierarchy) {
					part.AnchorCenter();
					iTween.MoveTo(part.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
				}
            });
			// The timing is 0.5 s of parts moving in, then the burst effect and the egg scaling
			// up, then 1 s more before the request is raised.
			yield return new WaitForSeconds(0.5f);
			evoEffect.gameObject.SetActive(true);
			TrackEntry track = evoEffect.AnimationState.SetAnimation(0, evoEffect.startingAnimation, false);
			// The burst plays once on track 0 and hides itself when that single play completes.
			track.Complete += (AnimationState state, int index, int loopCount) => {
				evoEffect.gameObject.SetActive(false);
            };
			fishEgg.gameObject.SetActive(true);
			fishEgg.transform.localScale = Vector3.zero;
			iTween.ScaleTo(fishEgg.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
			yield return new WaitForSeconds(1f);
			hatchAnimation = null;
			if (OnRequestHatchEvent != null) {
				OnRequestHatchEvent();
			}
		}

		void OnHatchClicked() {
			// Disabling the button stops a second tap from starting another animation.
			// UpdateHatchAndSpeedUpButtonVisible sets interactable again on the next UpdateView.
			HatchBtn.interactable = false;
			hatchAnimation = StartCoroutine(StartHatchAnimation());
		}

		void OnSpeedUpClicked() {
			if(OnRequestSpeedUpEvent != null) {
				OnRequestSpeedUpEvent();
			}
		}

		void OnCollectClicked() {
			if(OnRequestCollectEvent != null) {
				OnRequestCollectEvent();
			}
		}

		/// <summary>
		/// Returns the pooled view at i, or creates one under the grid and appends it. Appending is
		/// correct only when i equals the pool size, which holds because UpdateParts asks for
		/// indices in rising order.
		/// </summary>
		protected PartsView GetPartsView(int i) {
			if (i < partViewList.Count) {
				return partViewList[i];
			}

			PartsView view = GameObjectUtil.InstantiatePrefabInChildren<PartsView>(PartGrid.gameObject, PartViewPrefab);
			partViewList.Add(view);
			return view;
		}

		protected void UpdateParts(ItemRequiredStatus[] items) {
			PartGrid.enabled = true;
			// The loop covers the larger of the pool and the item count, so leftovers are hidden.
			// With 5 pooled views and 3 items, views 0 to 2 are filled and 3 and 4 are hidden.
			// With 2 pooled views and 4 items, two new views are created.
			int activeCount = Mathf.Max(partViewList.Count, items.Length);
			for (int i = 0; i < activeCount; i++) {
				PartsView view = GetPartsView(i);
				view.gameObject.SetActive(i < items.Length);
				if(i < items.Length) {
					view.SetItemData(items[i]);
				}
			}
		}

		protected void UpdateHatchTimer() {
			// Milliseconds are turned into whole seconds by truncation, so 61999 ms shows as 61 s.
			clockView.UpdateClockTimer((int)(evolutionInfo.TimeRemainingMs / 1000));
			ProcessBarAmount.fillAmount = 0;
        }

		protected string GetTimeString(float timeInSec) {
			return TimeUtil.GetHMSTimeStringBySec(timeInSec);
		}

		const string REAL_MONEY_COST_FORMAT = "${0:F2}";
		const string CURRENCY_COST_FORMAT = "{0}<sprite={1}>";
		/// <summary>
		/// Real money is shown as dollars with two decimals, so 1.5 becomes "$1.50". Any other
		/// currency shows the truncated amount followed by a TextMeshPro sprite tag whose index is
		/// the numeric value of SpeedUpCostCurrency.
		/// </summary>
		protected string GetCostString(float cost, CurrencyType currencyType) {
			if (currencyType == CurrencyType.REAL_MONEY) {
				return string.Format(REAL_MONEY_COST_FORMAT, cost);
			}
			return string.Format(CURRENCY_COST_FORMAT, (int)cost, (int)SpeedUpCostCurrency);
		}

		protected void UpdateSpeedUpCost() {
			int cost;
			bool enough = evolutionInfo.HasEnoughToSpeedupBreeding(out cost);
			SpeedUpBtnCostText.text = GetCostString(cost, SpeedUpCostCurrency);
			// When the player lacks the price, the cost turns red and the button cannot be
			// pressed.
			SpeedUpBtnCostText.color = enough ? Color.white : Color.red;
			SpeedUpBtn.interactable = enough;
		}

		protected void UpdateHatchAndSpeedUpButtonVisible(FishEvolutionState state) {
			// Hatch is visible only while LOCKED and pressable only once every part is collected.
			// The clock and speed-up show only while breeding and not ready. The egg shows while
			// breeding and the parts grid while locked.
			HatchBtn.interactable = evolutionInfo.HasCollectedAllItems();
			HatchBtn.gameObject.SetActive(state == FishEvolutionState.LOCKED);
			clockView.gameObject.SetActive(!evolutionInfo.IsReadyToHatch && state == FishEvolutionState.BREEDING);
			SpeedUpBtn.gameObject.SetActive(!evolutionInfo.IsReadyToHatch && state == FishEvolutionState.BREEDING);
			CollectBtn.gameObject.SetActive(evolutionInfo.IsReadyToCollect);
			fishEgg.gameObject.SetActive(state == FishEvolutionState.BREEDING);
			PartGrid.gameObject.SetActive(state == FishEvolutionState.LOCKED);
		}

		protected void UpdateLockedViewVisible() {
			// Once UNLOCKED the object is deactivated. It shows again only when UpdateView
			// receives a state other than UNLOCKED.
			SetViewVisible(evolutionInfo.fishState != FishEvolutionState.UNLOCKED);
		}

		public void SetViewVisible(bool flag) {
			gameObject.SetActive(flag);
		}

		public void UpdateView(SM_FISH_EVOLUTION_INFO info) {
			evolutionInfo = info;
			UpdateParts(evolutionInfo.ItemsRequiredStatus);
			UpdateHatchTimer();
			UpdateSpeedUpCost();
			UpdateHatchAndSpeedUpButtonVisible(evolutionInfo.fishState);
			UpdateLockedViewVisible();
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state) {
			// The tutorial forces a click on Hatch for TAP_START_HATCH and on the speed-up button
			// for every other state.
			return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, bubbleData, state, 
				state == LobbyTutorialState.TAP_START_HATCH? HatchBtn : SpeedUpBtn);
        }
	}
}
