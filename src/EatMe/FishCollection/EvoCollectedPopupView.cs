/*
 * Shows a newly collected fish evolution by setting the icon and a localized heading, then scaling
 * the icon in from zero. The close button only works after that scale tween ends and a further
 * delay. Closing raises OnRequestCloseEvent, locks the button again and unloads the icon. Each
 * showing goes through UpdateFishSetData, since that tween's completion is what re-enables
 * closing.
 */
namespace EatMe.FishCollection
{
	using EatMe.Character;
	using EatMe.Scripts.Util;
	using System;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;

	public class EvoCollectedPopupView : MonoBehaviour, IEvoCollectedPopupView, BranoVex.Util.IView
	{

		[SerializeField]
		public Transform fishIconTrm;
		[SerializeField]
		public FishIcon fishIcon;
		[SerializeField]
		public Text headingText;
		[SerializeField]
		public Button closeBtn;

		public float tweenTimeInSec;
		private string headingFormat;

		public event Action OnRequestCloseEvent;
		private bool IsAllowClosePopup;

		void Awake()
		{
			this.closeBtn.onClick.AddListener(this.OnCloseClicked);
			// Read once here; the fish's localized evolution name fills its {0}.
			this.headingFormat = SmartLocalization.LanguageManager.Instance.GetTextValue("EvoCollected_heading");
		}

		void OnCloseClicked()
		{
			// A click is dropped unless closing is allowed and a listener is attached.
			if (this.IsAllowClosePopup && this.OnRequestCloseEvent != null)
			{
				this.OnRequestCloseEvent();
				this.IsAllowClosePopup = false;
                fishIcon.UnloadFishIcon();
            }
			
		}

		public void UpdateFishSetData(
			FishType type,
			sbyte evo,
			int skin
		)
        {
            fishIcon.SetFish(type, evo, skin);
			var fishName = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format("FishEvolutionName_{0}_{1}", (int)type, evo));
            this.headingText.text = string.Format(this.headingFormat, fishName);
			this.IsAllowClosePopup = false;

			this.fishIconTrm.transform.localScale = Vector3.zero;

			iTween.ScaleTo((this.fishIconTrm).gameObject, iTween.Hash(
					"time", this.tweenTimeInSec,
					"scale", Vector3.one,
					"easetype", iTween.EaseType.easeOutBack,
					"oncomplete", new Action(this.OnTweenComplete)
				));
		}

		void OnTweenComplete()
		{
			// Closing is enabled by a task scheduled when the scale-in completes, with
			// tweenTimeInSec * 1000 as its delay argument, e.g. 400 for 0.4.
			MonoSingleton<BranoVex.Util.TaskManager.UnityTaskManager>.Instance.AddTask(() =>
			{
				this.IsAllowClosePopup = true;
			}, (long)(this.tweenTimeInSec * 1000));
		}
	}
}
