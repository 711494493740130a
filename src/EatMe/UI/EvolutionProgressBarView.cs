/*
 * Draws an evolution progress bar for the selected fish. Fish with at most two evolutions get one
 * full-width bar; fish with more than two get left and right half bars plus a center icon.
 * SetFishData takes the fish set once, caches the food cost of evolution 1 and of the last
 * evolution, then resets the bars and refreshes the icons; later calls are ignored until
 * ResetProgressBar clears the init flag. UpdateProgressBar then receives the running food count,
 * moves the evolution index forward by at most one step per call when the cost is met and the next
 * evolution is unlocked, and redraws the bar that matches the current index.
 */
using UnityEngine;
using EatMe.FishCollection;
using Calleza.Enums;

namespace EatMe.UI
{
	public class EvolutionProgressBarView : AEvolutionProgressBarView, IEvolutionProgressBarView
	{
		public EvolutionProgressBarSubView LeftHalfBar;		// It appears when the fish has 3 evolutions: for the 1st and 2nd evolutions
		public EvolutionProgressBarSubView RighHalfBar;		// It appears when the fish has 3 evolutions: for the 2nd and 3rd evolutions
		public EvolutionProgressBarSubView FullBar;
		public EvolutionBarIconView	LeftIcon;
		public EvolutionBarIconView CenterIcon;
		public EvolutionBarIconView RightIcon;

		/// <summary>
		/// Left, center and right icons in that order, built on the first SetFishData so
		/// UpdateFishAndLockIcons can index them.
		/// </summary>
		private EvolutionBarIconView[] icons;

		private int firstEvolutionFoodCost;
		/// <summary>
		/// Cost of the last evolution, used for every step after the first; when TotalEvolutions is
		/// 2 it equals the first cost.
		/// </summary>
		private int nextEvolutionFoodCost;
		private int currentFoodCount;
		private int currentEvolutionIndex;
		/// <summary>
		/// Guards SetFishData; it is set only at the end of a full init and cleared by
		/// ResetProgressBar.
		/// </summary>
		private bool initedOnGameStart;
		private bool isTutorial;

		public override bool IsActive
		{
			get { return this.gameObject.activeSelf; }
		}

		private bool HasThreeEvolution
		{
			get { return CurrectFishSet.TotalEvolutions > 2; }
		}

		private int lastEvolutionIndex
		{
			get { return CurrectFishSet.TotalEvolutions - 1;}
		}

		public override void SetFishData(FishSet fishSet, bool isTutorial)
		{
			if (icons == null)
			{
				icons = new EvolutionBarIconView[] {LeftIcon, CenterIcon, RightIcon};
			}

			if (!initedOnGameStart)
			{
				this.isTutorial = isTutorial;
				this.CurrectFishSet = fishSet;
				// With a single evolution both costs are 0.
				if (fishSet.Evolutions.Length > 1)
				{
					this.firstEvolutionFoodCost = CurrectFishSet.GetEvolutionInfo(1).data.evolutionFoodCost;
					this.nextEvolutionFoodCost = CurrectFishSet.GetEvolutionInfo(lastEvolutionIndex).data.evolutionFoodCost;
				}
				else
				{
					this.firstEvolutionFoodCost = this.nextEvolutionFoodCost = 0;
				}
				// CurrectFishSet must already be assigned here, because InitProgressBars checks
				// unlock states on it.
				this.ResetProgressBar();
				this.UpdateIconAndBarVisible();
				this.UpdateFishAndLockIcons();
				this.OnFishUpdate();
				initedOnGameStart = true;
			}
		}

		public override void ResetProgressBar()
		{
			currentFoodCount = 0;
			currentEvolutionIndex = 0;
			this.InitProgressBars();
			initedOnGameStart = false;
		}

		public override void SetActive(bool flag)
		{
			this.gameObject.SetActive(flag);
		}

