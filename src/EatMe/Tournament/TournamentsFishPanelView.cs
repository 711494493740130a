/*
 * Shows the player's fish as cards in a grid with a centering scroll view, and sets the tournament
 * battle buttons from whichever card is centered. A caller passes the tier, the stars, the fish to
 * preselect and the fish sets to UpdateFishPanelView. That method fills the available-fish text,
 * rebuilds the grid through the base GridView and may show one-off tooltips guarded by config
 * flags. When the grid is complete, the scroll view is rebuilt and, at the end of the frame, the
 * preselected fish or else the first card is selected. Selecting a card refreshes the buttons and
 * tier display, and the battle buttons raise events carrying that card's fish id.
 */
using EatMe.FishCollection;
using EatMe.GameData;
using EatMe.Tutorial;
using System;
using System.Linq;
using UnityEngine;

namespace EatMe.Tournament
{
    public class TournamentsFishPanelView : GridView<TournamentFishItemView, FishSet>
    {
        private const string TIER_TITLE_KEY_FORMAT = "tournament_tier_{0}";
    	public CenterScrollview centerScrollview;
    
    	public UnityEngine.UI.Button battleBtn;
    	public UnityEngine.UI.Button battleNowBtn;
    
    	public UnityEngine.UI.Text battleText;
    	public UnityEngine.UI.Text battleNowText;
    
    	public TMPro.TextMeshProUGUI battleNowCostText;
    
    	public UnityEngine.UI.Image buttonNowBlockMask;
    
    	public UnityEngine.UI.Text tierTitle;
    	public UnityEngine.UI.Image tierIcon;
    	public TournamentStarsView starView;
    
    	/// <summary>
    	/// Set on every selection; while it is still null, for example before the first selection,
    	/// both battle handlers only log a warning.
    	/// </summary>
    	private TournamentFishItemView selectedItem;
    
    	/// <summary>
    	/// tierType and stars are stored by UpdateFishPanelView and drawn again on every selection,
    	/// not only when they change.
    	/// </summary>
    	private TournamentTier tierType;
    	private int stars;
    
    	private string battleString;
        private string lockedString;
        private const string AVAILABLE_FISH_FORMAT_KEY = "tournament_available_fish";
        private const string SELECT_DIFFERENT_FISH_KEY = "tournament_select_different_fish";
        private const string TICKET_TOOLTIP_KEY = "tournament_ticket_tooltip";
        private const string EARN_STAR_TOOLTIP_KEY = "tournament_earn_star_tooltip";    
        public CanvasGroup canvasGroup;
    
    	public UnityEngine.UI.Text AvailableFishText;
    
    	public event Action<sbyte> OnRequestBattleEvent;
    	public event Action<sbyte> OnRequestBattleNowEvent;
    	public event Action OnRequestNextTicketTooltip;
    
    	public UI.Bubble.BubbleMsgViewData bubbleData;
        public UI.Bubble.BubbleMsgViewData bubbleDataForTicket;
        public UI.Bubble.BubbleMsgViewData bubbleDataForEarnStar;
    
    	/// <summary>
    	/// Fish id to preselect once the grid has been rebuilt; SelectDefaultItem falls back to the
    	/// first card if no card has it.
    	/// </summary>
    	private sbyte selectedFishId;
    
    	/// <summary>
    	/// Listeners are added once here; because the scroll view's centering event calls
    	/// OnSelectedItem, scrolling alone changes the selected card.
    	/// </summary>
    	protected override void Awake()
    	{
    		base.Awake();
    
    		this.battleBtn.onClick.AddListener(this.OnRequestBattle);
    		this.battleNowBtn.onClick.AddListener(this.OnRequestBattleNow);
    
    		this.centerScrollview.OnCenterItemUpdatedEvent += OnSelectedItem;
    
    		this.battleString = SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_battle");
    		this.lockedString = "Locked";
    		this.battleNowText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("tournament_battle_now");
    	}
    
    	private void OnRequestBattle()
    	{
    		if (this.selectedItem != null)
    		{
                if (this.OnRequestBattleEvent != null)
                    this.OnRequestBattleEvent(this.selectedItem.fishId);
            }
    		else
    			Debug.LogWarning("OnRequestBattle Failed. selectedItem is null");
    	}
    
    	private void OnRequestBattleNow()
    	{
    		if (this.selectedItem != null)
    		{
    			if (this.OnRequestBattleNowEvent != null)
    				this.OnRequestBattleNowEvent(this.selectedItem.fishId);
    		}
    		else
    			Debug.LogWarning("OnRequestBattleNow Failed. selectedItem is null");
    	}
    
