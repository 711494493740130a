/*
 * Holds a fish card's progress bar, upgrade and unlock buttons and timer text, and declares events
 * for unlock, upgrade, info and selection requests. Each event carries the card's FishType, and
 * Start hooks the upgrade button to RequestUpgradeFish.
 */
using System;
using EatMe.Character;
using UnityEngine;
using UnityEngine.UI;

public class FishCardDataView : MonoBehaviour
{
	
	[SerializeField]
	public Slider ProgressBar;
	[SerializeField]
	public Text ProgressText;
	[SerializeField]
	public Button UpgradeButton;
	[SerializeField]
	public Button UnlockButton;
	[SerializeField]
    public Text UpgradeButtonText;
	[SerializeField]
	public Text UnlockButtonText;
	[SerializeField]
	public Text TimerText;

	public event Action<FishType> OnStartUnlockFishEvent;
        
	public event Action<FishType> OnRequestUpgradeFishEvent;

	public event Action<FishType> OnRequestShowInfo;

        public event Action<FishType> OnRequestShowRequirementInfo;

        public event Action<FishType> OnSelectedFish;

        void Start() {
            this.UpgradeButton.onClick.AddListener(this.RequestUpgradeFish);
        }

        void RequestUpgradeFish()
        {
        }

        private string GetTimerString(int time)
        {
		return string.Empty;
        }
}
