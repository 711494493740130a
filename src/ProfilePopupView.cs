/*
 * Renders a player's profile in the popup. SetProfileData takes the public info and stats packets,
 * fills the name, id, trophies and stat rows, and loads the selected fish icon and skin. It styles
 * the fish card from the rarity and level that FishCollectionService reports for the selected
 * fish. Labels come from SmartLocalization keys, and the close button raises OnRequestClose, which
 * the controller uses to hide the popup.
 */
using System;
using EatMe.Character;
using EatMe.FishCollection;
using EatMe.Profile;
using Calleza.Enums;
using BranoVex.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProfilePopupView : MonoBehaviour, IProfilePopupView
{
    /// <summary>
    /// Localization keys for the row titles, the id text and the level text; the id and level
    /// entries are used as format strings with one argument.
    /// </summary>
    private const string GamePlayedKey = "GamePlayed";
    private const string PlacedFirstKey = "PlacedFirst";
    private const string HighestTrophiesKey = "HighestTrophies";
    private const string FishCollectedKey = "FishCollected";
    
    private const string PlayerIdKey = "GenericSetting_PlayerId";
    private const string FishCardLevelKey = "FishCard_Level";
    
    public Text playerName;
    public TextMeshProUGUI trophyText;
    public Text playerId;
    public Text LevelTextl;
    public FishIcon fishIcon;
    public Image FishCardFrame;

    public ProfilePopupValueView GamePlayerdValue;
    public ProfilePopupValueView PlaceTop1Value;
    public ProfilePopupValueView HighestTrophyValue;
    public ProfilePopupValueView FishCollectedValue;
    public ProfilePopupTournamentValueView TournamentValue;

    public Button CloseBtn;
    
    public event Action OnRequestClose;
    
    private void Awake()
    {
        CloseBtn.onClick.AddListener(OnCloseClicked);
    }

    private void OnCloseClicked()
    {
        // The fish icon is unloaded only when a close listener exists, and only after the
        // listeners have run.
        if (OnRequestClose != null)
        {
            OnRequestClose();
            fishIcon.UnloadFishIcon();
        }
    }

    public void SetProfileData(Calleza.Packets.EMPublicPlayerInfoPD publicProfileInfo, Calleza.Packets.EatMePlayerStatsPD playerStats)
    {
        SetPlayerId(publicProfileInfo.uniqueId);
        SetPlayerName(publicProfileInfo.displayName);
        // selectedFish is cast to FishType for the icon but passed uncast to the collection lookup
        // below.
        SetFish((FishType) publicProfileInfo.selectedFish, publicProfileInfo.fishSkinId);
        SetTrophy(playerStats.trophies);
        SetGamePlayed(playerStats.gamesPlayed);
        SetPlaceTop1(playerStats.topOneCnt);
        SetHighestTrophy(playerStats.bestTrophies);
        // The total is the fixed value 9, so 4 collected fishes display as 4/9.
        SetFishCollected(publicProfileInfo.collectedFishes.Length, 9);
        SetTournamentData(playerStats.tierOneWins, playerStats.tierTwoWins, playerStats.tierThreeWins, playerStats.tierFourWins, playerStats.tierFiveWins);
        // Rarity and level come from FishCollectionService for the selected fish id, not from the
        // stats packet.
        FishSet collectedFish = Singleton<FishCollectionService>.Instance.GetCollectedFish(publicProfileInfo.selectedFish);
        SetFishRarity(collectedFish.Rarity);
        SetFishLevel(collectedFish.Level);
    }

    protected void SetPlayerId(long id)
    {
        // With id 1234, the {0} in the localized format is replaced by 1234.
        playerId.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue(PlayerIdKey), id);
    }

    protected void SetGamePlayed(int gamesPlayed)
    {
        GamePlayerdValue.SetValue(SmartLocalization.LanguageManager.Instance.GetTextValue(GamePlayedKey), gamesPlayed.ToString());
    }

    protected void SetPlaceTop1(int top1cnt)
    {
        PlaceTop1Value.SetValue(SmartLocalization.LanguageManager.Instance.GetTextValue(PlacedFirstKey), top1cnt.ToString());
    }

    protected void SetHighestTrophy(int trophy)
    {
        HighestTrophyValue.SetValue(SmartLocalization.LanguageManager.Instance.GetTextValue(HighestTrophiesKey), trophy.ToString());
    }

    protected void SetFishCollected(int collected, int total)
    {
        FishCollectedValue.SetValue(SmartLocalization.LanguageManager.Instance.GetTextValue(FishCollectedKey),
            string.Format("{0}/{1}", collected, total));
    }

    protected void SetTournamentData(int tier1, int tier2, int tier3, int tier4, int tier5)
    {
        TournamentValue.SetValue(tier1,tier2,tier3,tier4, tier5);
    }

    protected void SetPlayerName(string name)
    {
        playerName.text = name;
    }

    protected void SetTrophy(int trophy)
    {
        trophyText.text = trophy.ToString();
    }

    protected void SetFish(FishType fish, sbyte skinId)
    {
        fishIcon.SetFish(fish, 0, skinId);
    }

    protected void SetFishRarity(Rarity rarity)
    {
        // The rarity picks the frame sprite and the level text colour; SetFishLevel then writes
        // the text into the same label.
        FishCardResource fishCardResource = Singleton<ResourcesService>.Instance.GetFishCardResource(rarity);
        FishCardFrame.sprite = fishCardResource.Background;
        LevelTextl.color = fishCardResource.TextColor;
    }

    protected void SetFishLevel(int level)
    {
        LevelTextl.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue(FishCardLevelKey), level);
    }
}
