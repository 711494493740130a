/*
 * Fish stats contract: it shows a fish's set, upgrade and coin state, and raises skin, upgrade and
 * skill-info events.
 */
using System;
using BranoVex.Util;


namespace EatMe.FishCollection
{
    public interface IFishStatsView : IView
    {
        event Action<byte> OnSelectSkin;
        event Action OnRequestUpgrade;
        event Action OnRequestSkillInfo;
        void DisplayFishData(sbyte fishId, FishSet fishSet, bool upgradeAvail, bool hasEnoughCoins);
    }
}
