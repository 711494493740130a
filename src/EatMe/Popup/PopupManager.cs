/*
 * Coordinates popups. It keeps a queue of popups waiting to open and a list of those showing, the
 * last of which is the active one. Queued popups open one at a time, only while nothing is showing
 * and no loading screen, game-over screen or quest-complete popup is in the way; hiding the active
 * popup moves the queue on. It also loads popup prefabs by type from Resources on the first Open,
 * and manages the disconnect and can't-connect popups so they don't stack.
 */
using EatMe.Popup;
using EatMe.Scripts.Util;
using BranoVex.Auth;
using BranoVex.Network;
using BranoVex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Popup
{
    public class PopupManager : MonoSingleton<PopupManager>
    {
        const string RESOURCE_PATH = "Popup/";
        /// <summary>
        /// One instance per popup type, created on the first Open and reused after that; Close only
        /// reaches types present here.
        /// </summary>
        Dictionary<Type, GameObject> popupServices = new Dictionary<Type, GameObject>();
        Queue<IPopupController> popupsToShow = new Queue<IPopupController>();
        /// <summary>
        /// Kept in the order shown; the last entry is the active popup and receives back-button
        /// input.
        /// </summary>
        List<IPopupController> showingPopups = new List<IPopupController>();
        /// <summary>
        /// Set while the can't-connect question is up, to keep the disconnect popup from opening
        /// over it.
        /// </summary>
        bool isCantConnectPopupShowing = false;

        public event Action OnAllPopupClosed;

        public IPopupController activePopup
        {
            get
            {
                if (showingPopups.Count > 0)
                {
                    return showingPopups.Last();
                }
                return null;
            }
        }

        public bool HasAnyPopupShowing
        {
            get
            {
                return activePopup != null;
            }
        }

        public bool HasQueuedPopupToShow
        {
            get { return popupsToShow.Count > 0; }
        }

        public void OnPopupShown(IPopupController controller)
        {
            // Keeps the same controller from being listed twice when it reports shown more than
            // once.
            if (!showingPopups.Contains(controller))
            {
                showingPopups.Add(controller);
            }
        }

        void ShowQueuePopup()
        {
            // Nothing opens while a popup is showing; OnPopupHide calls back here when the active
            // one closes.
            if (activePopup == null)
            {
                if (LoadingController.Instance.isLoading)
                {
                    // The callback is declared before it is assigned so the lambda can refer to
                    // itself and unsubscribe, firing once and then rerunning the whole check.
                    Action callback = null;
                    callback = () =>
                    {
                        LoadingController.Instance.OnLoadingFinishedEvent -= callback;
                        ShowQueuePopup();
                    };
                    LoadingController.Instance.OnLoadingFinishedEvent += callback;
                }
                else if (GameOver.GameOverController.Instance.IsShowing || GameOver.ServiceGameOver.Instance.HasDeathMatchEndPacket)
                {
                    Action callback = null;
                    callback = () =>
                    {
                        GameOver.GameOverController.Instance.OnClosedGameOverEvent -= callback;
                        ShowQueuePopup();
                    };
                    GameOver.GameOverController.Instance.OnClosedGameOverEvent += callback;
                }
                else if (Mission.QuestCompletePopupController.Instance.isVisible)
                {
                    Action callback = null;
                    callback = () =>
                    {
                        Mission.QuestCompletePopupController.Instance.OnQuestCompletePopupClosed -= callback;
                        ShowQueuePopup();
                    };
                    Mission.QuestCompletePopupController.Instance.OnQuestCompletePopupClosed += callback;
                }
                else if (popupsToShow.Count > 0)
                {
                    // Only one popup is taken per call; the next one waits until this one is
                    // hidden.
                    popupsToShow.Dequeue().Show();
                }
            }
        }

        public void QueueOpenPopup(IPopupController controller)
        {
            // A controller that is already showing or already queued is rejected with only a log,
            // so each popup is queued at most once.
            if (!controller.isPopupShown)
            {
                if (!popupsToShow.Contains(controller))
                {
                    this.popupsToShow.Enqueue(controller);
                    ShowQueuePopup();
                }
                else
                {
                    Debug.LogFormat("QueueOpenPopup - duplicated popup try to queue and show : {0}", controller);
                }
            }
            else
            {
                Debug.LogFormat("QueueOpenPopup - failed to queue and show because it is showing : {0}", controller);
            }
        }

        public void OnPopupHide(IPopupController controller)
        {
            // The hidden popup leaves showingPopups first, so when it was the active one the
            // next queued popup can show.
            var wasActive = this.activePopup == controller;
            showingPopups.Remove(controller);
            if (wasActive && this.popupsToShow.Count > 0)
            {
                this.ShowQueuePopup();
            }
            // Fires whenever the list is empty after a removal, even if the hidden controller was
            // not listed.
            if (showingPopups.Count == 0 && OnAllPopupClosed != null)
            {
                OnAllPopupClosed.Invoke();
            }
        }

        public void Close<T>() where T : IPopupController
        {
            if (this.popupServices.ContainsKey(typeof(T)))
            {
                GameObject go = this.popupServices[typeof(T)];
                go.GetComponent<T>().Hide();
            }
        }

        public void Open<T>() where T : IPopupController
        {
            // The target index lies past all existing children, which puts the popup last among
            // its siblings so the UI draws it above them.
            var siblingIndex = transform.childCount;

            if (!popupServices.ContainsKey(typeof(T)))
            {
                LoadFromResource<T>();
            }
            else
            {
                LoadFromDictionary<T>();
            }
            popupServices[typeof(T)].transform.SetSiblingIndex(siblingIndex + 1);
        }

        void LoadFromResource<T>()
        {
            // The prefab path is the folder plus the type's simple name, so
            // Open<GenericPopupController>() loads "Popup/GenericPopupController".
            var path = RESOURCE_PATH + typeof(T).Name;
            UnityEngine.Object prefab = Resources.Load(path, typeof(UnityEngine.Object));
            GameObject go = Instantiate(prefab) as GameObject;
            if (go == null)
            {
                return;
            }

            go.transform.SetParent(transform);
            go.transform.SetSiblingIndex(transform.childCount);

            var RT = go.GetComponent<RectTransform>();
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // A zero size delta and anchored position make the popup's rect match its anchors
            // inside the manager's transform.
            RT.sizeDelta = Vector2.zero;
            RT.anchoredPosition = Vector2.zero;

            popupServices.Add(typeof(T), go);
        }

        void LoadFromDictionary<T>()
        {
            GameObject go = popupServices[typeof(T)];
            go.transform.SetSiblingIndex(transform.childCount);
        }

        public void HideDisconnectionPopup()
        {
            PopupController<DisconnectPopupController>.Instance.Hide();
        }

        public void ShowDisconnectionPopup()
        {
            // A disconnect popup would cover the can't-connect question, so it is skipped while
            // that question is up.
            if (isCantConnectPopupShowing)
            {
                Debug.Log("#auth Cant connect popup is visible, not showing disconnect popup");
                return;
            }

            ShowDisconnectPopupForcefully();
        }

        public void ShowCantConnectPopup(string msg)
        {
            isCantConnectPopupShowing = true;
            // Any disconnect popup is closed first so that only the question remains visible.
            PopupController<DisconnectPopupController>.Instance.Hide();
            PopupController<GenericPopupController>.Instance.ShowQuestion
                (
                    SmartLocalization.LanguageManager.Instance.GetTextValue("GenericPopup_CantConnectTitle"),
                    msg,
                    SmartLocalization.LanguageManager.Instance.GetTextValue("Button_Retry"),
                    SmartLocalization.LanguageManager.Instance.GetTextValue("Button_Quit"),
                () =>
                {
                    // The flag is cleared before ShowDisconnectionPopup, which would otherwise
                    // return early; lastSentPingTime is then set to now just before Login starts
                    // again.
                    isCantConnectPopupShowing = false;
                    ShowDisconnectionPopup();
                    MonoSingleton<PingPong.PingPongService>.Instance.lastSentPingTime = DateTime.Now;
                    MonoSingleton<LoginService>.Instance.Login();
                },
                () =>
                {
                    isCantConnectPopupShowing = false;
                    Application.Quit();
                });
        }

        public void HideCantConnectPopup()
        {
            // Only acts while the flag is set, so a generic popup opened for another reason is not
            // closed here.
            if (isCantConnectPopupShowing)
            {
                PopupController<GenericPopupController>.Instance.Hide();
                isCantConnectPopupShowing = false;
            }
        }

        private void ShowDisconnectPopupForcefully()
        {
            // Shown only when it is not already visible and the server reports no connection; the
            // log covers both other cases.
            if (!PopupController<DisconnectPopupController>.Instance.isVisible && !Server.INSTANCE.IsConnected())
            {
                PopupController<DisconnectPopupController>.Instance.Show();
            }
            else
            {
                Debug.Log("Can't show disconnection popup because still connected!");
            }
        }

        bool IsActivePopupAllowedHideByBackButton(params Type[] notAllowedType)
        {
            // Compares exact runtime types, so a subclass of a listed type still returns true; it
            // needs a showing popup, because activePopup is dereferenced.
            return Array.TrueForAll(notAllowedType, type => activePopup.GetType() != type);
        }

        public bool IsAllowToHideActivePopup()
        {
            // The back button may not close the disconnect or quest-complete popups.
            return IsActivePopupAllowedHideByBackButton(
                typeof(DisconnectPopupController),
                typeof(Mission.QuestCompletePopupController)
                );
        }

        public void ExecuteActivePopupAndroidBackButton()
        {
            if (activePopup!=null)
            {
                // Only the top popup gets the back-button call.
                activePopup.OnAndroidBackButtonClicked();
            }
        }
    }
}
