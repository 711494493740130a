/*
 * Lays out the mode selection popup by creating one ModeBoxView for each inserted ModeBox under
 * the content container and keeping the views by game type. Each card's clicks become
 * InformationRequested and ModeSelected events that carry that card's type, and the popup
 * controller handles them. The controller calls OnPlayerInfoUpdated to make every card re-check
 * its lock. Show and Hide switch visibility and input through a canvas group.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Calleza.Enums;

using EatMe.Scripts.Util;
using EatMe.Character;

using SmartLocalization;
using EatMe.Scripts.GameData;

namespace EatMe.GameMode
{
    public class ModeSelectionPopupView : MonoBehaviour, IModeSelectionPopupView
	{
        // Public Events
        public event Action OuterButtonClicked;
        public event Action<object, GameType> InformationRequested;
        public event Action<GameType> ModeSelected;
        public event Action Closed;

        // Serialize Fields
        [SerializeField]
        CanvasGroup canvasGroup;
        [SerializeField]
        Button outerButton;
        [SerializeField]
        UnityEngine.GameObject modeBoxViewTemplate;
        [SerializeField]
        Transform content;

        // Public Fields
        public Dictionary<GameType, ModeBoxView> ModeBoxViews;
		
        #region IModeSelectionPopupView implementation

        // Initialization
		void Awake()
        {
		    // Created in Awake so the dictionary exists before the controller's Start calls
		    // Insert.
		    ModeBoxViews = new Dictionary<GameType, ModeBoxView>();
		}

		void Start()
		{
			outerButton.onClick.AddListener(OnOuterButtonClicked);
		}

        // Test
        [ContextMenu("Insert DeathMatch")]
		void Insert_DeathMatch()
        {
            var model = new ModeBox(GameType.DEATH_MATCH, ModeSelectionPopupController.DEATHMATCH_UNLOCK_GAME_PLAYED);
            Insert(model);
        }

        // Test
        [ContextMenu("Insert Survivor")]
        void Insert_Survivor()
        {
            var model = new ModeBox(GameType.PRACTICE, ModeSelectionPopupController.SURVIVAL_UNLOCK_GAME_PLAYED);
            Insert(model);
        }

        // Insert Content.
        public void Insert (ModeBox model)
        {
            // A copy takes the template's active state, so it is activated explicitly. Passing
            // false to SetParent keeps its local layout under the content container.
            var go = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(modeBoxViewTemplate);
            go.name = string.Format("ModeBoxView [{0}]", model.Type);
            go.gameObject.SetActive(true);
            go.transform.SetParent(content, false);

            var view = go.GetComponent<ModeBoxView>();
            view.UpdateView(model);
            // The lambdas capture this model, so each card reports its own type whatever is
            // inserted later.
            view.InfoButtonClicked += (sender) => { OnInformationRequested(sender, model.Type); };
            view.JoinButtonClicked += () => { OnModeSelected(model.Type); };

            // Each type can be inserted only once: Add throws ArgumentException on a repeated
            // type, after the card has already been created.
            ModeBoxViews.Add(model.Type, view);
        }

		#endregion

        // Handlers
        public void OnOuterButtonClicked()
        {
            if (OuterButtonClicked != null)
            OuterButtonClicked();
        }

        public void OnInformationRequested (object sender, GameType type)
        {
            if (InformationRequested != null)
            InformationRequested(sender, type);
        }

        public void OnModeSelected (GameType type)
        {
            if (ModeSelected != null)
            ModeSelected(type);
        }

        public void OnPlayerInfoUpdated()
        {
            foreach (var modeBoxView in ModeBoxViews.Values)
            {
                modeBoxView.UpdateLocker();
            }
        }

        public void Show()
        {
            canvasGroup.alpha = 1f;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        public void Hide()
        {
            // Hiding through the canvas group keeps the object active, so it still receives player
            // info updates while hidden.
            canvasGroup.alpha = 0f;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        public void OnClosed()
        {
            Debug.Log("[ModeSelectionPopupView] OnClosed.");
            if (Closed != null)
            Closed();
        }
	}
}
