/*
 * Checks for the back key (Escape, which Unity also reports for the Android back button) in each
 * Update. OnBackButtonClicked walks a fixed priority order: tutorial input lock, loading with
 * queued popups, a hideable active popup, the game-over share popup, then the lobby page. Each
 * case either closes something, hands the press to popup or listener code, or opens the quit
 * confirmation.
 */
using System;
using Calleza.Enums;
using EatMe.GameOver;
using EatMe.GameState;
using EatMe.Popup;
using EatMe.Scripts.Util;
using EatMe.Tutorial;
using EatMe.UI.Lobby_2_0;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using Debug = BranoVex.Util.Debug;


public class ServiceBackButton : MonoSingleton<ServiceBackButton>
{
    /// <summary>
    /// Raised only for the share popup and the lobby fish page; nothing happens if no listener is
    /// attached.
    /// </summary>
    public event Action OnAndroidBackButtonClickedEvent;

    protected override void Awake()
    {
        base.Awake();
    }

    void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonClicked();
        }
    }

    void OnBackButtonClicked()
    {
        // Tooltips are hidden on every press, before any branch is chosen.
        LobbyTutorialActionController.HideAllTooltips();

        if (LobbyTutorialActionController.IsLockedInput)
        {
            // While the tutorial has input locked, back can only close a visible generic popup or
            // open the quit prompt.
            if (MonoSingleton<PopupManager>.Instance.HasAnyPopupShowing && PopupController<GenericPopupController>.Instance.isVisible)
            {
                PopupController<GenericPopupController>.Instance.Hide();
            }
            else
            {
                OnRequestExit();
            }
        }
        else if (Singleton<LoadingController>.Instance.isLoading && MonoSingleton<PopupManager>.Instance.HasQueuedPopupToShow)
        {
            // During loading with popups waiting in the queue, back goes straight to the quit
            // prompt.
            OnRequestExit();
        }
        else if (MonoSingleton<PopupManager>.Instance.HasAnyPopupShowing && MonoSingleton<PopupManager>.Instance.IsAllowToHideActivePopup())
        {
            // The active popup decides what back does; the early return skips the quit prompt.
            MonoSingleton<PopupManager>.Instance.ExecuteActivePopupAndroidBackButton();
            return;
        }
        else if (Singleton<GameOverController>.Instance.IsShowingSharePopup)
        {
            BoardcastAndroidBackButtonEvent();
            return;
        }
        else if (Singleton<GameStateService>.Instance.CurrentState == GameState.LOBBY)
        {
            // On the fish page the press goes to the listeners; any other lobby page asks to quit.
            if (Singleton<LobbyController>.Instance.currentPage == PageType.FISHES)
            {
                BoardcastAndroidBackButtonEvent();
                return;
            }
            else
            {
                OnRequestExit();
            }
        }
        else
        {
            OnRequestExit();
        }
    }

    private void BoardcastAndroidBackButtonEvent()
    {
        if (OnAndroidBackButtonClickedEvent != null)
        {
            OnAndroidBackButtonClickedEvent();
        }
    }

    void OnRequestExit()
    {
        Debug.Log("OnRequestExit");
        var title = LanguageManager.Instance.GetTextValue("GenericPopup_ExitGameTitle");
        var message = LanguageManager.Instance.GetTextValue("GenericPopup_ExitGameMessage");
        var confrimText = LanguageManager.Instance.GetTextValue("Button_Quit");
        var cancelText = LanguageManager.Instance.GetTextValue("Default_Cancel");

        // Confirming quits the application; cancelling only logs.
        PopupController<GenericPopupController>.Instance.ShowQuestion(title, message, confrimText, cancelText, OnConfirmExit, OnExitCancel);
    }

    void OnConfirmExit()
    {
        Debug.Log("Player exit.");
        // Application.Quit has no effect in the editor, so this ends only a built player.
        UnityEngine.Application.Quit();
    }

    void OnExitCancel()
    {
        Debug.Log("Player stay.");
    }
}
