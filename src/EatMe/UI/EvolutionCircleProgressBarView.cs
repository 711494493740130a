/*
 * Tracks food eaten in a game against the fish set's evolution costs, and drives one progress
 * sub-view and one icon from the result. SetFishData must run first: it reads the costs of
 * evolution 1 and of the last evolution, resets the counters and sets the initialised flag. Until
 * then UpdateProgressBar only logs and IsEvolutionUnlocked treats only index 0 as unlocked. Each
 * changed food count can advance the evolution index by one step, then refreshes the icon and the
 * bar ratio.
 */
using System;
using System.Linq;
using EatMe.Character;
using EatMe.FishCollection;
using Calleza.Enums;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Level;
using EatMe.Level.Spawn;
using EatMe.Scripts.Util;
using EatMe.UI.Game;

namespace EatMe.UI {
	public class EvolutionCircleProgressBarView : AEvolutionProgressBarView, IEvolutionProgressBarView {

		public EvolutionProgressBarSubView FullBar;
		public EvolutionBarIconView LeftIcon;

		private int firstEvolutionFoodCost;
		private int nextEvolutionFoodCost;
		private int currentFoodCount;
		private int currentEvolutionIndex;
		private bool initedOnGameStart;

		public override bool IsActive {
			get { return gameObject.activeSelf; }
		}

		/// <summary>
		/// With 3 evolutions this is 2; only two costs are kept, one for index 0 and one for every
		/// later index.
		/// </summary>
		private int lastEvolutionIndex {
			get { return CurrectFishSet.TotalEvolutions-1; }
		}

		public override void SetActive(bool flag) {
			gameObject.SetActive(flag);
		}

		public override void SetFishData(FishSet fishSet, bool isTutorial) {
			if(!initedOnGameStart && fishSet != null) {
                CurrectFishSet = fishSet;
				firstEvolutionFoodCost = CurrectFishSet.GetEvolutionInfo(1).data.evolutionFoodCost;
				nextEvolutionFoodCost = CurrectFishSet.GetEvolutionInfo(lastEvolutionIndex).data.evolutionFoodCost;
				// Reset clears the flag, so the bars are initialised again once it is set and
				// IsEvolutionUnlocked reads the fish set.
				ResetProgressBar();
				initedOnGameStart = true;
				InitProgressBars();
				UpdateFishAndLockIcons(currentEvolutionIndex);
				OnFishUpdate();
				UpdateTooltipVisible();
				initedOnGameStart = true;
				Debug.LogWarning("==== SetFishData | Evolution Progress Bar");
				return;
			}
			Debug.LogWarningFormat("==== SetFishData | Failed to set fish data : initedOnGameStart:{0} | fishSet:{1}",initedOnGameStart,fishSet);
		}

		public override void ResetProgressBar() {
			Debug.LogWarning("==== SetFishData | Evolution Progress Bar");
			currentFoodCount = 0;
			currentEvolutionIndex = 0;
			InitProgressBars();
			initedOnGameStart = false;
		}

		public override void UpdateProgressBar(int foodCount) {
			if(initedOnGameStart) {
				if(foodCount != currentFoodCount) {
					currentFoodCount = foodCount;
					// At most one step per call: if the food count jumps past both costs, the
					// index still moves only from 0 to 1 here.
					if(currentFoodCount >= GetEvolutionFoodCost(currentEvolutionIndex) && IsEvolutionUnlocked(currentEvolutionIndex+1)) {
						NextEvolution();
						if(currentEvolutionIndex == lastEvolutionIndex) {
							FullBar.UpdatePrgressBarToMaxEvoluted();
						}
					}
					// The icon shows the higher of the next evolution and the one the food count
					// reaches. Example: costs 5 and 10, three evolutions, food 12, evolution 1
					// unlocked: the index becomes 1, FoodCountToEvolutionIndex gives 2, so
					// evolution 2 is shown.
					UpdateFishAndLockIcons(Mathf.Max(currentEvolutionIndex+1,FoodCountToEvolutionIndex(foodCount)));
					OnFishUpdate();
				}
				return;
			}
			Debug.LogFormat("==== UpdateProgressBar() | Evolution Progress Bar haven't set fishSet yet !");
		}

		/////////////    Protected Methods    /////////////

		protected void UpdateFishAndLockIcons(int evolution) {
			LeftIcon.SetIcon(CurrectFishSet.FishType, evolution, IsEvolutionUnlocked(evolution));
		}

		protected void OnFishUpdate() {
			// After the first evolution the bar's window runs from the first cost to the next
			// cost, so it refills from empty. Example: costs 5 and 10, food 7 gives a ratio of
			// (7-5)/(10-5) = 0.4.
			FullBar.UpdateProgressBarRatio(currentFoodCount,GetEvolutionFoodCost(currentEvolutionIndex),currentEvolutionIndex == 0 ? 0 : firstEvolutionFoodCost );
		}

		protected void InitProgressBars() {
			// The bar starts with the window 0 to the first cost.
			FullBar.Init(currentFoodCount,firstEvolutionFoodCost,0,IsEvolutionUnlocked(1));
		}

		protected bool IsEvolutionUnlocked(int i) {
			if(initedOnGameStart) {
				if(CurrectFishSet != null && i < CurrectFishSet.TotalEvolutions) {
					return CurrectFishSet.GetEvolutionInfo(i).fishState == FishEvolutionState.UNLOCKED;
				}
				// Indexes beyond the fish set's evolutions, or a missing set, count as locked
				// except index 0.
				return i == 0;
			}
			Debug.LogWarningFormat("==== IsEvolutionUnlocked() | Evolution Progress Bar haven't set fishSet yet !");
			return i == 0;
		}
		
		protected void NextEvolution() {
			// The increment happens before the clamp, so the index never passes
			// lastEvolutionIndex.
			currentEvolutionIndex = Mathf.Min(++currentEvolutionIndex,lastEvolutionIndex);
		}

		protected int GetEvolutionFoodCost(int evolution) {
			return evolution == 0 ? firstEvolutionFoodCost : nextEvolutionFoodCost;
		}

		protected int FoodCountToEvolutionIndex(int foodCount) {
			// The last index is returned only when evolution 1 is unlocked; otherwise reaching the
			// first cost yields 1.
			if(foodCount >= nextEvolutionFoodCost && IsEvolutionUnlocked(1)) {
				return lastEvolutionIndex;
			} else if(foodCount >= firstEvolutionFoodCost) {
				return 1;
			}
			return 0;
		}

	}

}