    	/// <summary>
    	/// A finished cooldown refreshes the buttons only when that card is the centered one; for
    	/// any other card it has no visible effect.
    	/// </summary>
    	private void OnCooldownCompleted(int index)
    	{
    		if (this.centerScrollview.CenterItemIndex == index)
    		{
    			this.OnSelectedItem(index);
    		}
    	}
    
    	/// <summary>
    	/// Handles card clicks: centers the scroll view on the card first, then refreshes the
    	/// buttons for it.
    	/// </summary>
    	private void OnRequestSelectItem(int index)
    	{
    		this.centerScrollview.SelectItem(index);
    		this.selectedItem = this.list[index];
    		this.OnSelectedItem(index);
    	}
    
    	/// <summary>
    	/// Three button states. With no cooldown, Battle is shown and is clickable only if the fish
    	/// is owned. During a cooldown Battle is hidden and Battle Now is shown, clickable only
    	/// with enough tickets. Without enough tickets the block mask covers it. Example: cooling
    	/// down with too few tickets gives Battle hidden, Battle Now shown but disabled, and the
    	/// mask on.
    	/// </summary>
    	private void OnSelectedItem(int index)
    	{
    		this.selectedItem = this.list[index];
    
    		Debug.Log("Is cooling down " + selectedItem.isCoolingDown);
    
    		var canBattle = !this.selectedItem.isCoolingDown;
    		var canBattleNow = this.selectedItem.isCoolingDown && this.selectedItem.hasEnoughTicketToSkipCooldown;
    		
    		this.battleBtn.gameObject.SetActive(canBattle);
    
    		this.battleBtn.interactable = this.selectedItem.isOwned;
    
    		// An unowned fish keeps the Battle button visible but disabled, labelled with the
    		// literal lockedString.
    		this.battleText.text = this.selectedItem.isOwned ? this.battleString : this.lockedString;
    		this.buttonNowBlockMask.gameObject.SetActive(this.selectedItem.isCoolingDown && !this.selectedItem.hasEnoughTicketToSkipCooldown);
    
    		this.battleNowBtn.gameObject.SetActive(this.selectedItem.isCoolingDown);
    		this.battleNowBtn.interactable = canBattleNow;
    		this.battleNowCostText.text = this.selectedItem.skipCooldownCost.ToString();
    
    		this.tierIcon.sprite = GetTierSprite(this.tierType);
    
    		// The localization key is TIER_TITLE_KEY_FORMAT filled with the tier enum's ToString
    		// text.
    		this.tierTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue(String.Format(TIER_TITLE_KEY_FORMAT, this.tierType));
    		this.starView.SetStars(stars);
    	}
    
    	private Sprite GetTierSprite(TournamentTier tierType)
    	{
    		return BranoVex.Util.Singleton<ResourcesService>.Instance.GetTierIcon(tierType);
    	}
    
    	protected override void RegisterEvents(TournamentFishItemView item)
    	{
    		item.OnItemClickedEvent += this.OnRequestSelectItem;
    		item.OnCooldownCompletedEvent += this.OnCooldownCompleted;
    		this.centerScrollview.OnCenterItemUpdatedEvent += item.OnCentered;
    	}
    
    	/// <summary>
    	/// Every card gets the same skip cost and the same ticket check, read once per card, plus
    	/// the tier stored in player data rather than the tierType field.
    	/// </summary>
    	protected override void UpdateItem(TournamentFishItemView item, FishSet data)
    	{
    		//Get skip cd cost
    		var cdCost = Config.ConfigService.Instance.GetConfigInt(Config.ConfigNames.TOURNAMENT_COOLDOWN_COST);
    		//Check if player have enough
    		var enough = BranoVex.Util.Singleton<GameData.PlayerGameDataService>.Instance.EnoughTickets(cdCost);
    		
    		//pass in player's current tournament tier
    		item.SetFishData(data, EatMe.Scripts.GameData.GameDataContainer.PlayerData.TournamentTier, cdCost, enough);
    	}	
    
