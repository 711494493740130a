using System;
using BranoVex.Util;
using EatMe.FishCollection;
using EatMe.Tutorial;
using EatMe.UI.Bubble;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One fish set card of the collection carousel: the fish at its highest collected evolution
/// (grayed while not owned), its name and level, a mark while it is the selected fish, and a
/// badge while an evolution waits to be hatched or collected.
/// </summary>
public class FishSetView : MonoBehaviour, IFishSetView
{
	const string LEVEL_FORMAT = "Lv.{0}";
	const int NO_FISH_SET = -1;

	public FishIcon fishIcon;
	public Text fishNameText;
	public Text levelText;
	public Image selectedImage;
	public Button infoButton;
	public Button selectButton;
	public Button collectButton;
	public CanvasGroup canvasGroup;
	public BubbleMsgViewData bubbleData;

	public event Action<int> OnRequestFishSetInfoPopupEvent;
	public event Action<int> OnRequestSelectFishSetEvent;
	public event Action<int> OnRequestCollectFishSetEvent;
	public event Action<int> OnRequestUpdateFishSetByIdEvent;

	FishSet fishSet;

	public int ItemId
	{
		get { return fishSet == null ? NO_FISH_SET : fishSet.FishId; }
	}

	public float Alpha
	{
		get { return canvasGroup.alpha; }
		set
		{
			canvasGroup.alpha = value;
			// Cards faded out at the edges cannot be tapped.
			canvasGroup.blocksRaycasts = value > 0f;
		}
	}

	void Awake()
	{
		infoButton.onClick.AddListener(() => Raise(OnRequestFishSetInfoPopupEvent));
		selectButton.onClick.AddListener(() => Raise(OnRequestSelectFishSetEvent));
		collectButton.onClick.AddListener(() => Raise(OnRequestCollectFishSetEvent));
		selectedImage.enabled = false;
		collectButton.gameObject.SetActive(false);
	}

	public void UpdateFishSetController(FishSet fishSetSet)
	{
		fishSet = fishSetSet;

		// Evolutions are collected in order, so the last collected one is the fish's best form.
		sbyte evolution = (sbyte)Mathf.Max(0, fishSet.CollectedEvolutions - 1);
		fishIcon.SetFish(fishSet.FishType, evolution, fishSet.ActiveSkinId);
		fishIcon.SetGray(!fishSet.OwnsFish);

		fishNameText.text = fishSet.Name;
		levelText.text = string.Format(LEVEL_FORMAT, fishSet.Level);
		collectButton.gameObject.SetActive(fishSet.IsNextEvoReadyToHatch || fishSet.IsNextEvoReadyToCollect);
	}

	public void SetParent(Transform parent)
	{
		transform.SetParent(parent, false);
	}

	public void UpdateFishSetSelected(bool selected)
	{
		selectedImage.enabled = selected;
	}

	/// <summary>
	/// Leaving the lobby unloads the fish model; coming back draws it again.
	/// </summary>
	public void ShowLobby(bool flag)
	{
		if (!flag)
		{
			fishIcon.UnloadFishIcon();
		}
		else if (fishSet != null)
		{
			UpdateFishSetController(fishSet);
		}
	}

	/// <summary>
	/// On opening the collection page the card asks for its set again, so data and selection
	/// are fresh.
	/// </summary>
	public void ShowPage()
	{
		if (fishSet != null)
		{
			Raise(OnRequestUpdateFishSetByIdEvent);
		}
	}

	public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
	{
		return new LobbyTutorialAction(LobbyTutorialActionType.FORCE_CLICK, bubbleData, state, selectButton);
	}

	/// <summary>
	/// Cards without a set yet ignore taps.
	/// </summary>
	void Raise(Action<int> action)
	{
		if (fishSet != null && action != null)
		{
			action(fishSet.FishId);
		}
	}
}
