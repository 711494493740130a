/*
 * Builds, lays out and slides between the lobby's horizontal pages. Awake instantiates every page
 * prefab from Resources/Views/LobbyPages, adds the fish collection controller, and caches typed
 * page references by page type. Start places the pages side by side at multiples of the first
 * page's width and opens the battle page once loading is done. ChangePage shows the chosen page
 * and shifts this container so that page sits at the origin, positioning the tournament page as
 * the leaderboard. Play and fish-button events from the battle page are re-raised, and fish and
 * skin selections are passed to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EatMe.FishCollection;
using UnityEngine;
using System.Collections.Generic;

using EatMe.UI.Lobby;
using Calleza.Enums;
using BranoVex.Util;
using EatMe.Scripts.Util;

public class LobbyPagesController : MonoBehaviour
{
    /// <summary>
    /// Holds the loaded prefabs in load order, with the fish collection controller added last;
    /// Start measures pages[0].
    /// </summary>
    public List<ILobbyPageController> pages;

    private LobbyStartPlayPageController startPlayController;
    private LobbyTrophyController trophyController;
    private LobbyShopController shopController;
	private FishCollectionController fishsController;
	private LobbyFriendsPageController friendsPageController;

	public PageType CurrentActivePage {get; private set;}
    private float pageWidth;

    public event Action OnPlayButtonClickedEvent;
    public event Action OnFishButtonClickedEvent;

	void Awake(){
		pages = new List<ILobbyPageController>();
		var pageViewPrefabs = Resources.LoadAll<GameObject>("Views/LobbyPages/").ToList();

        pageViewPrefabs.ForEach(go =>
        {
            var page = GameObjectUtil.InstantiatePrefabInChildren(gameObject, go).GetComponent<ILobbyPageController>();
            pages.Add(page);
        });

        fishsController = Singleton<FishCollectionController>.Instance;
        fishsController.SetParent(transform);
        pages.Add(fishsController);

        // GetPage ignores its first argument, which only lets T be inferred. First throws if no
        // page has the requested type.
        startPlayController = GetPage(startPlayController, PageType.BATTLE);
        trophyController = GetPage(trophyController, PageType.LEADERBOARD);
        shopController = GetPage(shopController, PageType.SHOP);
		friendsPageController = GetPage(friendsPageController, PageType.FRIENDS);

        startPlayController.OnPlayButtonClickedEvent += OnPlayButtonClicked;

	    FishCollectionService.Instance.OnSelectedFishEvent += OnChangeFish;
	    FishCollectionService.Instance.OnSelectedSkinEvent += OnChangeFishSkin;

        startPlayController.OnFishButtonClickedEvent += OnFishButtonClicked;

	}

    void Start()
    {
        // The page type's integer value drives layout: x = (value - 3) * width and sibling index =
        // value - 1, so value 3 sits at 0 and value 1 two widths left.
        pageWidth = (pages[0].ViewTransform as RectTransform).rect.width;
        pages.ForEach(page =>
        {
            page.ViewTransform.SetSiblingIndex((int) page.pageType - 1);
            page.ViewTransform.localPosition = new Vector3((((int)page.pageType - 3) * pageWidth), 0);
        });

		// While loading, the first page change waits for the loading-finished event.
		if (Singleton<LoadingController>.Instance.isLoading)
		{
			Singleton<LoadingController>.Instance.OnLoadingFinishedEvent += InitPage;
		}
		else
		{
			InitPage();
		}

    }

	private void InitPage()
	{
		// Unsubscribes so InitPage runs once; removing a handler that was never added is harmless
		// for C# events.
		Singleton<LoadingController>.Instance.OnLoadingFinishedEvent -= InitPage;
		ChangePage(PageType.BATTLE);
	}

	T GetPage<T>(T reference, PageType pageType) where T : ILobbyPageController 
	{
        return pages.First(p => p.pageType == pageType).ViewTransform.GetComponent<T>();
    }

    void OnFishButtonClicked()
    {
        if (OnFishButtonClickedEvent != null)
        {
            OnFishButtonClickedEvent();
        }
    }

    void OnPlayButtonClicked()
    {
        if (OnPlayButtonClickedEvent != null)
        {
            OnPlayButtonClickedEvent();
        }
    }

    /// <summary>
    /// Only the battle page is touched, and it shows only when it is also the current page.
    /// </summary>
    public void ShowLobby(bool flag)
    {
        startPlayController.ShowPage(flag && (CurrentActivePage == PageType.BATTLE));
    }

    /// <summary>
    /// Visibility is decided before the tournament remap; then x = (3 - value) * width reverses the
    /// layout in Start. For example, value 4 moves the container one width left, so that page lands
    /// at 0.
    /// </summary>
    public void ChangePage(PageType page)
    {
        CurrentActivePage = page;
        pages.ForEach(p =>
        {
            p.ShowPage(p.pageType == page);
        });
        if (page == PageType.TOURNAMENT)
        {
            trophyController.ShowTouramentPage();
            page = PageType.LEADERBOARD;
        }
        trophyController.EnableScrollRect(page == PageType.LEADERBOARD);
        transform.localPosition = new Vector3((3 - (int)page) * pageWidth, 0);
    }

	/// <summary>
	/// Looks up the collected fish by id and passes it to the battle page.
	/// </summary>
	protected void OnChangeFish(sbyte fishId, sbyte skinId)
	{
		startPlayController.ChangeFish(FishCollectionService.Instance.GetCollectedFish(fishId));
	}

    protected void OnChangeFishSkin(sbyte FishId, sbyte skinId)
    {
        BranoVex.Util.Debug.Log("changing fish skin:" + skinId);
		startPlayController.ChangeFishSkin(FishId, skinId);
    }

    public void SetDoubleCoinDayState(bool isOn)
    {
        startPlayController.SetDoubleCoinDayState(isOn);
    }

    public void UpdateButtonEnable(int gamesPlayed)
    {
        startPlayController.UpdateUnlockStatusForButton(gamesPlayed);
    }
}
