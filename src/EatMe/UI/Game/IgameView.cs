/*
 * Declares the in-match HUD contract and two enums. The view shows score, coins, timer, evolution
 * progress, skill state and the match leaderboard, and raises split and poop events. CanSplit and
 * CanPoop are Func<bool> events, so the view can query subscribers for a yes or no answer.
 */
using System;
using BranoVex.Util;
using EatMe.Skills;
using EatMe.Pool;
using EatMe.FishCollection;
using Calleza.Packets;

namespace EatMe.UI.Game
{
    /// <summary>
    /// Declared without an access modifier, so unlike the other types here it is internal to this
    /// assembly.
    /// </summary>
    enum AnimationState
    {
        NOT_STARTED,
        IN_PROGRESS,
        COMPLETED
    };

    public enum ButtonPositionType
    {
        LEFT, RIGHT
    }

    public interface IGameView : IView
    {
        event Action OnClickSplitEvent;
        event Action OnClickPoopEvent;
        /// <summary>
        /// With several subscribers, invoking a Func event returns only the last handler's result.
        /// </summary>
        event Func<bool> CanSplit;
        event Func<bool> CanPoop;

        void UpdateScore(int score, bool isFirstGame);
        void UpdateCoins(int coin);
        void UpdateTimer(int time);
        void UpdateEvolutionProgressBar(int foodCount);
        void ResetEvolutionProgressBar();
        void ResetScore();

        void ShowCoinFlyingAnimation(int coins, UnityEngine.Vector3 startPosition);
        void UpdateEvolutionnTooltip();
        void UpdateControlUIType(bool isLeftHand);
        void UpdateEvolutionBarFishSetData(FishSet fishSet);
        void SetActive(bool flag);
        void PlayTimerAnimation();

        void UpdateSkillButton(SkillType skill);
        /// <summary>
        /// cooldown and delay default to 0 when omitted.
        /// </summary>
        void StatusSkillButton(bool _enabled, float cooldown = 0, float delay = 0);
        void SetToggleSkillStatus(bool _enabled);
        void SetActiveSkillStatus(bool _enabled);
        void SetEffectTimeSkillStatus(bool _enabled, float effectTimeInSec = 0);
        void PlaySolarFlareAnimation(float totalDuration);
        void UpdateGameLeaderboard(SM_WORLD_LEADERBOARD packet);

        event Action OnRequestTakeThumbnailEvent;
        AnnouncmentController[] GetAnnouncmentControllers();

        bool IsSkillTimerRunning { get; }
        bool IsCoolingDown { get; }

    }
}
