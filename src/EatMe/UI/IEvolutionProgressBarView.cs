/*
 * Evolution progress bar contract: set fish data, reset, advance by food count, and toggle
 * visibility or the tooltip.
 */
using EatMe.FishCollection;

namespace EatMe.UI
{
    public interface IEvolutionProgressBarView
    {
        bool IsActive { get; }

        void SetActive(bool flag);
        void SetFishData(FishSet fishSet, bool isTutorial);
        void ResetProgressBar();
        void UpdateProgressBar(int foodCount);
        void UpdateTooltipVisible();
    };
}