    	/// <summary>
    	/// Must run before the panel shows anything useful; the tier, stars and preselected id it
    	/// stores are read later by OnSelectedItem and SelectDefaultItem.
    	/// </summary>
    	public void UpdateFishPanelView(TournamentTier tierType, int star, sbyte selectedFishId, FishSet[] fishSets)
    	{
    		this.tierType = tierType;
    		this.stars = star;
    		this.selectedFishId = selectedFishId;
    
    		// Available means owned with no cooldown left. Example: four owned fish with one
    		// cooling down gives 3 and 4. The text is hidden when 0 or 1 fish are available.
    		var availableCount = fishSets.Count((fish) => { return fish.OwnsFish && fish.coolDownRemainTimeInSec <= 0; });
    		var totalCount = fishSets.Count((fish) => { return fish.OwnsFish; });
    
    		this.AvailableFishText.enabled = availableCount > 1;
    		this.AvailableFishText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue(AVAILABLE_FISH_FORMAT_KEY), availableCount, totalCount);
    
            UpdateGrid(fishSets);
            // The flag is written before the tooltip is shown; the tooltip needs the flag unset,
            // zero tickets and more than one owned fish.
            if(!Config.ConfigService.Instance.GetConfigBool(Config.ConfigNames.TOURNAMENT_SELECT_FISH_TOOLTIP) && EatMe.Scripts.GameData.GameDataContainer.PlayerData.TicketCount == 0 && totalCount > 1)
            {
                Config.ConfigService.Instance.SetPlayerPref(Config.ConfigNames.TOURNAMENT_SELECT_FISH_TOOLTIP, true);
                BranoVex.Util.Singleton<TooltipService>.Instance.ShowTooltip(new LobbyTutorialAction(bubbleData,SmartLocalization.LanguageManager.Instance.GetTextValue(SELECT_DIFFERENT_FISH_KEY)));
            }
    
            // Same pattern for the earn-star tooltip, which needs its own flag unset and at least
            // one star.
            if(!Config.ConfigService.Instance.GetConfigBool(Config.ConfigNames.TOURNAMENT_EARN_START_TOOLTIP) && stars > 0)
            {
                Config.ConfigService.Instance.SetPlayerPref(Config.ConfigNames.TOURNAMENT_EARN_START_TOOLTIP, true);
                BranoVex.Util.Singleton<TooltipService>.Instance.ShowTooltip(new LobbyTutorialAction(bubbleDataForEarnStar, SmartLocalization.LanguageManager.Instance.GetTextValue(EARN_STAR_TOOLTIP_KEY)));
            }
    	}
    
    	protected override void OnUpdateGridCompleted()
    	{
    		// update center scroll view
    		this.centerScrollview.UpdateGrid();
    
            // Selection is deferred to the end of the frame, after the scroll view has rebuilt its
            // grid above.
            EatMe.Scripts.Util.MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.StartWaitForEndOfFrame(() =>
            {
                SelectDefaultItem(selectedFishId);
            });
    	}
    
    	/// <summary>
    	/// If no card has this fish id, the first card is selected instead; with no cards nothing
    	/// is selected.
    	/// </summary>
    	private void SelectDefaultItem(sbyte selectedFishId)
    	{
    		int index = this.list.FindIndex((TournamentFishItemView view) =>
    		{
    			return view.fishId == selectedFishId;
    		});
    
    		if (index < 0)
    		{
    			if (this.list.Count == 0)
    				return;
    			index = 0;
    		}
    
    		this.OnRequestSelectItem(index);
    	}

        /// <summary>
        /// Hides the panel through alpha and input flags instead of deactivating it, so the
        /// GameObject stays active.
        /// </summary>
        public void SetActive(bool flag)
        {
            this.canvasGroup.alpha = (flag ? 1 : 0);
            this.canvasGroup.interactable = flag;
            this.canvasGroup.blocksRaycasts = flag;
        }

        public void ShowLobby(bool flag)
        {
            this.list.ForEach( item => 
            {
                item.ShowLobby(flag);
            });
        }

        /// <summary>
        /// Subscribes before showing the tooltip; when the tooltip action is done, the handler
        /// removes its own subscription and then asks for the next ticket tooltip.
        /// </summary>
        public void ShowTicketTooltip()
        {
            TooltipService.Instance.OnActionDoneEvent+=OnTicketTutorialActionDone;
            TooltipService.Instance.ShowTooltip(new EatMe.Tutorial.LobbyTutorialAction(bubbleData, SmartLocalization.LanguageManager.Instance.GetTextValue(TICKET_TOOLTIP_KEY)));            
        }    

        private void OnTicketTutorialActionDone()
        {
            TooltipService.Instance.OnActionDoneEvent-=OnTicketTutorialActionDone; 
            if(OnRequestNextTicketTooltip != null)
            {
                OnRequestNextTicketTooltip();
            }
        }
    }
    
}
