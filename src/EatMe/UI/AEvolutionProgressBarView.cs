using EatMe.Config;
using EatMe.FishCollection;
using EatMe.Scripts.Util;
using Calleza.Enums;
using UnityEngine;

namespace EatMe.UI
{
	/// <summary>
	/// Base of the in-match evolution bars: holds the fish set being played and the tooltip that
	/// tells the player the next evolution is still locked in the collection. The base alone keeps
	/// the fish set and draws no bar; the bars override the drawing.
	/// </summary>
	public class AEvolutionProgressBarView : MonoBehaviour
	{
		public GameObject evolutionTooltip;

		/// <summary>
		/// The fish being played; set by SetFishData.
		/// </summary>
		protected FishSet CurrectFishSet { get; set; }

		public virtual bool IsActive
		{
			get { return gameObject.activeSelf; }
		}

		public virtual void SetActive(bool flag)
		{
			gameObject.SetActive(flag);
		}

		public virtual void SetFishData(FishSet fishSet, bool isTutorial)
		{
			CurrectFishSet = fishSet;
		}

		public virtual void ResetProgressBar()
		{
		}

		/// <summary>
		/// Takes the whole food count eaten so far.
		/// </summary>
		public virtual void UpdateProgressBar(int foodCount)
		{
		}

		/// <summary>
		/// Shows the tooltip while the fish has a second evolution that is not unlocked, so food
		/// alone cannot evolve it, unless the player has turned the tooltip off.
		/// </summary>
		public void UpdateTooltipVisible()
		{
			bool isHidden = MonoSingleton<ConfigService>.Instance.GetConfigInt(ConfigNames.HIDE_EVOLUTION_TOOLTIP) != 0;
			bool isNextEvolutionLocked = CurrectFishSet != null
				&& CurrectFishSet.TotalEvolutions > 1
				&& CurrectFishSet.GetEvolutionInfo(1).fishState != FishEvolutionState.UNLOCKED;
			evolutionTooltip.SetActive(!isHidden && isNextEvolutionLocked);
		}
	}
}
