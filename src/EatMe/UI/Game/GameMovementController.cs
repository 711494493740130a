/*
 * Shows the movement controls only while the game state is TABLE and hides them otherwise. On
 * initialization the current state is applied at once and later changes are followed. The view is
 * moved to the first sibling position, which draws it beneath its sibling UI.
 */
using EatMe.GameState;
using BranoVex.Util;
using Calleza.Enums;
using UnityEngine;
namespace EatMe.UI.Game
{
    public class GameMovementController : SingletonController<GameMovementController, GameMovementView>
    {
        protected override void OnInitialized()
        {
            base.OnInitialized();
            OnGameStateUpdated(Singleton<GameStateService>.Instance.CurrentState);
            Singleton<GameStateService>.Instance.OnGameStateUpdated += OnGameStateUpdated;
            
            View.transform.SetAsFirstSibling();
        }

        protected void OnGameStateUpdated( Calleza.Enums.GameState state)
        {
            SetActive( state == Calleza.Enums.GameState.TABLE);
        }

        public void ResetMovementControl()
        {
            View.ResetMovementView();
        }

        public void SetActive(bool flag)
        {
            View.SetActive(flag);
        }
    }
}