		/// <summary>
		/// Scales the ratio by the last evolution's cost and floors it; for example, a cost of 120
		/// and a ratio of 0.5 give a food count of 60.
		/// </summary>
		public void UpdateProgressBarByRatio(float ratio)
		{
			UpdateProgressBar(Mathf.FloorToInt(this.nextEvolutionFoodCost * ratio));

		}
		public override void UpdateProgressBar(int foodCount)
		{
			// A repeated count is ignored, so a redraw happens only on change.
			if (foodCount != currentFoodCount)
			{
				currentFoodCount = foodCount;
				// Example with costs 50 and 120: at index 0, a count of 50 moves to index 1 if
				// evolution 1 is unlocked, and at index 1 a count of 120 moves on. At the last
				// index the next evolution is out of range, IsEvolutionUnlocked returns false and
				// the index stays.
				if (currentFoodCount >= GetEvolutionFoodCost(currentEvolutionIndex) && IsEvolutionUnlocked(currentEvolutionIndex + 1))
				{
					this.NextEvolution();
					// After any step, the first-stage bars are drawn full.
					this.UpdateProgressBar(LeftHalfBar, firstEvolutionFoodCost, this.firstEvolutionFoodCost);
					this.UpdateProgressBar(FullBar, firstEvolutionFoodCost, this.firstEvolutionFoodCost);
					// Reaching the last evolution marks the full and right bars as maxed and fills
					// the right bar, whose range starts at the first cost.
					if (currentEvolutionIndex == this.lastEvolutionIndex)
					{
						FullBar.UpdatePrgressBarToMaxEvoluted();
						RighHalfBar.UpdatePrgressBarToMaxEvoluted();
						this.UpdateProgressBar(RighHalfBar, this.nextEvolutionFoodCost, this.nextEvolutionFoodCost, this.firstEvolutionFoodCost);
					}
				}
				this.OnFishUpdate();
			}
		}

		private void NextEvolution()
		{
			currentEvolutionIndex = Mathf.Min(currentEvolutionIndex + 1, lastEvolutionIndex);
		}

		/// <summary>
		/// Picks the bar for the current stage: the left half at index 0 and the right half at
		/// index 1 for larger fish, or the full bar at index 0 otherwise; at later indices nothing
		/// is redrawn here.
		/// </summary>
		private void OnFishUpdate()
		{
			if (this.HasThreeEvolution)
			{
				if (this.currentEvolutionIndex == 0)
				{
					this.UpdateProgressBar(LeftHalfBar, currentFoodCount, this.firstEvolutionFoodCost);
				}
				else if (currentEvolutionIndex == 1)
				{
					this.UpdateProgressBar(RighHalfBar, currentFoodCount, nextEvolutionFoodCost, firstEvolutionFoodCost);
				}
			}
			else if (this.currentEvolutionIndex == 0)
			{
				this.UpdateProgressBar(FullBar, currentFoodCount, nextEvolutionFoodCost);
			}
		}

		protected void UpdateIconAndBarVisible()
		{
			LeftHalfBar.gameObject.SetActive(this.HasThreeEvolution);
			RighHalfBar.gameObject.SetActive(this.HasThreeEvolution);
			CenterIcon.SetActive(this.HasThreeEvolution);
			FullBar.gameObject.SetActive(!this.HasThreeEvolution);
		}

		protected void UpdateFishAndLockIcons()
		{
			// For a two-evolution fish the indices come out 0, 1, 1, so the right icon shows the
			// last evolution while UpdateIconAndBarVisible hides the center icon; in tutorial mode
			// every icon is shown as unlocked.
			for (int i = 0; i < icons.Length; i++)
			{
				//if i is 2 it represents the max. evolution which is not necessary last when looking at icon array
				int evolutionIndex = i < CurrectFishSet.TotalEvolutions ? i : lastEvolutionIndex;
				icons[i].SetIcon(CurrectFishSet.FishType, evolutionIndex, IsEvolutionUnlocked(evolutionIndex) || isTutorial);
			}
		}

		protected void UpdateProgressBar(EvolutionProgressBarSubView progressBar, int curr, int max, int basic = 0)
		{
			progressBar.UpdateProgressBarRatio(curr, max, basic);
		}

		protected void InitProgressBars()
		{
			LeftHalfBar.Init(currentFoodCount, firstEvolutionFoodCost, 0, IsEvolutionUnlocked(1) || isTutorial);
			FullBar.Init(currentFoodCount, firstEvolutionFoodCost, 0, IsEvolutionUnlocked(1) || isTutorial);
			// The right half bar covers the range from the first cost up to the last cost, so its
			// base is firstEvolutionFoodCost.
			RighHalfBar.Init(currentFoodCount, nextEvolutionFoodCost, firstEvolutionFoodCost, IsEvolutionUnlocked(2) || isTutorial);
		}

		/// <summary>
		/// Returns false for a missing fish set or for an index past the last evolution.
		/// </summary>
		protected bool IsEvolutionUnlocked(int i)
		{
			if (CurrectFishSet != null && i < CurrectFishSet.TotalEvolutions)
			{
				return CurrectFishSet.GetEvolutionInfo(i).fishState == FishEvolutionState.UNLOCKED;
			}
			return false;
		}

		/// <summary>
		/// Index 0 uses the first cost; any other index uses the last evolution's cost.
		/// </summary>
		protected int GetEvolutionFoodCost(int evolution)
		{
			return evolution == 0 ? this.firstEvolutionFoodCost : this.nextEvolutionFoodCost;
		}
	}
}
