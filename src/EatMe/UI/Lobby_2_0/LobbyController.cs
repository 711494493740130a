/*
 * Singleton front for the lobby view. On initialization it creates a LobbyView under the default
 * parent, then forwards page changes and coin, currency, trophy and double-coin updates to it.
 * RequestPlayGame is the entry into a match: it stores the fresh-world flag on LobbyService, may
 * divert to a tutorial popup, and otherwise asks LobbyService to join.
 */
using UnityEngine;
using Calleza.Enums;
using BranoVex.Util;
using EatMe.Scripts.Util;

namespace EatMe.UI.Lobby_2_0
{
	public class LobbyController : SingletonController<LobbyController, LobbyView>
	{
		public PageType currentPage
		{
			get{return View.GetCurrentPage();}
		}
		public bool IsLobbyShowing{ get; private set;}
		/// <summary>
		/// Sibling index 0 puts the lobby first under its parent, so later siblings draw over it in
		/// Unity UI.
		/// </summary>
		protected override void OnInitialized ()
		{
			View = GameObjectUtil.CreateComponentPanelInChildren<LobbyView>(LoadViewHelper.GetDefaultParentViewGameObject());
			View.transform.SetSiblingIndex(0);
		}

        /// <summary>
        /// Checks tutorials in a fixed order and shows only the first whose condition holds,
        /// returning true so the join is held back. The fundamental rules threshold doubles with
        /// each time it was shown: a count of 3 needs 2^3 = 8 losses. A count of 0 gives threshold
        /// 0, so the popup shows for any non-negative lose count.
        /// </summary>
        protected bool PromptTutorialBeforeJoinGame()
        {
            int showFundamentalRulesCount = Scripts.Util.MonoSingleton<Config.ConfigService>.Instance.GetConfigInt(Config.ConfigNames.SHOW_FUNDAMENTAL_RULES_COUNT);
            int maxLoseCountForFundamentalRulesTutorial = showFundamentalRulesCount > 0 ? Mathf.FloorToInt(Mathf.Pow(2, showFundamentalRulesCount)) : 0;
            int playerLoseCount = Scripts.Util.MonoSingleton<Config.ConfigService>.Instance.GetConfigInt(Config.ConfigNames.PLAYER_LOSE_COUNT);
            if (playerLoseCount >= maxLoseCountForFundamentalRulesTutorial)
            {
                PopupController<EatMe.Popup.FundamentalRulesPopupController>.Instance.ShowPopup();
                return true;
            }

            int showEvoTutorialCount = Scripts.Util.MonoSingleton<Config.ConfigService>.Instance.GetConfigInt(Config.ConfigNames.SHOW_EVO_TUTORIAL_COUNT);
            // The evolution tutorial is skipped entirely while its shown count is zero, and then
            // uses the same doubling threshold.
            if (showEvoTutorialCount > 0)
            {
                int maxHaventEneInGameCountForEvoTutorial = showEvoTutorialCount > 0 ? Mathf.FloorToInt(Mathf.Pow(2, showEvoTutorialCount)) : 0;
                int haventEvoInGameCount = Scripts.Util.MonoSingleton<Config.ConfigService>.Instance.GetConfigInt(Config.ConfigNames.HAVENT_EVO_IN_GAME_COUNT);
                if (haventEvoInGameCount >= maxHaventEneInGameCountForEvoTutorial)
                {
                    PopupController<EatMe.Tutorial.EvolutionTutorialPopupController>.Instance.ShowPopup(true);
                    return true;
                }
            }

            // Split and skill use a fixed threshold of 3 games without the action instead of
            // doubling. A shown count of zero forces the popup regardless.
            int showSplitTimes = Scripts.Util.MonoSingleton<Config.ConfigService>.Instance.GetConfigInt(Config.ConfigNames.SHOW_SPLIT_TUTORIAL_COUNT);            
            if (showSplitTimes == 0 || Scripts.Util.MonoSingleton<Config.ConfigService>.Instance.GetConfigInt(Config.ConfigNames.HAVENT_SPLIT_IN_GAME_COUNT) >= 3)
            {
                PopupController<EatMe.Tutorial.SplitTutorialPopupController>.Instance.ShowPopup();
                return true;
            }

            int showSkillTimes = Scripts.Util.MonoSingleton<Config.ConfigService>.Instance.GetConfigInt(Config.ConfigNames.SHOW_SKILL_TUTORIAL_COUNT);
            if (showSkillTimes == 0 || Scripts.Util.MonoSingleton<Config.ConfigService>.Instance.GetConfigInt(Config.ConfigNames.HAVENT_USE_SKILL_IN_GAME_COUNT) >= 3)
            {
                PopupController<EatMe.Tutorial.SkillTutorialPopupController>.Instance.ShowPopup();
                return true;
            }

            return false;
        }

		/// <summary>
		/// Re-applies the page the view already reports as current.
		/// </summary>
		public void ChangePageToLobbyActivePage ()
		{
			ChangePageFromOutside(View.GetCurrentPage());
		}

		public void ChangePageFromOutside (PageType page)
		{
			View.ChangePageFromOutside(page);
		}

		/// <summary>
		/// The packet flag is stored before the tutorial check, so it stays set even when a popup
		/// holds back the join. The survival start frame is reset to -1 only after a join request.
		/// </summary>
		public void RequestPlayGame (bool freshWorld, bool skipTutorial = false)
		{
            LobbyService.Instance.SetPacketParams(freshWorld);

            if (!skipTutorial && PromptTutorialBeforeJoinGame()) return;

            LobbyService.Instance.OnRequestJoinGame();

            Scripts.Util.MonoSingleton<Config.ConfigService>.Instance.SetPlayerPref(Config.ConfigNames.SURVIVAL_START_FRAME, -1);

        }

        

		/// <summary>
		/// IsLobbyShowing is updated before the view, so it holds the requested state even while
		/// the view is changing.
		/// </summary>
		public void ShowLobby (bool show)
		{
            UnityEngine.Debug.LogFormat("ShowLobby | {0}", show);
			IsLobbyShowing = show;
			View.ShowLobby(show);
		}

		public void UpdatePlayerCoin (long coin)
		{
			View.UpdatePlayerCoin(coin);
		}

		public void SetDoubleCoinDayState (bool isOn)
		{
			View.SetDoubleCoinDayState(isOn);
		}

        public void UpdatePremiumCurrency(long premiumCurrency)
        {
            View.UpdatePremiumCurrency(premiumCurrency);
        }

        public void UpdateTrophies(int trophies)
        {
            View.UpdateTrophies(trophies);
        }
	}
}
