/*
 * Runs the pre-game countdown when the server sends the game state. The start frame is passed to
 * the view, and the countdown animation starts at once, or after loading ends if loading is still
 * in progress. The view's countdown end is forwarded as OnCountdownEnd.
 */
using System;

using BranoVex.Util;

using Calleza.Packets;

using EatMe.Character;
using EatMe.Config;
using EatMe.Scripts.GameData;

public class GameStartController : SingletonController<GameStartController, GameStartView>
{
	// Events
    public event Action OnCountdownEnd;
    public event Action OnGameStartCountdownEvent;

    // Initialization
    protected override void OnInitialized()
    {
        base.OnInitialized();

        View.OnCountdownEnd += this.OnCountdownCompleted;
    }

    public void SetGameStartData(SM_WORLD_GAME_STATE packet)
    {
        // CountDown
        View.SetGameStartFrame(packet.endFrame);

        if (LoadingController.Instance.isLoading)
        {
            LoadingController.Instance.OnLoadingFinishedEvent += PlayGameStartAnimation;
        }
        else
        {
            PlayGameStartAnimation();
        }
    }

    private void PlayGameStartAnimation()
    {
        // Unsubscribing first makes the loading hook fire only once. When this runs by a direct
        // call the handler was never added, and removing it does nothing.
        LoadingController.Instance.OnLoadingFinishedEvent -= PlayGameStartAnimation;

        View.CalculateAndShowTime();

        // Dingdong'li geri saymayý baþlat.
        if (View.IsCountdownEnabled)
        {
            OnGameStartCountdown();
        }
    }

    private void OnGameStartCountdown()
    {
        if (OnGameStartCountdownEvent != null)
            OnGameStartCountdownEvent();
    }

    private void OnCountdownCompleted()
    {
        if (OnCountdownEnd != null)
            OnCountdownEnd();
    }

    public void SetActive(bool flag)
    {
        View.SetActive(flag);
    }
}
