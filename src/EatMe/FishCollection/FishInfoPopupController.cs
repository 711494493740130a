/*
 * Fills the popup view with a fish set's statistics items before showing it, and hides the popup
 * when the view asks to close.
 */
using BranoVex.Util;

namespace EatMe.FishCollection
{
	public class FishInfoPopupController : PopupViewController<FishInfoPopupController, FishInfoPopupView>
	{
		protected override void Awake()
		{
			base.Awake();
			View.OnRequestCloseEvent += Hide;
		}

		public void ShowFishInfoPopup(FishSet fishSetSet)
		{
			View.DisplayFishInfoView(fishSetSet.FishStats.GetFishStatisticsItems());
			Show();
		}
	}
}
